/*
 * Wraps a hand-strength filter cell for editing. Six dictionaries, holding hand values and board
 * flags for flop, turn and river, get one selectable flag per enum value, built from the model's
 * bit masks in SetModel and folded back into those masks by GetModel. Every flag toggle and every
 * scope-count assignment rebuilds a WPF Paragraph listing the selected titles per street. That
 * paragraph's inlines are serialized to XAML in FormattedText, and IsEmpty is updated from it. The
 * Set methods for scope counts and the leading "not" push an undo operation before changing the
 * value, and changes to selection or emptiness are published through the event aggregator.
 */
using Common;
using System.Collections.Generic;
using System.Windows.Documents;
using ZenreVex.Common;
using static Common.Workflow;
using ZenreVex.Common.UndoRedo.Zenmenia;
using System.Windows.Input;
using System.Linq;
using ZenreVex.Model;
using System.Windows;
using System.Windows.Markup;

namespace ZenreVex.FilterEditor
{
	public class HandStrengthCardCellViewModel : ViewModelBase<HandStrengthCardCell>, ISelectable
	{
		public static string ScopesForegroundBrush = "#1AA3C3";

		private HandStrengthCardViewModel parentCard;
		private readonly UndoRedoManager undoRedoManager;
		/// <summary>
		/// True while SetModel fills the dictionaries; ShowScopesIfNeeded returns early while it is
		/// set, so the paragraph is built once from complete data.
		/// </summary>
		private bool isLoading;
		private Paragraph paragraph;
		private string formattedText;
		private bool isSelected;
		/// <summary>
		/// Derived by ShowScopesIfNeeded: true when no flag in any of the six dictionaries is
		/// selected.
		/// </summary>
		private bool empty;
		private int leftScopesCount;
		private int rightScopesCount;
		private bool startsWithNot;
		private Dictionary<HandValues, HandStrengthFlagViewModel> flopHandValues;
		private Dictionary<HandValues, HandStrengthFlagViewModel> turnHandValues;
		private Dictionary<HandValues, HandStrengthFlagViewModel> riverHandValues;
		private Dictionary<FlopBoard, HandStrengthFlagViewModel> flopBoardFlags;
		private Dictionary<TurnBoard, HandStrengthFlagViewModel> turnBoardFlags;
		private Dictionary<RiverBoard, HandStrengthFlagViewModel> riverBoardFlags;
		private ICommand removeNotCommand;

		public HandStrengthCardViewModel ParentCard { get { return parentCard; } set { parentCard = value; } }

		/// <summary>
		/// The dictionaries must exist before SetModel runs, because SetModel adds into them rather
		/// than creating them.
		/// </summary>
		public HandStrengthCardCellViewModel(HandStrengthCardCell model, UndoRedoManager undoRedoManager, HandStrengthCardViewModel parentCard) : base(model, false, parentCard)
		{
			this.undoRedoManager = undoRedoManager;
			this.parentCard = parentCard;
			flopHandValues = new Dictionary<HandValues, HandStrengthFlagViewModel>();
			turnHandValues = new Dictionary<HandValues, HandStrengthFlagViewModel>();
			riverHandValues = new Dictionary<HandValues, HandStrengthFlagViewModel>();
			flopBoardFlags = new Dictionary<FlopBoard, HandStrengthFlagViewModel>();
			turnBoardFlags = new Dictionary<TurnBoard, HandStrengthFlagViewModel>();
			riverBoardFlags = new Dictionary<RiverBoard, HandStrengthFlagViewModel>();
			CreateCommands();
			SetModel(model);
		}

		/// <summary>
		/// Uses Add, so it expects empty dictionaries; a key already present would throw.
		/// </summary>
		public override void SetModel(HandStrengthCardCell model)
		{
			isLoading = true;
			string title;
			foreach (HandValues handValue in EnumHelper.GetValues<HandValues>())
			{
				title = CreateTitle(handValue);
				// A flag starts selected when its enum bit overlaps the mask, e.g. value 4 against
				// mask 6 gives 4 & 6 = 4, nonzero, so selected; a null model leaves every flag
				// unselected.
				FlopHandValues.Add(handValue, MakeFlagFromModel(model != null && (handValue & model.FlopHandValueMask) != 0, title));
				TurnHandValues.Add(handValue, MakeFlagFromModel(model != null && (handValue & model.TurnHandValueMask) != 0, title));
				RiverHandValues.Add(handValue, MakeFlagFromModel(model != null && (handValue & model.RiverHandValueMask) != 0, title));
			}
			foreach (FlopBoard card in EnumHelper.GetValues<FlopBoard>())
				FlopBoardFlags.Add(card, MakeFlagFromModel(model != null && (card & model.FlopBoardMask) != 0, CreateTitle(card)));
			foreach (TurnBoard card in EnumHelper.GetValues<TurnBoard>())
				TurnBoardFlags.Add(card, MakeFlagFromModel(model != null && (card & model.TurnBoardMask) != 0, CreateTitle(card)));
			foreach (RiverBoard card in EnumHelper.GetValues<RiverBoard>())
				RiverBoardFlags.Add(card, MakeFlagFromModel(model != null && (card & model.RiverBoardMask) != 0, CreateTitle(card)));
			isLoading = false;
			ShowScopesIfNeeded();
		}

		private string CreateTitle(object e)
		{
			// The title is the resource string keyed by the enum value's name.
			return Properties.HandStrengths.ResourceManager.GetString(e.ToString());
		}

		/// <summary>
		/// Writes into the given model and returns it: each mask is zeroed, then the keys of
		/// selected flags are ORed in, so selected bits 1 and 4 give a mask of 5.
		/// </summary>
		public override HandStrengthCardCell GetModel(HandStrengthCardCell model)
		{
			model.FlopHandValueMask = 0;
			FlopHandValues.Where(x => x.Value.IsSelected).ForEach(x => model.FlopHandValueMask |= x.Key);
			model.TurnHandValueMask = 0;
			TurnHandValues.Where(x => x.Value.IsSelected).ForEach(x => model.TurnHandValueMask |= x.Key);
			model.RiverHandValueMask = 0;
			RiverHandValues.Where(x => x.Value.IsSelected).ForEach(x => model.RiverHandValueMask |= x.Key);
			model.FlopBoardMask = 0;
			FlopBoardFlags.Where(x => x.Value.IsSelected).ForEach(x => model.FlopBoardMask |= x.Key);
			model.TurnBoardMask = 0;
			TurnBoardFlags.Where(x => x.Value.IsSelected).ForEach(x => model.TurnBoardMask |= x.Key);
			model.RiverBoardMask = 0;
			RiverBoardFlags.Where(x => x.Value.IsSelected).ForEach(x => model.RiverBoardMask |= x.Key);
			return model;
		}

		public Paragraph Paragraph
		{
			get { return paragraph; }
			set { paragraph = value; RaisePropertyChanged("Paragraph"); }
		}

		public string FormattedText
		{
			get { return formattedText; }
			set { formattedText = value; RaisePropertyChanged("FormattedText"); }
		}

		public bool IsSelected
		{
			get
			{
				return isSelected;
			}
			set
			{
				// The event is published only on a real change, but PropertyChanged is raised on
				// every assignment.
				if (isSelected != value)
				{
					isSelected = value;
					EventAggregator.GetEvent<HandStrengthCellIsSelectedChanged>().Publish(this);
				}
				RaisePropertyChanged("IsSelected");
			}
		}

		public bool IsEmpty
		{
			get
			{
				return empty;
			}
			set
			{
				if (empty != value)
				{
					empty = value;
					EventAggregator.GetEvent<HandStrengthCellIsEmptyChanged>().Publish(this);
				}
				RaisePropertyChanged("IsEmpty");
			}
		}

		/// <summary>
		/// Every assignment rebuilds the paragraph and notifies, even when the value is unchanged.
		/// </summary>
		public int LeftScopesCount
		{
			get { return leftScopesCount; }
			set
			{
				leftScopesCount = value;
				ShowScopesIfNeeded();
				RaisePropertyChanged("LeftScopesCount");
			}
		}

		public int RightScopesCount
		{
			get { return rightScopesCount; }
			set
			{
				rightScopesCount = value;
				ShowScopesIfNeeded();
				RaisePropertyChanged("RightScopesCount");
			}
		}

		public bool StartsWithNot
		{
			get { return startsWithNot; }
			set
			{
				startsWithNot = value; RaisePropertyChanged("StartsWithNot");
			}
		}

		public Dictionary<HandValues, HandStrengthFlagViewModel> FlopHandValues { get { return flopHandValues; } set { flopHandValues = value; } }
		public Dictionary<HandValues, HandStrengthFlagViewModel> TurnHandValues { get { return turnHandValues; } set { turnHandValues = value; } }
		public Dictionary<HandValues, HandStrengthFlagViewModel> RiverHandValues { get { return riverHandValues; } set { riverHandValues = value; } }
		public Dictionary<FlopBoard, HandStrengthFlagViewModel> FlopBoardFlags { get { return flopBoardFlags; } set { flopBoardFlags = value; } }
		public Dictionary<TurnBoard, HandStrengthFlagViewModel> TurnBoardFlags { get { return turnBoardFlags; } set { turnBoardFlags = value; } }
		public Dictionary<RiverBoard, HandStrengthFlagViewModel> RiverBoardFlags { get { return riverBoardFlags; } set { riverBoardFlags = value; } }

		private void CreateCommands()
		{
			RemoveNotCommand = new RelayCommand(RemoveNotCommand_Executed, RemoveNotCommand_CanExecute);
		}

		private HandStrengthFlagViewModel MakeFlagFromModel(bool IsSelected, string Title)
		{
			HandStrengthFlagViewModel vm = new HandStrengthFlagViewModel(IsSelected, Title, undoRedoManager);
			// Subscribing here makes each later toggle of a flag rebuild the summary text.
			vm.IsSelectedChanged += Flag_IsSelectedChanged;
			return vm;
		}

		private void ShowScopesIfNeeded()
		{
			if (isLoading)
				return;
			// A fresh Paragraph replaces the previous one on each rebuild, and the setter raises
			// PropertyChanged for bindings.
			Paragraph = new Paragraph();
			// first accumulates whether any earlier section wrote text; passing it as
			// NewLineRequired puts a line break before every section except the first one written,
			// e.g. empty flop, then turn written without a break, then river preceded by a break.
			bool first = false;
			first = FormatScopes<HandValues>(FlopHandValues, Properties.HandStrengths.Flop, false);
			first |= FormatScopes<HandValues>(TurnHandValues, Properties.HandStrengths.Turn, first);
			first |= FormatScopes<HandValues>(RiverHandValues, Properties.HandStrengths.River, first);
			first |= FormatScopes<FlopBoard>(FlopBoardFlags, Properties.HandStrengths.FlopBoard, first);
			first |= FormatScopes<TurnBoard>(TurnBoardFlags, Properties.HandStrengths.TurnBoard, first);
			first |= FormatScopes<RiverBoard>(RiverBoardFlags, Properties.HandStrengths.RiverBoard, first);

			// Reset to null, then each inline's XAML is appended; concatenating a string onto null
			// yields that string.
			FormattedText = null;
			foreach (Inline paragraph in Paragraph.Inlines)
				FormattedText += XamlWriter.Save(paragraph);
			IsEmpty = !first;
		}

		/// <summary>
		/// Walks the enum values rather than the dictionary, so titles appear in enum declaration
		/// order. Here first means the bold heading has been written: before the first selected
		/// title it adds an optional line break and the heading, and later titles are joined by the
		/// OR resource, giving e.g. "Flop: A OR B". Returns whether anything was written.
		/// </summary>
		private bool FormatScopes<T>(Dictionary<T, HandStrengthFlagViewModel> flags, string BoardName, bool NewLineRequired = true)
		{
			bool first = false;
			foreach (T flopCard in EnumHelper.GetValues<T>())
			{
				HandStrengthFlagViewModel flop;
				if (flags.TryGetValue(flopCard, out flop))
					if (flop.IsSelected)
					{
						if (first)
							Paragraph.Inlines.Add(" " + Properties.HandStrengths.OrCaps + " ");
						if (!first)
						{
							if (NewLineRequired)
								Paragraph.Inlines.Add(new LineBreak());
							Paragraph.Inlines.Add(new Run(BoardName + ": ") { FontWeight = FontWeights.Bold });
							first = true;
						}
						Paragraph.Inlines.Add(flop.Title);
					}
			}
			return first;
		}

		/// <summary>
		/// Concatenates variable count times, e.g. count 3 with "(" gives "((("; a count of zero or
		/// less returns null.
		/// </summary>
		private string GetVariableCountFromString(int count, string variable)
		{
			string spcString = null;
			for (int i = 0; i < count; i++)
				spcString += variable;
			return spcString;
		}

		public void SetLeftScopesCount(int count)
		{
			// The old value is captured before pushing, so the undo operation restores it through
			// this same method.
			int oldCount = LeftScopesCount;
			undoRedoManager.Push(new UndoRedoOperation<HandStrengthCardCellViewModel>(x => { SetLeftScopesCount(oldCount); }), this, "");
			LeftScopesCount = count;
		}

		public void SetRightScopesCount(int count)
		{
			int oldCount = RightScopesCount;
			undoRedoManager.Push(new UndoRedoOperation<HandStrengthCardCellViewModel>(x => { SetRightScopesCount(oldCount); }), this, "");
			RightScopesCount = count;
		}

		public void SetStartsWithNot(bool value)
		{
			bool oldValue = StartsWithNot;
			// The undo lambda acts on the operation's target x rather than on this instance.
			undoRedoManager.Push(new UndoRedoOperation<HandStrengthCardCellViewModel>(x => { x.SetStartsWithNot(oldValue); }), this, "");
			StartsWithNot = value;
		}

		public ICommand RemoveNotCommand
		{
			get
			{
				return removeNotCommand;
			}
			set
			{
				removeNotCommand = value;
			}
		}

		private void RemoveNotCommand_Executed()
		{
			SetStartsWithNot(false);
		}

		private bool RemoveNotCommand_CanExecute()
		{
			return StartsWithNot;
		}

		/// <summary>
		/// Handler attached to every flag by MakeFlagFromModel; any selection change redraws the
		/// whole summary.
		/// </summary>
		private void Flag_IsSelectedChanged(HandStrengthFlagViewModel sender)
		{
			ShowScopesIfNeeded();
		}
	}
}
