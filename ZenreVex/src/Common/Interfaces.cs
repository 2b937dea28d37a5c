using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using ZenreVex.Poker;

namespace ZenreVex.Common
{
	/// <summary>
	/// One player or a group of players (an alias).
	/// </summary>
	public interface IPlayersProvider
	{
		IEnumerable<NicknameRoom> GetPlayers();
	}

	/// <summary>
	/// A data grid column's comparer; the grid sets the direction before sorting.
	/// </summary>
	public interface ICustomSorter : IComparer
	{
		ListSortDirection SortDirection { get; set; }
	}

	/// <summary>
	/// A view model that handles key presses from its views; true when the key was handled.
	/// </summary>
	public interface IKeyboardScope
	{
		bool OnKeyPressed(KeyEventArgs e);
	}

	public interface IActualSizeObserver
	{
		double ActualWidth { get; set; }

		double ActualHeight { get; set; }
	}
}

namespace ZenreVex.Common
{
	/// <summary>
	/// A view model that tells when any of its values changed.
	/// </summary>
	public interface IHasChangedEvent<T>
	{
		event System.Action<T> Changed;
	}
}

namespace ZenreVex.Common
{
	public interface IHasEditableMode
	{
		bool IsInEditMode { get; set; }
	}

	public interface IHasDisplayOptionsViewModel
	{
		ZenreVex.PopupHudEditor.DisplayOptionsViewModel DisplayOptions { get; }
	}
}
