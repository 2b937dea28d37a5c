/*
 * Holds the editable operator of one hand-strength card operator model for a view, offering four
 * operator choices. SetModel copies the model's operator into SelectedOperator, and GetModel
 * writes the current selection back into a given model, so edits reach the model only when
 * GetModel is called. Every property setter raises a change notification.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor {
public class HandStrengthCardOperatorViewModel : ViewModelBase<HandStrengthCardOperator>, ISelectable {
	readonly UndoRedoManager undoRedoManager;

	HandStrengthOperators mSelectedOperator;
	List<HandStrengthOperators> mAvailableOperators;
	bool mIsSelected;

	/// <summary>
	/// Passing setModel as false leaves SelectedOperator at the enum's default until SetModel is
	/// called.
	/// </summary>
	public HandStrengthCardOperatorViewModel(HandStrengthCardOperator model, UndoRedoManager undoRedoManager, object parent, bool setModel = true) : base(model, false, parent) {
		this.undoRedoManager = undoRedoManager;
		AvailableOperators = new List<HandStrengthOperators> { HandStrengthOperators.And, HandStrengthOperators.Or, HandStrengthOperators.AndNot, HandStrengthOperators.OrNot };
		if (setModel)
			SetModel(model);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void SetModel(HandStrengthCardOperator model) {
		{
			SelectedOperator = model.Operator;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override HandStrengthCardOperator GetModel(HandStrengthCardOperator model) {
		{
			model.Operator = SelectedOperator;
		}
		return model;
	}

	public HandStrengthOperators SelectedOperator {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get => mSelectedOperator;
		[MethodImpl(MethodImplOptions.NoInlining)]
		set {
			mSelectedOperator = value;
			RaisePropertyChanged(nameof(SelectedOperator));
		}
	}

	public List<HandStrengthOperators> AvailableOperators {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get => mAvailableOperators;
		[MethodImpl(MethodImplOptions.NoInlining)]
		set {
			mAvailableOperators = value;
			RaisePropertyChanged(nameof(AvailableOperators));
		}
	}

	public bool IsSelected {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get => mIsSelected;
		[MethodImpl(MethodImplOptions.NoInlining)]
		set {
			mIsSelected = value;
			RaisePropertyChanged(nameof(IsSelected));
		}
	}
}
}
