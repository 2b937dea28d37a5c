/*
 * Edit wrapper for one quick note that copies its Text into a bindable property and writes it back
 * into a given model.
 */
using Common;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    public class QuickNoteViewModel : ViewModelBase<QuickNote>
    {
        private string m_note;

        public QuickNoteViewModel(QuickNote model, bool setModel = true, object parent = null) : base(model, setModel, parent) { }

        public override void SetModel(QuickNote model)
        {
            Text = model.Text;
        }

        /// <summary>
        /// Writes into the passed instance and returns that same instance, not a copy.
        /// </summary>
        public override QuickNote GetModel(QuickNote model)
        {
            model.Text = Text;

            return model;
        }
        
        public string Text
        {
            get { return m_note; }
            set
            {
                m_note = value;
                // Raised on every assignment, even when the value does not change.
                RaisePropertyChanged("Text");
            }
        }
    }
}
