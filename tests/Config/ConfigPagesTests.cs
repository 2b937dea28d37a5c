using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Common;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataView;
using ZenreVex.FilterEditor;
using ZenreVex.Model;

namespace Tests.Config
{
    /// <summary>Sequential, after the other collections: these change the working and data folders, and a saved ConfigAutoImport
    /// restarts the auto import the database tests' modules run, whose restart reaches WPF.</summary>
    [CollectionDefinition("CurrentDirectory", DisableParallelization = true)]
    public class CurrentDirectoryCollection { }

    [Collection("CurrentDirectory")]
    public class ConfigPagesTests
    {
        /// <summary>The change made on each list page and on the notes page; the other pages flip their first option.</summary>
        private static readonly Dictionary<Type, Action<object>> Changes = new Dictionary<Type, Action<object>>
        {
            [typeof(ConfigGameTypes)] = vm => ((ConfigGameTypesViewModel)vm).GameTypes.AddNewItemCommand.Execute(null),
            [typeof(ConfigRooms)] = vm => ((ConfigRoomsViewModel)vm).RoomsOptions.Items[0].HeroName = "hero",
            [typeof(ConfigBetSizing)] = vm => ((ConfigBetSizingViewModel)vm).BetSizingOptions.AddNewItemCommand.Execute(null),
            [typeof(ConfigNotes)] = vm => ((ConfigNotesViewModel)vm).NotesFontSize = 15,
            [typeof(ConfigBoardGroups)] = vm =>
            {
                var group = new FilterGroup { Id = IdHelper.GenerateUniqueId(), Name = "pages group" };
                Workflow.Get<Repository<FilterGroup>>().AddObject(group);
                ((ConfigBoardGroupsViewModel)vm).FlopGroups.AddItem(new FilterGroupViewModel(group));
            },
        };

        [Fact]
        public void EachPageSavesReloadsAndResets()
        {
            var cwd = Environment.CurrentDirectory;
            Environment.CurrentDirectory = Directory.CreateTempSubdirectory("zv-config-").FullName;
            var failures = new List<string>();
            try
            {
                // The pages ConfigPages shows: every [Config] settings type with its [ViewModel] (types built on WPF don't load here).
                Type[] types;
                try { types = typeof(ConfigPages).Assembly.GetTypes(); }
                catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(x => x != null).ToArray(); }
                foreach (var type in types.Where(x => x.IsDefined(typeof(ConfigAttribute), false) && x.IsDefined(typeof(ViewModelAttribute), false)))
                {
                    try
                    {
                        typeof(ConfigPagesTests).GetMethod(nameof(SaveReloadReset), BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(type).Invoke(null, null);
                    }
                    catch (Exception ex)
                    {
                        failures.Add(type.Name + ": " + ex.GetBaseException().Message);
                    }
                    finally
                    {
                        // The group has no filter, so the postflop defaults must not meet it.
                        Workflow.Get<Repository<FilterGroup>>().RemoveObjects(x => x.Name == "pages group");
                    }
                }
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
            }

            Assert.True(failures.Count == 0, string.Join("\n", failures));
        }

        private static ConfigViewModelBase<T> Page<T>(T model) where T : SingleFileObject<T>, new() =>
            (ConfigViewModelBase<T>)Activator.CreateInstance(typeof(T).GetCustomAttribute<ViewModelAttribute>().ViewModelType, model, true, null);

        private static void SaveReloadReset<T>() where T : SingleFileObject<T>, new()
        {
            var initial = Page(new T().Load()).GetModel();
            var page = Page(new T().Load());
            if (Changes.TryGetValue(typeof(T), out var change))
                change(page);
            else
            {
                var option = page.GetType().GetProperties().First(x => x.PropertyType == typeof(bool) && x.CanWrite && x.DeclaringType == page.GetType());
                option.SetValue(page, !(bool)option.GetValue(page));
            }
            Assert.True(page.SaveIfChanged(), "the change is not saved");

            var reloaded = Page(new T().Load());
            Assert.True(CompareHelper.Compare(page.GetModel(), reloaded.GetModel()).AreEqual, "the reloaded page differs");
            Assert.False(reloaded.SaveIfChanged(), "the unchanged reloaded page saves again" + reloaded.CompareIfChanged().DifferencesString);

            reloaded.ResetToDefault();
            Assert.True(reloaded.SaveIfChanged(), "the reset is not saved");
            Assert.True(CompareHelper.Compare(initial, Page(new T().Load()).GetModel()).AreEqual, "the reset does not give the defaults");
        }

        [Fact]
        public void GameTypePageOffersTheStoredProfiles()
        {
            var popup = new PopupProfile { Id = IdHelper.GenerateUniqueId(), Name = "chooser popup" };
            var hud = new HudProfile { Id = IdHelper.GenerateUniqueId(), Name = "chooser hud" };
            Workflow.Get<Repository<PopupProfile>>().AddObject(popup);
            Workflow.Get<Repository<HudProfile>>().AddObject(hud);
            try
            {
                var option = new ConfigGameTypesViewModel(new ConfigGameTypes().Default()).GameTypes.Items[0];

                Assert.Contains(popup, option.AvailablePopups);
                Assert.Contains(hud, option.AvailableHuds);
            }
            finally
            {
                Workflow.Get<Repository<PopupProfile>>().RemoveObjects(x => x == popup);
                Workflow.Get<Repository<HudProfile>>().RemoveObjects(x => x == hud);
            }
        }
    }
}
