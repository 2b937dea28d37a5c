using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Common
{
	public interface IMultiEntityEditorService<T> where T : MultiEntity
	{
		void ShowEditor(T entity);

		/// <summary>
		/// Edits in a modal window; the edited entity, or null when cancelled.
		/// </summary>
		T ShowEditorDialog(T entity);
	}

	public interface IMultiEntityDialogService
	{
	}

	public interface ISearchEntityService<T>
	{
		T Search();
	}

	public interface IPlayerDialogObserver
	{
		void OnPlayerAliasSelected(PlayerAlias alias);

		void OnPlayerSelected(NicknameRoom player);
	}

	public interface ISelectableEntityViewModelObserver<T>
	{
		void OnSelectedChanged(SelectableEntityViewModel<T> item);
	}

	public interface IRangeChangedObserver
	{
		void OnRangeChanged(Range range);
	}

	public interface IDownloadProgressObserver
	{
		void OnDownloadStarted();

		void OnDownloadSizeKnown(int bytesToDownloadCount);

		void OnBytesReceived(int bytesCount);

		void OnDownloadCompleted();
	}
}

namespace ZenreVex.Common
{
	public interface ISwitchProfileDialogObserver
	{
		void OnProfileSwitched(GameTypeOption gameType, int profileId);
	}
}
