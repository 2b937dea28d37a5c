using System;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
	/// <summary>A templatable value: Value is the view model of the template's value, or of the own value when there is no template.</summary>
	public class TemplatableViewModel<T, TViewModel> : ViewModelBase<Templatable<T>> where TViewModel : ViewModelBase<T>
	{
		private readonly Func<T, TViewModel> createViewModel;
		private readonly UndoRedoManager undoRedoManager;
		private TViewModel value;

		public TemplatableViewModel(Templatable<T> model, Func<T, TViewModel> createViewModel, UndoRedoManager undoRedoManager)
		{
			this.createViewModel = createViewModel;
			this.undoRedoManager = undoRedoManager;
			SetModel(model);
		}

		public int TemplateId { get; private set; }

		public TViewModel Value
		{
			get { return value; }
			private set
			{
				this.value = value;
				RaisePropertyChanged("Value");
			}
		}

		public override void SetModel(Templatable<T> model)
		{
			base.SetModel(model);
			TemplateId = model.TemplateId;
			Value = createViewModel(model.Value);
		}

		public override Templatable<T> GetModel(Templatable<T> model)
		{
			model.TemplateId = TemplateId;
			model.CustomValue = TemplateId == 0 ? Value.GetModel() : default(T);
			return model;
		}

		/// <summary>Null while the value is an untemplated default (so the saved file keeps null).</summary>
		public Templatable<T> GetModelOrNull()
		{
			var model = GetModel(new Templatable<T>());
			return model.TemplateId == 0 && model.CustomValue is IHasIsDefault d && d.IsDefault() ? null : model;
		}

		/// <summary>Sets the own value, or the template when one is given; undoable.</summary>
		public void SetValuesUndoable(T customValue, Template<T> template = null)
		{
			var old = GetModel(new Templatable<T>());
			undoRedoManager?.Push(x => x.SetModel(old), this, "SetValuesUndoable");
			SetModel(template != null ? new Templatable<T> { TemplateId = template.Id } : new Templatable<T>(customValue));
		}
	}

	/// <summary>A saved template of T with its value's view model.</summary>
	public class TemplateViewModel<T, TViewModel> : ViewModelBase<Template<T>>
	{
		private bool isInEditMode;

		public TemplateViewModel(Template<T> model, Func<T, TViewModel> createViewModel) : base(model)
		{
			Value = createViewModel(model.Value);
		}

		public TViewModel Value { get; }

		public string Name
		{
			get { return Model.Name; }
			set
			{
				Model.Name = value;
				RaisePropertyChanged("Name");
			}
		}

		public bool IsInEditMode
		{
			get { return isInEditMode; }
			set
			{
				isInEditMode = value;
				RaisePropertyChanged("IsInEditMode");
			}
		}
	}

	public class CellBackgroundViewModel : ViewModelBase<CellBackground>, IHasChangedEvent<CellBackgroundViewModel>
	{
		private string background;

		public CellBackgroundViewModel(CellBackground model) : base(model)
		{
			PropertyChanged += (s, e) => Changed?.Invoke(this);
		}

		public event Action<CellBackgroundViewModel> Changed;

		public string Background
		{
			get { return background; }
			set
			{
				background = value;
				RaisePropertyChanged("Background");
			}
		}

		public override void SetModel(CellBackground model)
		{
			base.SetModel(model);
			background = model.Background;
		}

		public override CellBackground GetModel(CellBackground model)
		{
			model.Background = Background;
			return model;
		}
	}
}
