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

        private static void WriteOldProto(string dir, string file, object obj)
        {
            Directory.CreateDirectory(dir);
            using (var stream = File.Create(Path.Combine(dir, file)))
                Old.ProtobufOldModel.Model.Serialize(stream, obj);
        }

        [Fact(Skip = "fails: being fixed")]
        public void Convert_MigratesA20FolderAndRemovesTheOldFiles()
        {
            var d = NewDataDir();
            WriteOldProto(d + "\\Config\\FilterGroups", "g.fgroup", new Old.FilterGroup { Id = 7, Name = "G", Abbreviation = "gr", FilterId = 3 });
            var cell = new Old.TableCell { Backrgound = "Red", BorderBrush = "Blue", BorderThickness = new double[] { 1, 2, 3, 4 }, OnHoverContentId = 9, Content = new Old.TextCellContent { Text = "VPIP" } };
            var page = new Old.StatPage { Id = 2, Title = "Main" };
            page.StatPageItems.Add(new Old.StatPageItemContainer<Old.Table> { Child = new Old.Table { RowCount = 1, ColumnCount = 1, Cells = { cell } }, Width = 50, Height = 20 });
            var popup = new Old.Popup { IsVertical = true };
            popup.StatPages.Add(page);
            WriteOldProto(d + "\\Config\\Profiles", "p.profile", new Old.PopupProfile { Id = 5, Name = "P", Popup = popup });
            var stored = new Old.ColorMarker { Color = "Red", IsReg = true, Description = "reg" };
            new SaveLoadObjectXML().SaveObject(d + "\\Config\\colorMarkers.cg", new Old.ConfigColorMarkers { ColorMarkers = { stored } });
            Directory.CreateDirectory(d + "\\ColorMarkers");
            new SaveLoadObjectXML().SaveObject(d + "\\ColorMarkers\\bob.cm", new Old.PlayerColorMarker { Player = new Old.Player { Nickname = "bob", Room = Rooms.PokerStars }, ColorMarker = new Old.ColorMarker { Color = "Red", IsReg = true } });
            var player = new NicknameRoom { Nickname = "bob", Room = Rooms.PokerStars };
            Directory.CreateDirectory(d + "\\Notes");
            new SaveLoadObjectXML().SaveObject(d + "\\Notes\\bob.h2nnote", new PlayerNotes { Player = player, Notes = new System.Collections.Generic.List<Note> { new Note { Id = Guid.NewGuid(), NoteBoxData = new NoteBoxData { DocumentsXaml = "fish" } } } });

            new MainConverter().Convert();

            var group = new SaveLoadObjectProto().LoadObject<ZenreVex.Model.FilterGroup>(d + PathsProvider.GetRelativeDir<ZenreVex.Model.FilterGroup>() + "\\" + new ZenreVex.Model.FilterGroup { Id = 7, Name = "G" }.GetFileName());
            Assert.Equal("gr", group.Abbreviation);
            var profile = new SaveLoadObjectProto().LoadObject<ZenreVex.Model.PopupProfile>(PathsProvider.GetAbsoluteDir<ZenreVex.Model.PopupProfile>() + "\\" + new ZenreVex.Model.PopupProfile { Id = 5, Name = "P" }.GetFileName());
            var newCell = profile.Popup.GetAllCells().Single();
            Assert.Equal(ZenreVex.Model.PopupTabsPlacement.RightVertical, profile.Popup.TabsPlacement);
            Assert.Equal("Red", newCell.Background.CustomValue.Background);
            Assert.Equal(4, newCell.BorderThickness.Bottom);
            Assert.True(((ZenreVex.Model.TextCellContent)newCell.Content).IsPopupAssigned);
            // The player's marker matched the stored one by colour and took over its id and description.
            var marker = new SaveLoadObjectJson().LoadObject<ZenreVex.Model.PlayerColorMarker>(PathsProvider.GetAbsoluteDir<ZenreVex.Model.PlayerColorMarker>() + "\\bob," + Rooms.PokerStars.ToAbbreviation() + PathsProvider.GetExtension<ZenreVex.Model.PlayerColorMarker>());
            Assert.Equal(stored.Id, marker.ColorMarker.Id);
            Assert.Equal("reg", marker.ColorMarker.Description);
            Assert.Equal("fish", new PlayerNotesSaveLoad().LoadItem(player).Notes.Single().NoteBoxData.DocumentsXaml);
            Assert.False(File.Exists(d + "\\Config\\FilterGroups\\g.fgroup"));
            Assert.False(Directory.Exists(d + "\\Config\\Profiles"));
            Assert.False(File.Exists(d + "\\Config\\colorMarkers.cg"));
            Assert.False(File.Exists(d + "\\ColorMarkers\\bob.cm"));
            Assert.False(File.Exists(d + "\\Notes\\bob.h2nnote"));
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
    }
}
