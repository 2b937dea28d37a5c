/*
 * A TextBlock that can switch into an editing state. When IsInEditMode becomes true, a text-box
 * adorner is placed on the element's adorner layer; when it becomes false, that adorner is removed
 * and the block's own Text binding is re-read. With AllowEdit set, a middle-button press or a
 * double click enters editing. Return, Escape or loss of focus in the adorner's text box leaves
 * it. Exceptions raised while switching are logged instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Documents;
using System.Windows.Data;

using Common;

namespace ZenreVex.Common
{
    public class EditableTextBlock : TextBlock
    {
        /// <summary>
        /// Defaults to true, so every block is editable unless this is turned off.
        /// </summary>
        public static readonly DependencyProperty AllowEditProperty
            = DependencyProperty.Register("AllowEdit", typeof (bool), typeof (EditableTextBlock),
                                          new PropertyMetadata(true));

        /// <summary>
        /// Built on the first entry into edit mode and reused for later entries; its text-box
        /// events are wired to this block once, at creation.
        /// </summary>
        private EditableTextBlockAdorner m_TextBlockAdorner;

        #region public bool IsInEditMode
        public static readonly DependencyProperty IsInEditModeProperty
            = DependencyProperty.Register("IsInEditMode", typeof(bool), typeof(EditableTextBlock),
                new UIPropertyMetadata(false, OnIsInEditModeChanged) );

        /// <summary>
        /// Runs on every change of IsInEditMode and reads the current property value rather than
        /// the event arguments to choose between adding and removing the adorner.
        /// </summary>
        private static void OnIsInEditModeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                EditableTextBlock editableTextBlock = obj as EditableTextBlock;

                if (editableTextBlock == null)
                    return;

                // Before Loaded the element may have no adorner layer, so the change is replayed
                // when it loads.
                if (!editableTextBlock.IsLoaded)
                {
                    editableTextBlock.Loaded += (s, e1) => OnIsInEditModeChanged(obj, e);
                    return;
                }

                AdornerLayer aLayer = AdornerLayer.GetAdornerLayer(editableTextBlock);

                if (editableTextBlock.IsInEditMode)
                {
                    if (editableTextBlock.m_TextBlockAdorner == null)
                    {
                        editableTextBlock.m_TextBlockAdorner =
                            new EditableTextBlockAdorner(editableTextBlock);
                        
                        // The adorner subscribes its own KeyUp handler in its constructor, before
                        // this one. So on Return or Escape, the text is written back first, and
                        // only then does this block leave edit mode.
                        editableTextBlock.m_TextBlockAdorner.TextBoxKeyUp +=
                            editableTextBlock.TextBox_KeyUp;
                        editableTextBlock.m_TextBlockAdorner.TextBoxLostFocus +=
                            editableTextBlock.TextBox_LostFocus;
                    }
                    aLayer.Add(editableTextBlock.m_TextBlockAdorner);
                }
                else
                {
                    // Removes only adorners of the editing type, so other adorners on the same
                    // element stay in place.
                    Adorner[] adorners = aLayer.GetAdorners(editableTextBlock);

                    if (adorners != null)
                        foreach (Adorner adorner in adorners)
                        {
                            if (adorner is EditableTextBlockAdorner)
                                aLayer.Remove(adorner);
                        }

                    // Pulls the block's Text again from its binding source, if it has one, so the
                    // display matches the bound value after editing ends.
                    BindingExpression be = editableTextBlock.GetBindingExpression(TextBlock.TextProperty);
                    if (be != null)
                        be.UpdateTarget();
                }
            }
            catch (Exception ex)
            {
                Logger.Main.LogException("in Editable.TextBlock", ex);
            }
        }
        #endregion

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            IsInEditMode = false;       
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Escape)
                IsInEditMode = false;
        }

        /// <summary>
        /// A middle-button press enters editing on any click count; other buttons need ClickCount
        /// 2. For example, the second left click of a double click switches mode.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            if (AllowEdit)
            {
                if (e.MiddleButton == MouseButtonState.Pressed)
                    IsInEditMode = true;
                else if (e.ClickCount == 2)
                    IsInEditMode = true;
            }
        }

        public EditableTextBlock()
        {
        }

        #region public bool AllowEdit...
        public bool AllowEdit
        {
            get { return (bool) GetValue(AllowEditProperty);}
            set { SetValue(AllowEditProperty, value);}
        }
        #endregion

        #region SetInEditMode command
        /// <summary>
        /// The default value is a single command instance, shared by every block that does not set
        /// its own.
        /// </summary>
        public static readonly DependencyProperty SwitchToEditModeCommandProperty
            = DependencyProperty.Register("SwitchToEditModeCommand", typeof(ICommand), typeof(EditableTextBlock),
                                          new PropertyMetadata(new RelayCommand(DefaultSwitchToEditModeCommand)));

        static void DefaultSwitchToEditModeCommand()
        {

        }

        public bool IsInEditMode
        {
            get { return (bool)GetValue(IsInEditModeProperty); }
            set { SetValue(IsInEditModeProperty, value); }
        }

        public ICommand SwitchToEditModeCommand
        {
            get { return (ICommand) GetValue(SwitchToEditModeCommandProperty); }
            set { SetValue(SwitchToEditModeCommandProperty, value); }
        }
        #endregion

        public static readonly DependencyProperty MaxLengthProperty =
            DependencyProperty.Register("MaxLength",
                                        typeof(int),
                                        typeof(EditableTextBlock),
                                        new UIPropertyMetadata(0));

        public int MaxLength
        {
            get { return (int)GetValue(MaxLengthProperty); }
            set { SetValue(MaxLengthProperty, value); }
        }
    }
}
