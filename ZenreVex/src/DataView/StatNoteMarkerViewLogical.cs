/*
 * Draws a 5 by 5 marker in the notes brush that ignores hit testing, and shows or hides it
 * whenever stat notes are saved.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Shapes;
using Common;
using static Common.Workflow;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
	public class StatNoteMarkerViewLogical : FrameworkElementLogical
	{
		private NicknameRoom player;

		public NicknameRoom Player { get => player; set => player = value; }
		public int FilterId;

		public override FrameworkElement GetRootView()
		{
			Rectangle rect = new Rectangle
			{
				Fill = BrushCache.Default.GetBrush(ConfigNotes.I.StatNoteMarkerBrush),
				Width = 5,
				Height = 5,
				IsHitTestVisible = false
			}; this.SetProperties(rect);

			EventAggregator.GetEvent<NotesOnStatSaved>().Subscribe((x) =>
			{
				// Only saves for this player and filter count: the marker collapses when the saved
				// notes hold none for FilterId and shows again once one does.
				if (x.FilterId == FilterId && Equals(x.Player, Player))
					rect.Visibility = x.PlayerNotes.Notes.Any((a) => a.FilterId == FilterId) ? Visibility.Visible : Visibility.Collapsed;
			});

			return rect;
		}
	}
}
