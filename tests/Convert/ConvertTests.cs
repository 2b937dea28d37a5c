using System;
using System.IO;
using System.Linq;
using Common;
using ConvertFrom2_0Lib;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Poker;
using Xunit;
using Old = ConvertFrom2_0Lib.Old;

namespace Tests.Convert
{
    [Collection("CurrentDirectory")]
    public class ConvertTests
    {
        private static string NewDataDir()
        {
            var dir = Path.Combine(Path.GetTempPath(), "conv20-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.CurrentDirectory = dir;
            Directories.Root = dir;
            return dir;
        }

        [Fact]
        public void ConvertConfig_MissingFileGivesNull_ExistingIsSavedThenDeleted()
        {
            var d = NewDataDir();
            Assert.Null(ConfigConverter.ConvertConfig<Old.ConfigBoardGroups, ConfigBoardGroups>("\\Config\\boardGroups.cg"));
            Assert.False(File.Exists(SingleFileObjectManager.GetPath(typeof(ConfigBoardGroups))));

            new SaveLoadObjectXML().SaveObject(d + "\\Config\\boardGroups.cg", new Old.ConfigBoardGroups { FlopGroups = { 4, 5 } });
            var converted = ConfigConverter.ConvertConfig<Old.ConfigBoardGroups, ConfigBoardGroups>("\\Config\\boardGroups.cg");

            Assert.Equal(new[] { 4, 5 }, converted.FlopGroups);
            Assert.Equal(new[] { 4, 5 }, new ConfigBoardGroups().Load().FlopGroups);
            Assert.False(File.Exists(d + "\\Config\\boardGroups.cg"));
        }

        [Fact]
        public void ConvertAllNotes_MovesEachPlayersOldNotesIntoTheNotesStore()
        {
            var d = NewDataDir();
            var player = new NicknameRoom { Nickname = "conv bob", Room = Rooms.PokerStars };
            // The converter reads Environment.CurrentDirectory + "\\Notes": one folder of that name on Linux.
            var oldFile = Path.Combine(Directory.CreateDirectory(d + "\\Notes").FullName, "bob.h2nnote");
            new SaveLoadObjectXML().SaveObject(oldFile, new PlayerNotes { Player = player, Notes = new System.Collections.Generic.List<Note> { new Note { Id = Guid.NewGuid(), NoteBoxData = new NoteBoxData { DocumentsXaml = "fish" } } } });

            NotesConverter.ConvertAllNotes();

            Assert.Equal("fish", new PlayerNotesSaveLoad().LoadItem(player).Notes.Single().NoteBoxData.DocumentsXaml);
            Assert.False(File.Exists(oldFile));
        }

        [Fact]
        public void Convert_MovesOldFilterGroupIntoCurrentEntities()
        {
            // Popup/HUD profiles are left out: the current model's StatsTableCell holds System.Windows.HorizontalAlignment (WPF).
            var d = NewDataDir();
            // The converter reads Environment.CurrentDirectory + "\\Config\\FilterGroups": one folder of that name on Linux.
            var oldFile = Path.Combine(Directory.CreateDirectory(d + "\\Config\\FilterGroups").FullName, "g.fgroup");
            using (var s = File.Create(oldFile)) Old.ProtobufOldModel.Model.Serialize(s, new Old.FilterGroup { Id = 7, Name = "Nuts", FilterId = 3 });

            new MainConverter().Convert();

            var group = new SaveLoadObjectProto().LoadObject<ZenreVex.Model.FilterGroup>(PathsProvider.GetAbsoluteDir<ZenreVex.Model.FilterGroup>() + "\\Nuts[7]" + PathsProvider.GetExtension<ZenreVex.Model.FilterGroup>());
            Assert.Equal(3, group.FilterId);
            Assert.False(File.Exists(oldFile));
        }
    }
}
