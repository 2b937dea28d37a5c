/*
 * Edits notes display settings for a ConfigNotes model. SetModel copies the model's colors and
 * font sizes into bindable properties, wrapping each color in its own ColorPickerViewModel.
 * GetModel writes the pickers' selected colors and the sizes back into the model. Each property
 * setter stores the value and then raises a change notice by name, so a view bound to it
 * refreshes. SetModel must run before GetModel, because GetModel dereferences every picker.
 * AvailableFontSizes and Preview take no part in either conversion.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;
using System.Collections.Generic;
using System.Windows;

namespace ZenreVex.Config
{
    public class ConfigNotesViewModel : ConfigViewModelBase<ConfigNotes>
    {
        /// <summary>
        /// Passes the model, the setModel flag and the optional parent straight to the base class;
        /// this constructor adds no logic of its own.
        /// </summary>
        public ConfigNotesViewModel(ConfigNotes model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
        }

        #region private members

        private double notesFontSize;
        private ColorPickerViewModel notesForeground;
        private double dateFontSize;
        private ColorPickerViewModel dateForeground;
        private ColorPickerViewModel background;
        private ColorPickerViewModel separatorBrush;
        private ColorPickerViewModel statNoteMarkerBrush;
        private FrameworkElement preview;

        #endregion

        #region public overrides

        /// <summary>
        /// Each color gets a fresh ColorPickerViewModel, so calling this again replaces the pickers
        /// rather than updating them, and views bound to the old pickers receive the new instances
        /// through the change notices.
        /// </summary>
        public override void SetModel(ConfigNotes model)
        {
            DateForeground = new ColorPickerViewModel(model.DateForeground);
            Background = new ColorPickerViewModel(model.Background);
            SeparatorBrush = new ColorPickerViewModel(model.SeparatorBrush);
            StatNoteMarkerBrush = new ColorPickerViewModel(model.StatNoteMarkerBrush);
            NotesForeground = new ColorPickerViewModel(model.NotesForeground);
            DateFontSize = model.DateFontSize;
            NotesFontSize = model.NotesFontSize;
        }

        /// <summary>
        /// Writes into the model passed in and returns that same instance, so the caller's object
        /// is changed in place; a null picker here throws NullReferenceException.
        /// </summary>
        public override ConfigNotes GetModel(ConfigNotes model)
        {
            model.NotesForeground = NotesForeground.SelectedColor;
            model.DateFontSize = DateFontSize;
            model.DateForeground = DateForeground.SelectedColor;
            model.Background = Background.SelectedColor;
            model.SeparatorBrush = SeparatorBrush.SelectedColor;
            model.StatNoteMarkerBrush = StatNoteMarkerBrush.SelectedColor;
            model.NotesFontSize = NotesFontSize;
            return model;
        }

        #endregion

        #region public properties

        /// <summary>
        /// Auto-property with no change notice, and SetModel does not fill it, so a list assigned
        /// after the view has bound is not announced to the view.
        /// </summary>
        public List<double> AvailableFontSizes { get; set; }

        public double NotesFontSize
        {
            get
            {
                return notesFontSize;
            }
            set
            {
                notesFontSize = value;
                RaisePropertyChanged("NotesFontSize");
            }
        }

        public ColorPickerViewModel NotesForeground
        {
            get
            {
                return notesForeground;
            }
            set
            {
                notesForeground = value;
                RaisePropertyChanged("NotesForeground");
            }
        }

        public double DateFontSize
        {
            get
            {
                return dateFontSize;
            }
            set
            {
                dateFontSize = value;
                RaisePropertyChanged("DateFontSize");
            }
        }

        public ColorPickerViewModel DateForeground
        {
            get
            {
                return dateForeground;
            }
            set
            {
                dateForeground = value;
                RaisePropertyChanged("DateForeground");
            }
        }

        public ColorPickerViewModel Background
        {
            get
            {
                return background;
            }
            set
            {
                background = value;
                RaisePropertyChanged("Background");
            }
        }

        public ColorPickerViewModel SeparatorBrush
        {
            get
            {
                return separatorBrush;
            }
            set
            {
                separatorBrush = value;
                RaisePropertyChanged("SeparatorBrush");
            }
        }

        public ColorPickerViewModel StatNoteMarkerBrush
        {
            get { return statNoteMarkerBrush; }
            set { statNoteMarkerBrush = value;
                RaisePropertyChanged("StatNoteMarkerBrush");
            }
        }

        /// <summary>
        /// SetModel and GetModel never read or write this, so a preview element set here is never
        /// saved into the model.
        /// </summary>
        public FrameworkElement Preview
        {
            get { return preview; }
            set
            {
                preview = value;
                RaisePropertyChanged("Preview");
            }
        }

        #endregion
    }
}
