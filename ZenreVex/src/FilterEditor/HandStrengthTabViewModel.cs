/*
 * View model for the hand strength tab of the filter editor. It wraps the filter's hand strength
 * card in an expression panel view model that shares this tab's undo manager. It writes the
 * panel's card back into the filter. It raises Selected when the tab becomes selected, so
 * FilterViewModel can send undo and redo here.
 */
using System;
using System.Windows;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Common;
using ZenreVex.Model;
using Common;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
namespace ZenreVex.FilterEditor
{
    public class HandStrengthTabViewModel : ViewModelBase<Filter>, ISelectable, IUndoRedoScope
    {
        public UndoRedoManager UndoRedoManager { get; set; }

        public event Action<HandStrengthTabViewModel> Selected;

        public HandStrengthTabViewModel(Filter model, UndoRedoManager undoRedoManager, bool setModel = true, object parent = null) : base(model, false, parent)
        {
            // Assigned before SetModel, which hands this manager to the expression panel.
            UndoRedoManager = undoRedoManager;
            if (setModel)
                SetModel(model);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetModel(Filter model)
        {
            // A filter without a card gets a new empty HandStrengthCard, so the panel always has
            // one to edit.
            ExpressionPanelPanel =  model.HandStregth.Card != null ? new HandStrengthExpressionPanelViewModel(model.HandStregth.Card, UndoRedoManager, true) : new HandStrengthExpressionPanelViewModel(new HandStrengthCard(), UndoRedoManager, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Filter GetModel(Filter model)
        {
            HandStrengthCard card = ExpressionPanelPanel.GetModel();

            // A missing or empty card is replaced by a new HandStrengthCard, so this method never
            // leaves the filter with a null card.
            if(card == null || card.IsEmpty)
            {
                model.HandStregth.Card = new HandStrengthCard();
            }
            else
            {
                model.HandStregth.Card = card;
            }
            

            return model;
        }

        private bool _IsSelected;
        public bool IsSelected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _IsSelected; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                bool changed = (_IsSelected != value);
                _IsSelected = value;
                // Selected fires only on a change to true; deselecting or setting true twice does
                // not fire it.
                if (changed && value)
                {
                    // Raised without a null check, so a handler must be attached before the tab is
                    // first selected, as FilterViewModel.SetModel does.
                    Selected(this);
                }
                RaisePropertyChanged("IsSelected");
            }
        }

        public bool IsDefault
        {
            // Reads through the panel, so SetModel must have run first.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => ExpressionPanelPanel.IsDefault;
        }
        
        private HandStrengthExpressionPanelViewModel _ExpressionPanel;
        public HandStrengthExpressionPanelViewModel ExpressionPanelPanel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _ExpressionPanel; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _ExpressionPanel = value;
                RaisePropertyChanged("ExpressionPanel");
            }
        }
    }
}
