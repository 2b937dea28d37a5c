/*
 * Edit model for one group's quick notes: it wraps the list in item view models with undo support
 * and saves the edited list to the shared repository.
 */
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    public class QuickNotesSettingsViewModel: ViewModelBase<NoteGroupQuickNotes>
    {
        ListViewModel<QuickNote, QuickNoteViewModel> m_quickNotes;

        public QuickNotesSettingsViewModel(NoteGroupQuickNotes model, bool setModel = true, object parent = null) : base(model, setModel, parent) { }

        public override void SetModel(NoteGroupQuickNotes model)
        {
            // A new undo/redo manager is made on each load, so undo history does not carry over
            // between loads.
            QuickNotes = new ListViewModel<QuickNote, QuickNoteViewModel>(
                model.QuickNotes, new Common.UndoRedo.Zenmenia.UndoRedoManager(), x => new QuickNoteViewModel(x));
        }

        public override NoteGroupQuickNotes GetModel(NoteGroupQuickNotes model)
        {
            // Entries whose text is empty or whitespace are dropped, so blank rows added in the
            // editor are never stored.
            model.QuickNotes = QuickNotes.GetModel().Where(x => !string.IsNullOrWhiteSpace(x.Text)).ToList();

            return model;
        }

        public ListViewModel<QuickNote, QuickNoteViewModel> QuickNotes
        {
            get { return m_quickNotes; }
            set
            {
                m_quickNotes = value;
                RaisePropertyChanged("QuickNotes");
            }
        }

        /// <summary>
        /// Stores the view model's current model in the shared repository.
        /// </summary>
        public void Save()
        {
            var repository = Workflow.Get<QuickNotesRepository>();
            repository.Save(GetModel());
        }
    }
}
