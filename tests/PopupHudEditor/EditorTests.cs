using System;
using System.Collections.ObjectModel;
using System.IO;
using Common;
using Xunit;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.PopupHudEditor;
using Tests.Poker;

namespace Tests.PopupHudEditor
{
    public class EditorTests
    {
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

        [Fact]
        public void MassCloneByParametersNamesTheCloneAndNarrowsOnlyWhatTheDialogNarrows()
        {
            var all = new PositionsDialogViewModel(Positions.BTN);
            all.CheckAllCommand.Execute(null);
            var dialog = new MassCloneDialogResult
            {
                CloneByParameters = true, PlayerPosition = Positions.BTN, VillainPosition = all.GetModel(),
                EffStackOnFirstActionRange = ZenreVex.Common.Range.ZeroToInf, PlayersCount = new ZenreVex.Common.Range(3, 6)
            };

            Assert.Equal("VPIP BTN, players " + dialog.PlayersCount.ToStringRounded(), dialog.GetNewFilterName("VPIP"));
            var options = new MassCloneHelper().SetDisplayOptions(new DisplayOptions(), dialog);
            Assert.Equal((Positions.BTN, new ZenreVex.Common.Range(3, 6)), (options.Position, options.InitialPlayersRange));
            Assert.Equal(new DisplayOptions().HerosPosition, options.HerosPosition);
        }

        [Fact]
        public void MassCloneByAStackRangeGivesAFilterThatMissesPlayersOutsideTheRange()
        {
            // The proto copy of a filter loads WPF types (its description runs), so the clone is the filter itself here.
            Workflow.RegisterInstance(new Factory<Filter>(new SameObjectCopier(), false));
            var hand = new Hand(new ParseHelper().Parse(ParserTests.StarsCash, global::Common.StringExtensions.GetStrokes(ParserTests.StarsCash)), false, false)
                { GameTypeOption = new GameTypeOption() }.Process(new ZenreVex.DataView.RegHelper_EveryoneFish());
            var raise = new Filter().SetActions(Streets.Preflop, new ActionInFilter { Type = ActionTypes.Raise, IsPlayersAction = true });
            Assert.NotNull(new HandAnalyzer(hand, null).CheckCases(new FilterCheckProxyConverter().Convert(raise)));

            var clone = new MassCloneHelper().CloneByCriteria(raise, Positions.Default, Positions.Default, new ZenreVex.Common.Range(0, 1), true, false,
                new ZenreVex.Common.Range(2, 10), "raise, stack 0-1bb");

            Assert.Null(new HandAnalyzer(hand, null).CheckCases(new FilterCheckProxyConverter().Convert(clone)));
        }

        private class SameObjectCopier : global::Common.ObjectCopier.IObjectCopier
        {
            public T Clone<T>(T source) => source;
        }
    }
}
