/*
 * Edits the list of bet sizing options in a configuration. ConfigBetSizingViewModel wraps the
 * model's options in a BetSizingListViewModel when a model is loaded, and copies them back on save
 * unless there are more than 31. The list view model builds new options and pastes options from a
 * buffer. Each new or pasted option gets a short id that no other item in the list is using.
 */
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Sujan;
using ZenreVex.FilterEditor;
using ZenreVex.Model;
using Common;
using Common.ObjectCopier;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Config
{
    public class ConfigBetSizingViewModel : ConfigViewModelBase<ConfigBetSizing>
    {
        #region Properties

        private ListViewModel<BetSizingOption, BetSizingOptionViewModel> betSizingOptions;
        public ListViewModel<BetSizingOption, BetSizingOptionViewModel> BetSizingOptions
        {
            get { return betSizingOptions; }
            set
            {
                betSizingOptions = value;

                RaisePropertyChanged("BetSizingOptions");
            }
        }

        #endregion

        #region Constructors

        public ConfigBetSizingViewModel(ConfigBetSizing model, bool setModel = true, object parent = null)
            : base(model, setModel, parent)
        {

        }

        #endregion

        /// <summary>
        /// Each load gives the list its own new undo manager rather than reusing one from an
        /// earlier load.
        /// </summary>
        public override void SetModel(ConfigBetSizing model)
        {
            BetSizingOptions = new BetSizingListViewModel(model.BetSizingOptions, new Common.UndoRedo.Sujan.UndoRedoManager());
        }

        public override ConfigBetSizing GetModel(ConfigBetSizing model)
        {
            // With 32 or more items a dialog is shown and the model's options are left as they
            // were. The model is still returned, so the caller gets the options as they were
            // before.
            if (BetSizingOptions.Items.Count > 31)
            {
                Workflow.Get<IMessageDialogService>().ShowOkDialog(ZenreVex.Properties.Config.BetSizingsNotMore31);
            }
            else
            {
                model.BetSizingOptions = BetSizingOptions.GetModel();
            }

            return model;
        }
    }

    public class BetSizingListViewModel : Common.ListViewModel<BetSizingOption, BetSizingOptionViewModel>
    {
        public BetSizingListViewModel(List<BetSizingOption> model, ZenreVex.Common.UndoRedo.Zenmenia.UndoRedoManager undoRedoManager)
            : base(model, undoRedoManager, x => new BetSizingOptionViewModel(x))
        {
        }

        /// <summary>
        /// The id is chosen to differ from every IdShort currently in Items, and both ranges start
        /// unbounded, from zero to infinity.
        /// </summary>
        public override BetSizingOption CreateNewTemModel()
        {
            BetSizingOption option = new BetSizingOption
            {
                IdShort = IdHelper.GenerateUniqueShortId(Items.Select(x => (short)x.Model.IdShort).ToList()),
                AmountRange = Range.ZeroToInf,
                StacksizeToXRange = Range.ZeroToInf
            };

            return option;
        }

        public override void PasteExecute(BetSizingOptionViewModel source)
        {
            var copier = ObjectCopierHelper.GetCopier(typeof(BetSizingOption));

            if (copier == null)
                throw new System.InvalidOperationException(string.Format("Can't get copier for type \"{0}\"", typeof(BetSizingOption)));

            // Select is deferred, so each buffered option goes through the copier only when the
            // loop below reaches it.
            var dataToPaste = Buffer.GetData<System.Collections.Generic.List<BetSizingOption>>().Select(copier.Clone<BetSizingOption>);

            // Without a source the index starts at the last item, so pasted options are appended.
            // With a source at index 2, two pasted options land at 3 and 4.
            int insertIndex = source != null ? this.Items.IndexOf(source) : this.Items.Count - 1;

            // All insertions of one paste are recorded inside a single undo transaction named
            // PasteExecute.
            using (UndoTransaction transaction = new Common.UndoRedo.Sujan.UndoTransaction(UndoRedoManager, "PasteExecute"))
            {
                foreach (var item in dataToPaste)
                {
                    // Each id is generated from the current Items, which already hold the options
                    // inserted in earlier passes of this loop. This keeps pasted options from
                    // sharing an id with each other.
                    item.IdShort = IdHelper.GenerateUniqueShortId(this.Items.Select(x => (short)x.Model.IdShort).ToList());

                    insertIndex++;

                    this.InsertItem(CreateViewModelInstance(item), insertIndex);
                }
            }
        }
    }
}
