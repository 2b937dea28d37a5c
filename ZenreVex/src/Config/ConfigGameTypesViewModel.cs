namespace ZenreVex.Config
{
    using System.Collections.Generic;
    using Common;
    using Model;

    /// <summary>
    /// Config game types view model.
    /// </summary>
    public class ConfigGameTypesViewModel : ConfigViewModelBase<ConfigGameTypes>
    {
        private ListViewModel<GameTypeOption, GameTypeOptionViewModel> gameTypes;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigGameTypesViewModel"/> class.
        /// </summary>
        /// <param name="model">Model.</param>
        /// <param name="setModel">Set model.</param>
        /// <param name="parent">Parent.</param>
        public ConfigGameTypesViewModel(ConfigGameTypes model, bool setModel = true, object parent = null) 
            : base(model, setModel, parent)
        {
        }

        /// <summary>
        /// Sets the model.
        /// </summary>
        /// <param name="model">Model.</param>
        public override void SetModel(ConfigGameTypes model)
        {
            // Each load builds a fresh undo/redo manager, so edit history never carries over from
            // an earlier load of the settings.
            this.GameTypes = new GameTypesListViewModel(model.GameTypes, new Common.UndoRedo.Sujan.UndoRedoManager());
        }

        /// <summary>
        /// Gets the model.
        /// </summary>
        /// <returns>The model.</returns>
        /// <param name="model">Model.</param>
        public override ConfigGameTypes GetModel(ConfigGameTypes model)
        {
            // The edited list is copied back into the model before de-duplication, so duplicates
            // the user entered are removed from the saved model.
            model.GameTypes = this.GameTypes.GetModel();

            // Duplicates are gathered first and removed afterwards, because removing inside the
            // loops would shift indexes and skip entries.
            List<GameTypeOption> duplicates = new List<GameTypeOption>();
            for (int i = 0; i < model.GameTypes.Count; i++)
            {
                GameTypeOption left = model.GameTypes[i];
                // Only later entries are compared with each earlier one, so the first occurrence
                // of a game type is kept. For entries A, B, A', A' is dropped and A stays.
                for (int j = i + 1; j < model.GameTypes.Count; j++)
                {
                    if (model.GameTypes[j].GameType.Equals(left.GameType))
                        duplicates.Add(model.GameTypes[j]);
                }
            }
            // An entry that matches several earlier entries is added more than once; the repeated
            // Remove calls are then harmless, since List.Remove returns false once the item is
            // gone.
            duplicates.ForEach(x => model.GameTypes.Remove(x));

            return model;
        }
        
        /// <summary>
        /// Gets or sets the game types.
        /// </summary>
        /// <value>The game types.</value>
        public ListViewModel<GameTypeOption, GameTypeOptionViewModel> GameTypes {
            get {
                return this.gameTypes;
            }
            set {
                this.gameTypes = value;
                this.RaisePropertyChanged(nameof(this.GameTypes));
            }
        }
    }
}
