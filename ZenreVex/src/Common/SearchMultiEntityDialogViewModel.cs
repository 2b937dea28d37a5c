using System.Linq;
using Common;
using ZenreVex.Common.SearchDialog;
using ZenreVex.Model;

namespace ZenreVex.Common
{
	/// <summary>
	/// Searches the stored entities of type T by name; the dialog result is the chosen entity.
	/// </summary>
	public class SearchMultiEntityDialogViewModel<T> : SearchInListDialogViewModel<MultiEntityViewModel<T>>, IDialogViewModel<T> where T : MultiEntity
	{
		public SearchMultiEntityDialogViewModel(string watermark, bool showItems)
			: base(watermark, Workflow.Get<Repository<T>>().ListObjects.Select(x => new MultiEntityViewModel<T>(x)), showItems)
		{
		}

		T IDialogViewModel<T>.DialogResult => SelectedItem?.Model;
	}
}
