/*
 * Edits one GameTypeOption: its game type, its display name, the popup and HUD profiles it uses,
 * and its fish/reg rule through a nested FishRegOptionViewModel. SetModel fills these from the
 * model and falls back to the first stored profile when none is attached. GetModel writes them
 * back, storing the profiles only by Id. The lists of selectable popup and HUD profiles come from
 * the repositories. Each list is rebuilt whole whenever a profile of that kind is created, cloned,
 * deleted or saved, as announced through the shared event aggregator.
 */
namespace ZenreVex.Config
{
    using System.Collections.ObjectModel;
    using System.Linq;
    using Common;
    using global::Common;
    using Model;

    public class GameTypeOptionViewModel : ViewModelBase<GameTypeOption>
    {
        /// <summary>
        /// The lists are loaded after the base constructor, so anything SetModel does during
        /// construction runs before AvailablePopups and AvailableHuds exist. Each of the eight
        /// subscriptions only triggers a full rebuild of one list.
        /// </summary>
        public GameTypeOptionViewModel(GameTypeOption model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
            this.UpdateAvailablePopupProfiles();
            this.UpdateAvailableHudProfiles();

            var events = Workflow.EventAggregator;
            events.GetEvent<MultiEntityCreated<PopupProfile>>().Subscribe(this.model_PopupProfileAdded);
            events.GetEvent<MultiEntityCloned<PopupProfile>>().Subscribe(this.model_PopupProfilesCloned);
            events.GetEvent<MultiEntityDeleted<PopupProfile>>().Subscribe(this.model_PopupProfileRemoved);
            events.GetEvent<MultiEntitySaved<PopupProfile>>().Subscribe(this.model_PopupProfileUpdated);
            events.GetEvent<MultiEntityCreated<HudProfile>>().Subscribe(this.model_HudProfileAdded);
            events.GetEvent<MultiEntityCloned<HudProfile>>().Subscribe(this.model_HudProfilesCloned);
            events.GetEvent<MultiEntityDeleted<HudProfile>>().Subscribe(this.model_HudProfileRemoved);
            events.GetEvent<MultiEntitySaved<HudProfile>>().Subscribe(this.model_HudProfileUpdated);
        }

        private GameTypeViewModel gameType;
        private string name;
        private PopupProfile popupProfile;
        private HudProfile hudProfile;
        private ObservableCollection<PopupProfile> availablePopups;
        private ObservableCollection<HudProfile> availableHuds;
        private FishRegOptionViewModel fishRegOption;
        
        public override void SetModel(GameTypeOption model)
        {
            this.GameType = new GameTypeViewModel(model.GameType);
            // A missing name shows as "new game type", and GetModel later saves that text, so an
            // unnamed option gains this name.
            this.Name = model.Name ?? "new game type";

            // When no profile is attached, the model's Id is set to the first stored profile's Id,
            // or to 0 if the repository is empty; stored Ids 5 and 7, for example, give 5. This
            // changes the passed model itself, before GetModel is ever called.
            if (model.PopupProfile == null)
                model.PopupProfileId = Workflow.Get<Repository<PopupProfile>>().ListObjects.FirstOrDefault()?.Id ?? 0;
            if (model.HudProfile == null)
                model.HudProfileId = Workflow.Get<Repository<HudProfile>>().ListObjects.FirstOrDefault()?.Id ?? 0;

            // The same first profile becomes the selection, so the view and the Id written above
            // agree, and with an empty repository the selection is null.
            this.PopupProfile = model.PopupProfile ?? Workflow.Get<Repository<PopupProfile>>().ListObjects.FirstOrDefault();
            this.HudProfile = model.HudProfile ?? Workflow.Get<Repository<HudProfile>>().ListObjects.FirstOrDefault();

            this.FishRegOption = new FishRegOptionViewModel(model.FishRegOption);
        }

        /// <summary>
        /// Profiles are saved by Id only, and a null selection saves 0, the same value SetModel
        /// uses when no profile exists. GameType and FishRegOption must already be set by SetModel,
        /// since both are dereferenced here.
        /// </summary>
        public override GameTypeOption GetModel(GameTypeOption model)
        {   
            model.GameType = this.GameType.GetModel();
            model.Name = this.Name;
            model.PopupProfileId = this.PopupProfile?.Id ?? 0;
            model.HudProfileId = this.HudProfile?.Id ?? 0;
            model.FishRegOption = this.FishRegOption.GetModel();

            return model;
        }

        #region Properties

        public GameTypeViewModel GameType
        {
            get { return this.gameType; }
            set
            {
                this.gameType = value;
                this.RaisePropertyChanged(nameof(this.GameType));
            }
        }

        public string Name
        {
            get { return this.name; }
            set
            {
                this.name = value;
                this.RaisePropertyChanged(nameof(this.Name));
            }
        }

        public PopupProfile PopupProfile
        {
            get { return this.popupProfile; }
            set
            {
                this.popupProfile = value;
                this.RaisePropertyChanged(nameof(this.PopupProfile));
            }
        }

        public HudProfile HudProfile
        {
            get { return this.hudProfile; }
            set
            {
                this.hudProfile = value;
                this.RaisePropertyChanged(nameof(this.HudProfile));
            }
        }

        /// <summary>
        /// This collection is replaced as a whole on every refresh rather than edited in place, so
        /// the setter's notification is what makes a bound list show the new contents.
        /// </summary>
        public ObservableCollection<PopupProfile> AvailablePopups
        {
            get { return this.availablePopups; }
            set
            {
                this.availablePopups = value;
                this.RaisePropertyChanged(nameof(this.AvailablePopups));
            }
        }

        public ObservableCollection<HudProfile> AvailableHuds
        {
            get { return this.availableHuds; }
            set
            {
                this.availableHuds = value;
                this.RaisePropertyChanged(nameof(this.AvailableHuds));
            }
        }

        public FishRegOptionViewModel FishRegOption
        {
            get { return this.fishRegOption; }
            set
            {
                this.fishRegOption = value;
                this.RaisePropertyChanged(nameof(this.FishRegOption));
            }
        }
        
        /// <summary>
        /// Builds a fresh collection from the repository's current objects and leaves the
        /// PopupProfile selection as it is.
        /// </summary>
        private void UpdateAvailablePopupProfiles()
        {
            this.AvailablePopups = Workflow.Get<Repository<PopupProfile>>().ListObjects.ToObservableCollection();
        }

        private void UpdateAvailableHudProfiles()
        {
            this.AvailableHuds = Workflow.Get<Repository<HudProfile>>().ListObjects.ToObservableCollection();
        }

        /// <summary>
        /// Every handler ignores its argument and just reloads, and the clone handlers take event
        /// args instead of a single entity.
        /// </summary>
        private void model_PopupProfileAdded(PopupProfile obj)
        {
            this.UpdateAvailablePopupProfiles();
        }

        private void model_PopupProfilesCloned(MultiEntityClonedEventArgs<PopupProfile> obj)
        {
            this.UpdateAvailablePopupProfiles();
        }

        private void model_PopupProfileRemoved(PopupProfile obj)
        {
            this.UpdateAvailablePopupProfiles();
        }

        private void model_PopupProfileUpdated(PopupProfile obj)
        {
            this.UpdateAvailablePopupProfiles();
        }

        private void model_HudProfileAdded(HudProfile obj)
        {
            this.UpdateAvailableHudProfiles();
        }

        private void model_HudProfilesCloned(MultiEntityClonedEventArgs<HudProfile> obj)
        {
            this.UpdateAvailableHudProfiles();
        }

        private void model_HudProfileRemoved(HudProfile obj)
        {
            this.UpdateAvailableHudProfiles();
        }

        private void model_HudProfileUpdated(HudProfile obj)
        {
            this.UpdateAvailableHudProfiles();
        }
        #endregion
    }
}
