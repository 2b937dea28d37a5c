using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>A text cell that shows the player's nickname.</summary>
    public class NicknameCellContentViewLogical : TextCellContentViewLogical
    {
        public NicknameCellContentViewLogical(NicknameCellContent content, StatisticsViewData data, StatisticsViewContext context)
            : base(content, data, context)
        {
            Text = data.Nickname;
        }
    }

    public class HandsCounterViewLogical : FrameworkElementLogical
    {
        private readonly HandsCounterCellContent content;
        private readonly NicknameRoom player;

        public HandsCounterViewLogical(HandsCounterCellContent content, NicknameRoom player, StatisticsViewContext context)
        {
            this.content = content;
            this.player = player;
            HorizontalAlignment = content.HorizontalAlignment;
            VerticalAlignment = content.VerticalAlignment;
        }

        public override FrameworkElement GetRootView() => new HandsCounterManualView(content, player);
    }

    /// <summary>The notes icon: full opacity when the player has notes besides stat notes; a click lists the player's last hands.</summary>
    public class NotesIconViewLogical : FrameworkElementLogical
    {
        private const int LastHandsCount = 50;
        private readonly StatisticsViewData data;
        private readonly StatisticsViewContext context;

        public NotesIconViewLogical(StatisticsViewData data, StatisticsViewContext context)
        {
            this.data = data;
            this.context = context;
        }

        public override FrameworkElement GetRootView()
        {
            var icon = new TextBlock { Text = "\u270E", Cursor = Cursors.Hand, Opacity = data.PlayerNotes?.IsEmptyExceptStatNotes() == false ? 1 : 0.4 };
            icon.MouseLeftButtonUp += (s, e) => new PopupWindow(5, 5) { Content = new LastHandsDialogView(data.Player, LastHandsCount, context.NoteGroups) }.Show();
            return icon;
        }
    }

    /// <summary>The notes a player has in the container's note group, editable in place.</summary>
    public class NotesContainerViewLogical : FrameworkElementLogical
    {
        private readonly NotesContainer container;
        private readonly StatisticsViewData data;

        public NotesContainerViewLogical(NotesContainer container, StatisticsViewData data)
        {
            this.container = container;
            this.data = data;
        }

        public override FrameworkElement GetRootView() =>
            new NotesContainerManualView(data.Player, container.Id, container.NoteGroupTitle,
                data.PlayerNotes?.GetNotes(container.Id) ?? new System.Collections.Generic.List<DataModel.Note>(), double.PositiveInfinity, 0);
    }
}
