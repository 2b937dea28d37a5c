using System;
using System.Collections.Generic;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
	/// <summary>Builds the editor view model of a cell or page item content model.</summary>
	public static class EditorFactory
	{
		public static ViewModelBase GetViewModel(object model, UndoRedoManager undoRedoManager, object parent)
		{
			switch (model)
			{
				case NicknameCellContent nickname: return new NicknameCellContentViewModel(nickname, undoRedoManager, parent, false);
				case TextCellContent text: return new TextCellContentViewModel(text, undoRedoManager, parent, false);
				case StatCellContent<Filter> filter: return new FilterCellContentViewModel(filter, undoRedoManager, parent);
				case StatCellContent<ExpressionStat> stat: return new ExpressionStatCellContentViewModel(stat, undoRedoManager, parent);
				case BadgeCellContent badge: return new BadgeCellContentViewModel(badge, false, parent);
				case HandsCounterCellContent hands: return new HandsCounterCellContentViewModel(hands, undoRedoManager, parent);
				case PostflopDiagramCellContent diagram: return new PostflopDiagramCellContentViewModel(diagram, parent as StatsTableCellViewModel, undoRedoManager, false);
				case NotesIconCellContent icon: return new NotesIconCellContentViewModel(icon, parent);
				case StatsTable table: return new StatsTableViewModel(table, undoRedoManager, parent);
				case Popup popup: return new PopupViewModel(popup, parent);
				case NotesContainer notes: return new NotesContainerViewModel(notes, parent);
				case HandsContainer hands: return new HandsContainerViewModel(hands, undoRedoManager, parent);
				case PreflopDiagramOptions preflop: return new PreflopDiagramViewModel(preflop, parent, undoRedoManager);
				default: throw new ArgumentException("No editor view model for " + model?.GetType());
			}
		}
	}

	public class FilterCellContentViewModel : StatCellContentViewModel<Filter>
	{
		public FilterCellContentViewModel(StatCellContent<Filter> model, UndoRedoManager undoRedoManager, object parent) : base(model, undoRedoManager, parent)
		{
		}
	}

	public class ExpressionStatCellContentViewModel : StatCellContentViewModel<ExpressionStat>
	{
		public ExpressionStatCellContentViewModel(StatCellContent<ExpressionStat> model, UndoRedoManager undoRedoManager, object parent) : base(model, undoRedoManager, parent)
		{
		}
	}

	public class NicknameCellContentViewModel : TextCellContentViewModel
	{
		public NicknameCellContentViewModel(NicknameCellContent model, UndoRedoManager undoRedoManager, object parent, bool isInEditMode)
			: base(model, undoRedoManager, parent, isInEditMode)
		{
		}

		public override TextCellContent GetModel(TextCellContent model) => base.GetModel(model as NicknameCellContent ?? new NicknameCellContent());
	}

	public class BadgeCellContentViewModel : ViewModelBase<BadgeCellContent>, IMultiEntityCellContent
	{
		public BadgeCellContentViewModel(BadgeCellContent model, bool isNew, object parent) : base(model, true, parent)
		{
			IsNew = isNew;
		}

		public bool IsNew { get; }

		public int BadgeId { get; private set; }

		public string Name => BadgeId.GetEntity<Badge>()?.Name ?? "not found";

		public override void SetModel(BadgeCellContent model)
		{
			base.SetModel(model);
			BadgeId = model.BadgeId;
		}

		public override BadgeCellContent GetModel(BadgeCellContent model)
		{
			model.BadgeId = BadgeId;
			return model;
		}
	}

	public class NotesIconCellContentViewModel : ViewModelBase<NotesIconCellContent>
	{
		public NotesIconCellContentViewModel(NotesIconCellContent model, object parent) : base(model, true, parent)
		{
		}
	}

	public class NotesContainerViewModel : ViewModelBase<NotesContainer>
	{
		private string title;

		public NotesContainerViewModel(NotesContainer model, object parent = null) : base(model, true, parent)
		{
		}

		public string NoteGroupTitle
		{
			get { return title; }
			set
			{
				title = value;
				RaisePropertyChanged("NoteGroupTitle");
			}
		}

		public override void SetModel(NotesContainer model)
		{
			base.SetModel(model);
			title = model.NoteGroupTitle;
		}

		public override NotesContainer GetModel(NotesContainer model)
		{
			model.Id = Model.Id;
			model.NoteGroupTitle = NoteGroupTitle;
			return model;
		}
	}

	public class HandsContainerViewModel : FilterContainerViewModel<HandsContainer>
	{
		public HandsContainerViewModel(HandsContainer model, UndoRedoManager undoRedoManager, object parent = null) : base(model, undoRedoManager, parent)
		{
		}
	}

	/// <summary>Cells put in the clipboard by copy or cut, at positions relative to the block's top-left cell.</summary>
	public class CopyStatsTableCellsData
	{
		public CopyStatsTableCellsData(List<StatsTableCell> cells, bool toCut, StatsTableViewModel parentTable, int initialColumn, int initialRow)
		{
			Cells = cells;
			ToCut = toCut;
			ParentTable = parentTable;
			InitialColumnInParentTable = initialColumn;
			InitialRowInParentTable = initialRow;
		}

		public List<StatsTableCell> Cells { get; }

		public bool ToCut { get; set; }

		public StatsTableViewModel ParentTable { get; }

		public int InitialColumnInParentTable { get; }

		public int InitialRowInParentTable { get; }
	}
}
