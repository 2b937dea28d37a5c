/*
 * Presents one PlayerAlias for editing. It copies the model's players into an observable
 * collection and keeps PlayersCount and a "Name (count)" Title in step with that collection and
 * with Name. It marks itself dirty when the name or the player list changes. GetModel writes the
 * current players back into a model for saving.
 */
using Common;
using ZenreVex.Model;
using ZenreVex.Poker;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace ZenreVex.Common
{
	public class PlayerAliasViewModel : MultiEntityViewModel<PlayerAlias>
	{
		private ObservableCollection<NicknameRoom> players;

		private int playersCount;

		private string title;

		private bool isNameInEditMode;

		public PlayerAliasViewModel(PlayerAlias model) : base(model)
		{
			// Title is set here once, because the handler subscribed on the next line only updates
			// it on later changes.
			Title = ToString();
			PropertyChanged += PlayerAliasViewModel_PropertyChanged;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void SetModel(PlayerAlias model)
		{
			base.SetModel(model);
			// IsSettingModel stays true while the collection and count are replaced, and it is
			// cleared after the handlers are attached.
			IsSettingModel = true;
			Players = model.Players.ToObservableCollection();
			PlayersCount = Players.Count;
			// The handlers go on the new collection after it is filled. Filling it here changes
			// nothing, while later adds and removes update PlayersCount and set IsDirty.
			Players.CollectionChanged += Players_CollectionChanged;
			Players.CollectionChanged += Players_CollectionChangedSetDirty;
			IsSettingModel = false;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override PlayerAlias GetModel(PlayerAlias model)
		{
			base.GetModel(model);
			// ToList copies the players, so the model does not share the observable collection.
			model.Players = Players.ToList();
			return model;
		}

		public ObservableCollection<NicknameRoom> Players
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return players;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				players = value;
				RaisePropertyChanged("Players");
			}
		}

		public int PlayersCount
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return playersCount;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				playersCount = value;
				RaisePropertyChanged("PlayersCount");
			}
		}

		public string Title
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return title;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				title = value;
				RaisePropertyChanged("Title");
			}
		}

		public bool IsNameInEditMode
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return isNameInEditMode;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				isNameInEditMode = value;
				RaisePropertyChanged("IsNameInEditMode");
			}
		}

		public ICommand AddPlayerCommand
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return new RelayCommand((() => OnAddPlayer()));
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void OnAddPlayer()
		{
			// When the dialog returns no value, nothing is added. An added player raises
			// CollectionChanged, which updates PlayersCount and sets IsDirty.
			NicknameRoom? nicknameRoom = SearchDialog.SearchPlayerService.ShowSearchPlayerDialog();
			if (nicknameRoom.HasValue)
			{
				Players.Add(nicknameRoom.Value);
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			// For a Name of Regulars with 3 players, this gives "Regulars (3)".
			return string.Format("{0} ({1})", Name, PlayersCount);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void PlayerAliasViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// A change of PlayersCount or Name rebuilds Title. For example, adding a player to
			// "Regulars (2)" sets PlayersCount to 3 and Title to "Regulars (3)".
			if (e.PropertyName == "PlayersCount" || e.PropertyName == "Name")
			{
				Title = ToString();
			}
			if (e.PropertyName == "Name")
			{
				// Only a Name change marks the alias dirty here; player list changes are handled
				// by Players_CollectionChangedSetDirty.
				base.IsDirty = true;
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void Players_CollectionChangedSetDirty(object sender, NotifyCollectionChangedEventArgs e)
		{
			base.IsDirty = true;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void Players_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			PlayersCount = Players.Count;
		}
	}
}
