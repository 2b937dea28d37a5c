using System;
using System.IO;
using System.Linq;
using Common;
using ConvertFrom2_0Lib;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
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
            var unreadable = Path.Combine(d + "\\Notes", "cut.h2nnote");
            File.WriteAllText(unreadable, "<PlayerNotes><Player>");

            NotesConverter.ConvertAllNotes();

            Assert.Equal("fish", new PlayerNotesSaveLoad().LoadItem(player).Notes.Single().NoteBoxData.DocumentsXaml);
            Assert.False(File.Exists(oldFile));
            Assert.True(File.Exists(unreadable));
        }

        [Fact]
        public void ConvertedColorMarker_IsReadByTheProvider()
        {
            var d = NewDataDir();
            // The converter reads Environment.CurrentDirectory + "\\ColorMarkers": one folder of that name on Linux.
            var oldFile = Path.Combine(Directory.CreateDirectory(d + "\\ColorMarkers").FullName, "bob.cm");
            new SaveLoadObjectXML().SaveObject(oldFile, new Old.PlayerColorMarker { Player = new Old.Player { Nickname = "conv bob", Room = Rooms.PokerStars }, ColorMarker = new Old.ColorMarker { Color = "#FF123456", IsReg = true } });

            new ColorMarkersConverter().ConvertColorMarkers();

            // DatabaseModule registers a new ColorMarkersProvider as IColorMarkersProvider.
            IColorMarkersProvider provider = new ColorMarkersProvider();
            Assert.Equal("#FF123456", provider.GetMarkerSetByUser(new NicknameRoom { Nickname = "conv bob", Room = Rooms.PokerStars }).Color);
        }

        [Fact]
        public void UnmarkedPlayer_GetsTheConfiguredMarkerOfTheRegHelpersAnswer()
        {
            NewDataDir();
            // The registered reg helper (RegHelperSetup) calls everyone a fish.
            var fish = new ZenreVex.Model.ColorMarker { Color = "#FF00AA00", IsReg = false };
            ConfigColorMarkers.I.ColorMarkers.Insert(0, fish);

            var marker = new ColorMarkersProvider().GetMarker(new NicknameRoom { Nickname = "conv ann", Room = Rooms.PokerStars }, new ZenreVex.Model.GameTypeOption());

            Assert.Same(fish, marker.ColorMarker);
        }
    }
}
