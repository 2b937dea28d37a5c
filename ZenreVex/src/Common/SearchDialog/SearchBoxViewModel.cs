using System;
using Common;

namespace ZenreVex.Common.SearchDialog
{
	/// <summary>
	/// The text of a search box; a non-empty text means searching, and each change is passed to
	/// the search controller if there is one.
	/// </summary>
	public class SearchBoxViewModel : ObservableObject
	{
		private readonly SearchController controller;
		private string searchedText;
		private string watermark;
		private bool isSearching;

		public SearchBoxViewModel() { }

		public SearchBoxViewModel(SearchController controller)
		{
			this.controller = controller;
		}

		public event Action<string> SearchTextChanged;

		public event Action SearchStarted;

		public event Action SearchCompleted;

		public string SearchedText
		{
			get => searchedText;
			set
			{
				if (searchedText == value)
					return;
				searchedText = value;
				RaisePropertyChanged();
				IsSearching = !string.IsNullOrWhiteSpace(value);
				OnSearchTextChanged(value);
			}
		}

		public string Watermark
		{
			get => watermark;
			set { watermark = value; RaisePropertyChanged(); }
		}

		public bool IsSearching
		{
			get => isSearching;
			private set { isSearching = value; RaisePropertyChanged(); }
		}

		private async void OnSearchTextChanged(string text)
		{
			SearchStarted?.Invoke();
			if (controller != null)
				await controller.SearchAsync(text);
			SearchTextChanged?.Invoke(text);
			SearchCompleted?.Invoke();
		}
	}
}
