/*
 * Holds a hand strength expression as an ordered list of root cards and lets the user select,
 * group with And or Or, negate, ungroup and remove them through commands. SetModel wraps the model
 * card, and UpdateEmptyCard trims Cards so that it ends with a single blank card for new input.
 * Every change to Cards recomputes the root flags, the first-card flag, the tree depth and
 * IsDefault. Item changes and cell-emptiness changes inside a root card rerun the empty-card and
 * root-flag updates. Card inserts and removals push their inverse onto the shared UndoRedoManager,
 * and grouping and ungrouping run their steps inside one UndoTransaction.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// The selection handlers and the grouping commands below work only on the top-level cards in
    /// Cards, never directly on nested cards.
    /// </summary>
    public class HandStrengthExpressionPanelViewModel : ViewModelBase<HandStrengthCard>, ISelectionScope
    {
        [UndoRedoTestIgnore]
        readonly UndoRedoManager undoRedoManager;

        private ObservableCollection<HandStrengthCardViewModel> cards;
        private HandStrengthCardViewModel selectedCard;
        /// <summary>
        /// True when every root card is empty; set by UpdateIsDefault.
        /// </summary>
        private bool isDefault;
        /// <summary>
        /// Deepest TreeLevel over all root and nested cards, where root cards are level 1.
        /// </summary>
        private int maxCardsTreeLevel;

        /// <summary>
        /// The handlers are attached before SetModel so that the first card added already triggers
        /// the derived-state updates. With setModel false, Cards starts empty, and SetModel must
        /// run before any code that reads Cards.Last or Cards[0].
        /// </summary>
        public HandStrengthExpressionPanelViewModel(HandStrengthCard model, UndoRedoManager undoRedoManager, bool setModel = true) : base(model, false)
        {
            this.undoRedoManager = undoRedoManager;
            this.cards = new ObservableCollection<HandStrengthCardViewModel>();
            this.cards.CollectionChanged += CardsOnCollectionChanged;
            // Changes inside a root card (items added, removed, cells emptied) update the panel.
            this.cards.CollectionChanged += (s, e) => e.NewItems?.OfType<HandStrengthCardViewModel>().ForEach(x => x.ItemsChanged += OnCardItemsChanged);
            // A cell turning empty or non-empty can change whether its root card is empty, so that
            // root card's updates are rerun; cells that belong to no root card are ignored.
            Workflow.EventAggregator.GetEvent<HandStrengthCellIsEmptyChanged>().Subscribe(cell => { if (GetRootCard(cell) is HandStrengthCardViewModel root) CardOnCollectionChanged(root); });
            UpdateCommands();
            if (setModel)
                SetModel(model);
        }

        /// <summary>
        /// The tree-level and root-flag refresh runs first, then the empty-card and IsDefault
        /// checks.
        /// </summary>
        private void OnCardItemsChanged(HandStrengthCardViewModel card)
        {
            CardOnChildCollectionChanged(card);
            CardOnCollectionChanged(card);
        }
        
        private ICommand andCommand;
	    private ICommand orCommand;
        private ICommand notCommand;
        private ICommand ungroupCommand;
        private RelayCommand<HandStrengthCardViewModel> removeCardCommand;
        #region Overrides of ViewModelBase<HandStrengthCard>

        public override void SetModel(HandStrengthCard model)
		{
            // An empty model gets one blank cell so that the first-cell selection below has a cell
            // to select.
            if (model.Items.Count == 0)
                model.Items.Add(new HandStrengthCardCell());
            Cards.Add(new HandStrengthCardViewModel(model, this.undoRedoManager, this));
			// If the model card is not empty, this appends a blank trailing card; a single empty
			// card is left as it is.
			UpdateEmptyCard();
            this.Cards.First().GetAllCells().First().IsSelected = true;
            this.SelectedCard = this.Cards.First();
            this.UpdateIsDefault();
            this.UpdateMaxCardsTreeLevel();
        }

        public override HandStrengthCard GetModel(HandStrengthCard model)
        {
            // Only the first non-empty root card becomes the model. The argument is ignored, and
            // null is returned when every card is empty.
            return this.Cards.FirstOrDefault(x => !x.IsEmpty)?.GetModel();
        }

        #endregion
        
        #region Propeties

        public ObservableCollection<HandStrengthCardViewModel> Cards {
            get { return this.cards; }
            set
            {
                this.cards = value;
                RaisePropertyChanged(() => Cards);
            }
        }

        [UndoRedoTestIgnore]
        public HandStrengthCardViewModel SelectedCard
        {
            get { return this.selectedCard; }
            set
            {
                this.selectedCard = value;
                RaisePropertyChanged(() => SelectedCard);
            }
        }

        public bool IsDefault
        {
            get { return isDefault; }
            set
            {
                isDefault = value;
                RaisePropertyChanged(() => IsDefault);
            }
        }

        public int MaxCardsTreeLevel
        {
	        get { return maxCardsTreeLevel; }
	        set
	        {
	            maxCardsTreeLevel = value;
                RaisePropertyChanged(() => MaxCardsTreeLevel);
	        }
	    }

        #endregion

        private void UpdateCommands()
        {
            // Each command pairs an action with its can-execute check from the bottom of the
            // class.
            this.AndCommand = new RelayCommand(GroupAnd, this.CanCreateGrouping);
            this.OrCommand = new RelayCommand(GroupOr, this.CanCreateOrGrouping);
            this.NotCommand = new RelayCommand(AddNot, this.CanAddNot);
            this.UngroupCommand = new RelayCommand(Ungroup, this.CanUngroup);
            this.RemoveCardCommand = new RelayCommand<HandStrengthCardViewModel>(RemoveCard, CanRemoveCard);
        }

	    public ICommand AndCommand
	    {
	        get { return this.andCommand; }
            set { this.andCommand = value; }
	    }

        public ICommand OrCommand
        {
            get { return this.orCommand; }
            set { this.orCommand = value; }
        }

        public ICommand NotCommand
        {
            get { return this.notCommand; }
            set { this.notCommand = value; }
        }

        public ICommand UngroupCommand
        {
            get { return this.ungroupCommand; }
            set { this.ungroupCommand = value; }
        }

        public RelayCommand<HandStrengthCardViewModel> RemoveCardCommand
        {
            get { return this.removeCardCommand; }
            set { this.removeCardCommand = value; }
        }

        #region Grouping

        public void GroupSelection(HandStrengthOperators @operator)
	    {
            // Only root cards are considered, and selected cards that are empty are skipped.
            List<HandStrengthCardViewModel> selectedCards = this.Cards.Where(x => x.IsSelected && !x.IsEmpty).ToList();
            if (selectedCards.Count > 0)
            {
                using (UndoTransaction transaction = new UndoTransaction(this.undoRedoManager, "GroupsSelection"))
                {
                    HandStrengthCardViewModel newCard = new HandStrengthCardViewModel(new HandStrengthCard(), this.undoRedoManager, this);
                    foreach (HandStrengthCardViewModel card in selectedCards)
                    {
                        // A single-cell card is flattened into the new card's items, while a
                        // larger card is nested whole as a child and keeps its own grouping.
                        if (card.ContainsSingleCell)
                            card.Items.ForEach(x => newCard.AddItem(x, true));
                        else
                            newCard.AddItem(card, true);

                        // Operators go only between neighbours, so grouping cards A, B and C with
                        // And gives A And B And C.
                        if (card != selectedCards.Last())
                            newCard.AddItem(new HandStrengthCardOperatorViewModel(new HandStrengthCardOperator() {Operator = @operator}, this.undoRedoManager, newCard, true), true);

                        // Each source card is removed through RemoveCard, so its undo entry is
                        // pushed inside this transaction.
                        this.RemoveCard(card);
                    }

                    // The new group is placed at the top of the list.
                    this.InsertCard(0, newCard, true);
                    this.ClearSelection();
                    newCard.UnselectAllChildren();
                    FixCardStructure(newCard);
                }
            }
	    }

        public void Ungroup(List<HandStrengthCardViewModel> cards)
        {
            using (new UndoTransaction(this.undoRedoManager, "Ungroup"))
            {
                // Each cell that GetAllCells returns becomes its own root card, appended at the
                // end, and the operators are dropped.
                foreach (HandStrengthCardCellViewModel cell in cards.SelectMany(x => x.GetAllCells()))
                {
                    HandStrengthCardViewModel newCard = new HandStrengthCardViewModel(null, this.undoRedoManager, this);
                    newCard.AddItem(cell, true);
                    this.AddCard(newCard, true);
                }
                // The original cards are removed only after all the new cards exist, within the
                // same transaction.
                cards.ForEach(this.RemoveCard);
            }
        }

        /// <summary>
        /// Merges each pair of adjacent operators in the card's items into one. A Not after an And
        /// becomes AndNot, a Not after an Or becomes OrNot, and any other pair becomes Or. For
        /// example, [a, And, Not, b] at i = 2 inserts AndNot at 2, removes Not and then And, giving
        /// [a, AndNot, b]. The i-- then makes the next pass compare b against the merged operator.
        /// </summary>
        private void FixCardStructure(HandStrengthCardViewModel card)
        {
            for (int i = 1; i < card.Items.Count; i++)
            {
                object curr = card.Items[i];
                object prev = card.Items[i - 1];
                if (curr is HandStrengthCardOperatorViewModel &&
                    prev is HandStrengthCardOperatorViewModel)
                {
                    HandStrengthOperators operator1 = curr.Cast<HandStrengthCardOperatorViewModel>().SelectedOperator;
                    HandStrengthOperators operator2 = prev.Cast<HandStrengthCardOperatorViewModel>().SelectedOperator;
                    var newOperator = HandStrengthOperators.Or;
                    if (operator1 == HandStrengthOperators.Not && operator2 == HandStrengthOperators.And)
                        newOperator = HandStrengthOperators.AndNot;
                    else if (operator1 == HandStrengthOperators.Not && operator2 == HandStrengthOperators.Or)
                        newOperator = HandStrengthOperators.OrNot;
                    card.InsertItem(i, new HandStrengthCardOperatorViewModel(new HandStrengthCardOperator() {Operator = newOperator}, this.undoRedoManager, card, true), true);
                    card.RemoveItem(curr);
                    card.RemoveItem(prev);
                    i--;
                }
            }
        }

        #endregion

        public void AddCard(HandStrengthCardViewModel card, bool toPushUndo = true)
        {
            this.InsertCard(this.Cards.Count, card, toPushUndo);
        }

        public void InsertCard(int index, HandStrengthCardViewModel card, bool toPushUndo = true)
        {
            if (toPushUndo)
                this.undoRedoManager.Push(new UndoRedoOperation<HandStrengthExpressionPanelViewModel>(x => x.RemoveCard(card)), this, "");
            this.Cards.Insert(index, card);
        }

        public void RemoveCard(HandStrengthCardViewModel card)
        {
            // The index is captured before the removal so the undo step reinserts the card at its
            // old position.
            int index = this.Cards.IndexOf(card);
            this.undoRedoManager.Push(new UndoRedoOperation<HandStrengthExpressionPanelViewModel>(x => x.InsertCard(index, card, true)), this, "");
            this.Cards.Remove(card);
            // When the removed card was selected, selection moves to the card that took its index,
            // or to the new last card if it was at the end. For example, removing index 2 of four
            // cards selects the card that was at index 3.
            if (this.SelectedCard == card)
            {
                this.SelectedCard = null;
                if (this.Cards.Count > index)
                {
                    this.Cards[index].IsSelected = true;
                    this.SelectedCard = this.Cards[index];
                }
                else if (this.Cards.Count > 0)
                {
                    this.Cards[this.Cards.Count - 1].IsSelected = true;
                    this.SelectedCard = this.Cards[this.Cards.Count - 1];
                }
            }
            // The selected card's first cell is selected even when the removed card was not the
            // selected one.
            if (this.SelectedCard != null)
                this.SelectedCard.GetAllCells().First().IsSelected = true;
        }

        /// <summary>
        /// With Ctrl held, whole root cards are toggled for multi-selection, which the grouping
        /// commands count, and cell-level selection is cleared everywhere. A plain click selects
        /// one root card and, if the source is a cell, that cell too.
        /// </summary>
        public void OnSelectionInitiated(SelectionInitiatedArgs args)
        {
            if (args.IsControlPressed)
            {
                foreach (HandStrengthCardViewModel card in this.Cards)
                    card.UnselectAllChildren();
                HandStrengthCardViewModel rootCard = this.GetRootCard(args.Source);
                rootCard.IsSelected = !rootCard.IsSelected;
            }
            else
            {
                this.ClearSelection();
                this.SelectedCard = this.GetRootCard(args.Source);
                this.SelectedCard.IsSelected = true;

                if (args.Source is HandStrengthCardCellViewModel)
                    args.Source.Cast<HandStrengthCardCellViewModel>().IsSelected = true;
            }

            args.Handled = true;
        }

        /// <summary>
        /// Leaves Cards ending in exactly one empty card. A non-empty last card gets a blank card
        /// appended with an undo entry, and every other empty card is then removed directly,
        /// without undo. For example, [A, empty, B] becomes [A, B, empty]. Cards must not be empty,
        /// since Last throws on an empty list.
        /// </summary>
        public void UpdateEmptyCard() 
        {
            //Remove all the empty cards except for the last one
            HandStrengthCardViewModel last = this.Cards.Last();
            if (last.IsEmpty)
            {
                if (this.Cards.Count > 1 && this.Cards.PrevLast().IsEmpty)
                {
                    this.Cards.Remove(last);
                }
            }
            else
            {
                HandStrengthCardViewModel cardViewModel = new HandStrengthCardViewModel(new HandStrengthCard() {Items = new List<ProtoObject> {new HandStrengthCardCell()}}, this.undoRedoManager, this);
                this.AddCard(cardViewModel, true);
            }

            last = this.Cards.LastOrDefault(x => x.IsEmpty);
            this.Cards.Remove(x => x != last && x.IsEmpty);
        }

        public void ClearSelection()
        {
            foreach (HandStrengthCardViewModel card in this.Cards)
            {
                card.IsSelected = false;
                card.UnselectAllChildren();
                this.SelectedCard = null;
            }
        }

        public void UpdateFirstCard()
        {
            foreach (HandStrengthCardViewModel card in this.Cards)
                card.IsFirstItem = false;
            // Cards must hold at least one card here.
            this.Cards[0].IsFirstItem = true;
        }

        public HandStrengthCardViewModel GetRootCard(object item)
        {
            // The card that is the item or holds it; null when no card does.
            return this.Cards.FirstOrDefault(x => x == item || x.ContainsChild(item));
        }

        private void UpdateIsDefault()
        {
            // True when every root card is empty, which also holds when there are no cards.
            this.IsDefault = this.Cards.All(x => x.IsEmpty);;
        }

        public IEnumerable<HandStrengthCardViewModel> GetAllCards()
        {
            // Union drops duplicate references, so each root and nested card appears once.
            return this.Cards.Union(this.Cards.SelectMany(x => x.GetAllCards()));
        }

        private void UpdateMaxCardsTreeLevel()
        {
            this.Cards.ForEach(x =>
            {
                // Each root is reset to level 1 and pushes the levels down to its descendants
                // before the maximum is taken.
                x.TreeLevel = 1;
                x.UpdateChildTreeLevels();
            });
            this.MaxCardsTreeLevel = this.GetAllCards().MaxOrDefault(x => x.TreeLevel);
        }

        private void UpdateRootCardsAll()
        {
            this.Cards.ForEach(x => {
                // Each root is flagged true, and every card nested under it is flagged false.
                x.IsRootCard = true;
                x.GetAllCards().ForEach(y => y.IsRootCard = false);
            });
        }

        private void CardsOnCollectionChanged(object o, NotifyCollectionChangedEventArgs args)
        {
            // Runs on every insert or removal in Cards, including the ones made inside grouping
            // and UpdateEmptyCard.
            this.UpdateRootCardsAll();
            this.UpdateFirstCard();
            this.UpdateMaxCardsTreeLevel();
            this.UpdateIsDefault();
        }

        private void CardOnCollectionChanged(HandStrengthCardViewModel card)
        {
            // Only cards still in Cards are handled, so events from removed or nested cards do not
            // reshape the list.
            if (this.Cards.Contains(card))
            {
                this.UpdateEmptyCard();
                this.UpdateIsDefault();
                this.UpdateRootCardsAll();
            }
        }

        private void CardOnChildCollectionChanged(HandStrengthCardViewModel card)
        {
            this.UpdateMaxCardsTreeLevel();
            this.UpdateRootCardsAll();
        }

        private void GroupAnd()
        {
            this.GroupSelection(HandStrengthOperators.And);
        }

        private bool CanCreateGrouping()
        {
            // At least two root cards must be selected for a group.
            return this.Cards.CountAtLeast(2, x => x.IsSelected);
        }

        private void GroupOr()
        {
            this.GroupSelection(HandStrengthOperators.Or);
        }

        private bool CanCreateOrGrouping()
        {
            return this.Cards.CountAtLeast(2, x => x.IsSelected);
        }

        private void AddNot()
        {
            // Delegates to the selected root card, which CanAddNot requires to be present and
            // non-empty.
            this.SelectedCard.AddNot();
        }
        
        private bool CanAddNot()
        {
            return this.SelectedCard != null && !this.SelectedCard.IsEmpty;
        }

        private void Ungroup()
        {
            this.Ungroup(this.Cards.Where(x => x.IsSelected).ToList());
        }

        private bool CanUngroup()
        {
            // Single-cell cards have nothing to ungroup.
            return this.Cards.Any(x => x.IsSelected && !x.ContainsSingleCell);
        }
        
        private bool CanRemoveCard(HandStrengthCardViewModel card)
        {
            // Neither the only remaining card nor an empty card, such as the trailing blank one,
            // can be removed.
            return this.Cards.Count > 1 && !card.IsEmpty;
        }
    }
}
