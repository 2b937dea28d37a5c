using System.Collections.Generic;
using System.Linq;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Common.SearchDialog;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.Poker;
using Xunit;
using Range = ZenreVex.Common.Range;

namespace Tests.ZenreVexCommon
{
    public class RangeTests
    {
        [Fact]
        public void ParseContainsAndIntersect()
        {
            var range = Range.Parse("[1,5]");
            Assert.Equal(new Range(1, 5), range);
            Assert.True(range.Contains(5));
            Assert.False(range.Contains(5.1));
            Assert.True(range.Contains(5.1, 0.2));
            Assert.True(range.Intersect(new Range(5, 9)));
            Assert.False(range.Overlaps(new Range(0, 4)));
            Assert.Equal("[1; ∞]", new Range(1, double.PositiveInfinity).ToString());
            Assert.ThrowsAny<System.Exception>(() => Range.Parse("[1;5]"));
        }

        [Fact]
        public void IntervalRules()
        {
            Assert.True(5.IsInRange(1, 5));
            Assert.True(5.IsInRangeUknownOrder(9, 1));
            Assert.True(IntervalExtensions.IsRangesIntersect(1, 5, 5, 9));
            Assert.False(IntervalExtensions.IsRangesOverlapped(1, 5, 5, 9));
        }
    }

    public class CurrencyTests
    {
        [Fact]
        public void ConvertsThroughDollars()
        {
            ConfigCurrencies.I.EuroToUsdRatio = 1.1;
            ConfigCurrencies.I.PountToUsdRatio = 1.25;
            Assert.Equal(100, 110.0.DollarTo(Currencies.Euro), 6);
            Assert.Equal(88, 100.0.ConvertCurrencies(Currencies.Euro, Currencies.Pound), 6);
            Assert.Equal(0, 100.0.ConvertCurrencies(Currencies.Chips, Currencies.Dollar));
            Assert.Equal(0, 100.0.ConvertCurrencies(Currencies.Dollar, Currencies.Points));
            Assert.Throws<System.InvalidOperationException>(() => "USD".ReadCurrency());
        }
    }

    public class UndoRedoTests
    {
        class Counter { public int Value; }

        static void Add(UndoRedoManager manager, Counter counter, int delta)
        {
            counter.Value += delta;
            manager.Push(x => Add(manager, x, -delta), counter, "Add");
        }

        [Fact]
        public void TransactionUndoesAsOneStepAndRedoes()
        {
            var manager = new UndoRedoManager();
            var counter = new Counter();
            using (new UndoTransaction(manager, "two"))
            {
                Add(manager, counter, 1);
                Add(manager, counter, 2);
            }
            Add(manager, counter, 10);

            manager.Undo();
            Assert.Equal(3, counter.Value);
            manager.Undo();
            Assert.Equal(0, counter.Value);
            Assert.False(manager.HasUndoOperations);

            manager.Redo();
            Assert.Equal(3, counter.Value);
            Assert.True(manager.HasRedoOperations);
            Add(manager, counter, 5);
            Assert.False(manager.HasRedoOperations);
        }
    }

    public class FolderTreeTests
    {
        [Fact]
        public void FolderIsNotMovedBeneathItself()
        {
            var root = new FolderTreeItem("Filters", null, new UndoRedoManager(), null);
            var outer = new FolderTreeItem("outer", root, root.UndoRedoManager, null);
            root.AddItem(outer);
            var inner = new FolderTreeItem("inner", outer, root.UndoRedoManager, null);
            outer.AddItem(inner);

            Assert.False(inner.CanReceive(outer));
            Assert.True(root.CanReceive(inner));
        }

        [Fact]
        public void RenamingAFolderRenamesItInTheOtherTreesThatHoldIt()
        {
            var sync = new TreesSyncManager<Filter>();
            MultiEntityRootFolder<Filter> Tree(params string[] folders)
            {
                var tree = new MultiEntityRootFolder<Filter>("Filters", new UndoRedoManager(), sync);
                sync.Add(tree);
                foreach (var name in folders) tree.AddItem(new FolderTreeItem(name, tree, tree.UndoRedoManager, sync));
                return tree;
            }
            var renamed = Tree("old").GetChildFolders().Single();
            Tree("other");
            var holding = Tree("old");

            renamed.IsInEditMode = true;
            renamed.FolderName = "new";

            Assert.Equal("new", holding.GetChildFolders().Single().FolderName);
        }
    }

    public class SearchTests
    {
        class Item : ISearchableItem
        {
            public string SearchableText { get; set; }
            public bool HitsSearchCriteria { get; set; }
            public int SearchPriority { get; set; }
        }

        class Provider : ISearchableItemsProvider
        {
            public List<Item> Items;
            public IEnumerable<ISearchableItem> GetSearchableItems() => Items;
        }

        [Fact]
        public void EveryWordMustHitAndWordStartsRankFirst()
        {
            var provider = new Provider { Items = new List<Item> { new Item { SearchableText = "steal river bet" }, new Item { SearchableText = "3bet steal" }, new Item { SearchableText = "fold to steal" } } };
            var results = new SearchController(provider, new SearchHitPolicyWordByWord(), null, 0).Search("BET st");

            Assert.Equal(new[] { "steal river bet", "3bet steal" }, results.Cast<Item>().Select(x => x.SearchableText));
            Assert.False(provider.Items[2].HitsSearchCriteria);
        }
    }

    public class ResourcesTests
    {
        [Fact]
        public void ResourceClassReadsItsResx() => Assert.Equal("Search...", ZenreVex.Properties.Common.SearchDotted);
    }
}

namespace Tests.ZenreVexCommon
{
    public class LogSessionsTests
    {
        [Fact]
        public void TableSessionsAreCachedPerNameUntilRemoved()
        {
            // Dev mode keeps telemetry off, so nothing leaves the machine.
            System.Environment.SetEnvironmentVariable("DEV_MODE", "1");
            var nullTable = LogSessions.GetSession((string)null);
            Assert.Equal("Null TableNameMask", nullTable.Name);
            Assert.Same(nullTable, LogSessions.GetSession((string)null));

            var table = LogSessions.GetSession("Table 5");
            Assert.Same(table, LogSessions.GetSession("Table 5"));
            LogSessions.RemoveSession(table);
            Assert.NotSame(table, LogSessions.GetSession("Table 5"));
        }

        [Fact]
        public void UniqueErrorIsLoggedOncePerTitle()
        {
            var file = System.IO.Path.GetTempFileName();
            var si = new Gurock.SmartInspect.SmartInspect("test") { Connections = $"file(filename=\"{file}\")", Enabled = true };
            var session = new SessionAdvanced(si, "unique", null);
            session.LogErrorUnqiue("same", null);
            session.LogErrorUnqiue("same", null);
            session.LogErrorUnqiue("other", null);
            Assert.Equal(2, System.IO.File.ReadAllLines(file).Length);
            System.IO.File.Delete(file);
        }
    }
}

namespace Tests.ZenreVexCommon
{
    public class EntityTests
    {
        [Fact]
        public void RecentChoicesPutTheNewestFirstWithoutDuplicates()
        {
            var config = new ConfigPlayerDialog();
            for (var id = 1; id <= 6; id++)
                config.OnAliasSelected(id);
            config.OnAliasSelected(4);
            Assert.Equal(new[] { 4, 6, 5, 3, 2 }, config.LastSelectedAliasIds);

            var player = new NicknameRoom { Nickname = "hero", Room = Rooms.PokerStars };
            Assert.True(config.OnPlayerSelected(new NicknameRoom { Nickname = "villain", Room = Rooms.PokerStars }));
            Assert.True(config.OnPlayerSelected(player));
            Assert.False(config.OnPlayerSelected(player));
            Assert.Equal(2, config.LastSelectedPlayers.Count);
        }

        [Fact]
        public void CloneNameTakesTheLowestFreeNumber()
        {
            var repository = global::Common.Workflow.Get<Repository<ZenreVex.Model.PlayerAlias>>();
            repository.AddObject(new ZenreVex.Model.PlayerAlias { Id = 1, Name = "Base" });
            repository.AddObject(new ZenreVex.Model.PlayerAlias { Id = 2, Name = "Base1" });
            Assert.Equal("Base2", repository.GetById(1).CreateCloneName());
        }

        [Fact]
        public void ClosedLicenceGateLeavesNewAliasesUnsaved()
        {
            // No licence answer here, or the stand-in's inactive one (StartTests): the gate is closed.
            var dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "zv-alias-" + System.Guid.NewGuid().ToString("N"));
            var repository = new Repository<ZenreVex.Model.PlayerAlias>(new global::Common.SaveLoadObjectProto(), dir, PathsProvider.GetExtension<ZenreVex.Model.PlayerAlias>(), dir);
            global::Common.Workflow.RegisterInstance(repository);
            var aliases = new ConfigPlayerAliasesViewModel();

            aliases.Aliases.Add(new PlayerAliasViewModel(new ZenreVex.Model.PlayerAlias { Id = 3, Name = "a", Players = new List<NicknameRoom>() }) { IsDirty = true });
            aliases.Save();

            Assert.Empty(repository.ListObjects);
            Assert.False(System.IO.Directory.Exists(dir));
        }
    }
}
