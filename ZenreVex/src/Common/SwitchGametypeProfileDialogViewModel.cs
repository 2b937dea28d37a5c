using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
	/// <summary>
	/// Lists the stored profiles of type T for a game type; choosing one tells the observer.
	/// </summary>
	public class SwitchGametypeProfileDialogViewModel<T> : ObservableObject where T : MultiEntity
	{
		private readonly ISwitchProfileDialogObserver observer;

		public SwitchGametypeProfileDialogViewModel(ISwitchProfileDialogObserver observer, GameTypeOption gameType, T currentProfile)
		{
			this.observer = observer;
			GameType = gameType;
			CurrentProfile = currentProfile;
			Profiles = Workflow.Get<Repository<T>>().ListObjects.ToList();
			SwitchProfileCommand = new RelayCommand<T>(x => observer.OnProfileSwitched(GameType, x.Id), x => x != null && x.Id != CurrentProfile?.Id);
		}

		public GameTypeOption GameType { get; }

		public T CurrentProfile { get; }

		public List<T> Profiles { get; }

		public ICommand SwitchProfileCommand { get; }
	}
}
