/*
 * Edits the list of player aliases held in the shared Repository<PlayerAlias>. The constructor
 * wraps each stored alias in a PlayerAliasViewModel, and the add and remove commands change only
 * that in-memory list. Save writes the changes back. Any add or remove on the list sets
 * IsAliasesColectionChanged, which decides whether Save only updates dirty aliases or also adds
 * new aliases and deletes dropped ones.
 */
using Common;
using static Common.Workflow;
using ZenreVex.Config;
using ZenreVex.Model;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;

namespace ZenreVex.Common
{
	public class ConfigPlayerAliasesViewModel : ObservableObject
	{
		private Repository<PlayerAlias> aliasRepository;

		/// <summary>
		/// Set by Aliases_CollectionChanged and read by Save to choose between its two paths.
		/// </summary>
		public bool IsAliasesColectionChanged;

		private ObservableCollection<PlayerAliasViewModel> aliases;

		private PlayerAliasViewModel selectedAlias;

		public ConfigPlayerAliasesViewModel()
		{
			aliasRepository = Workflow.Get<Repository<PlayerAlias>>();
			Aliases = aliasRepository.ListObjects.Select(x => new PlayerAliasViewModel(x)).ToObservableCollection();
			// Subscribed after the initial fill, so loading the stored aliases does not count as a
			// change.
			Aliases.CollectionChanged += Aliases_CollectionChanged;
		}

		public ObservableCollection<PlayerAliasViewModel> Aliases
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return aliases;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				aliases = value;
				RaisePropertyChanged("Aliases");
			}
		}

		public PlayerAliasViewModel SelectedAlias
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return selectedAlias;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				selectedAlias = value;
				RaisePropertyChanged("SelectedAlias");
			}
		}

		public ICommand AddAliasCommand
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				// Each read of the property builds a new command object.
				return new RelayCommand((() => OnAddAlias()));
			}
		}

		public RelayCommand<PlayerAliasViewModel> RemoveAliasCommand
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return new RelayCommand<PlayerAliasViewModel>(OnRemoveAlias);
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void OnRemoveAlias(PlayerAliasViewModel a)
		{
			// Removes the alias only from the list; the repository entry is deleted later by Save.
			Aliases.RemoveIfExists(a);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void OnAddAlias()
		{
			PlayerAlias playerAlias = new PlayerAlias();
			playerAlias.Name = "new name";
			playerAlias.Id = IdHelper.GenerateUniqueId();
			// The new alias starts dirty and with its name in edit mode. It is not in the
			// repository until Save adds it.
			Aliases.Add(new PlayerAliasViewModel(playerAlias)
			{
				IsNameInEditMode = true,
				IsDirty = true
			});
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Save()
		{
			// Save returns without writing anything when this call returns false.
			if (!ar.bnr.vgu(1616))
			{
				return;
			}
			if (!IsAliasesColectionChanged)
			{
				// With no add or remove since construction, only aliases marked dirty are written,
				// and nothing is added or deleted.
				Aliases.Where(a => a.IsDirty).ForEach(a => aliasRepository.SaveObject(a.GetModel()));
				return;
			}
			foreach (PlayerAliasViewModel item in Aliases)
			{
				// Ids already in the repository are written only if dirty. Any other id is new, so
				// it is added, saved and announced through MultiEntityCreated.
				if (aliasRepository.Contains(item.Model.Id))
				{
					if (item.IsDirty)
					{
						aliasRepository.SaveObject(item.GetModel());
					}
					continue;
				}
				PlayerAlias aliasModel = item.GetModel();
				aliasRepository.AddObject(aliasModel);
				aliasRepository.SaveObject(aliasModel);
				EventAggregator.GetEvent<MultiEntityCreated<PlayerAlias>>().Publish(aliasModel);
			}
			// Deletes each stored alias that has no matching view model with at least one player.
			// An alias removed from the list and an alias left with zero players are both deleted.
			// For example, an alias with id 7 that is still listed but has an empty Players is
			// removed.
			aliasRepository.ListObjects.Where(alias => !Aliases.Any(a => a.Model.Id == alias.Id && a.Players.Count > 0)).ToList().ForEach(alias => aliasRepository.RemoveAndDeleteObject(alias));
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void Aliases_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			IsAliasesColectionChanged = true;
		}
	}
}
