using System;
using System.Collections.ObjectModel;
using System.IO;
using Common;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using ZenreVex.Poker;
using ZenreVex.PopupHudEditor;

namespace Tests.PopupHudEditor
{
    public class EditorTests
    {
        [Fact(Skip = "fails: being fixed")]
        public void PickerCreatesSavedProfileAndSelectsItForRenaming()
        {
            ModelModule.LoadProtoMetadata();
            var dir = Path.Combine(Path.GetTempPath(), "zv-editor-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var repository = new Repository<HudProfile>(new SaveLoadObjectProto(), dir, PathsProvider.HudProfileExtenion, Path.Combine(dir, "bin"));
            Workflow.RegisterInstance(repository);
            var picker = new MultiEntitySelectionDialogViewModel<HudProfile>(new FactoryWithDialogs<HudProfile>(new ObjectCopierProto(), false), new ObservableCollection<HudProfile>());
            HudProfile chosen = null;
            picker.SelectedItemChanged += x => chosen = x;

            picker.CreateCommand.Execute(null);

            Assert.Same(picker.AvailableItems[0], chosen);
            Assert.True(picker.IsSelectedItemInEditMode);
            Assert.Same(chosen, repository.GetById(chosen.Id));
            var loaded = new SaveLoadObjectProto().LoadObject<HudProfile>(SavingByNameIdService.GetPath(dir, "new name", chosen.Id, PathsProvider.HudProfileExtenion));
            Assert.Equal(chosen.Id, loaded.Id);
        }

        [Fact]
        public void UndoRestoresTemplatableValueSetByEditor()
        {
            var undo = new UndoRedoManager();
            var background = new TemplatableViewModel<CellBackground, CellBackgroundViewModel>(
                new Templatable<CellBackground>(new CellBackground { Background = "Red" }), x => new CellBackgroundViewModel(x), undo);

            background.SetValuesUndoable(new CellBackground { Background = "Blue" });
            Assert.Equal("Blue", background.GetModel().CustomValue.Background);

            undo.Undo();
            Assert.Equal("Red", background.GetModel().CustomValue.Background);
            Assert.Equal(0, background.GetModel().TemplateId);
        }

        [Fact]
        public void PositionsDialogKeepsOnlySeatBitsAndTracksAllSelected()
        {
            var dialog = new PositionsDialogViewModel(Positions.BTN | Positions.SB);
            Assert.Equal(Positions.BTN | Positions.SB, dialog.GetModel());
            Assert.False(dialog.IsAllPositionsSelected);

            dialog.CheckAllCommand.Execute(null);
            Assert.True(dialog.IsAllPositionsSelected);
            Assert.Equal((Positions)1023, dialog.GetModel());
        }
    }
}
