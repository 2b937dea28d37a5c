/*
 * Wraps a TemplatedFont for editing and saves it again after each property change. A change on the
 * view model itself or on its nested font options view model triggers the save. SetModel fills the
 * name and options, and GetModel writes them back. The two commands switch IsInEditMode on and
 * off.
 */
namespace ZenreVex.Model
{
	using ZenreVex.Common;
	using System.ComponentModel;
	using global::Common;
	using System.Runtime.CompilerServices;
	using System.Windows.Input;

	public class TemplatedFontViewModel : ViewModelBase<TemplatedFont>, IHasEditableMode
	{
		public TemplatedFontViewModel()
		{
			// Any raised property change, including IsInEditMode, triggers a save.
			PropertyChanged += _saveEntity;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetModel(TemplatedFont model)
		{
			// The model and name are stored before the options, whose change is the first to save,
			// so that save writes the model back as it came.
			base.SetModel(model);
			// The field is written directly, so no PropertyChanged fires, and no save, before the
			// options exist.
			_name = model.Name;
			FontOptions = new FontOptionsViewModel(model.FontOptions);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override TemplatedFont GetModel(TemplatedFont model)
		{
			// Copies the view model's current values onto the given instance and returns that same
			// instance.
			model.Name = Name;
			model.FontOptions = FontOptions.GetModel();

			return model;
		}

		private string _name;
		public string Name
		{
			get { return _name; }
			set
			{
				_name = value;
				RaisePropertyChanged(nameof(Name));
			}
		}

		private FontOptionsViewModel _fontOptions;
		public FontOptionsViewModel FontOptions
		{
			get { return _fontOptions; }
			set
			{
				_fontOptions = value;
				// Changes of the new options object trigger saves.
				value.PropertyChanged += _fontOptions_PropertyChanged;
				RaisePropertyChanged(nameof(FontOptions));
			}
		}

		private bool _isInEditMode;
		public bool IsInEditMode
		{
			get { return _isInEditMode; }
			set
			{
				_isInEditMode = value;
				RaisePropertyChanged(nameof(IsInEditMode));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void _initCommands()
		{
			// Both commands are created only here.
			EnableEditModeCommand = new RelayCommand(_enableEditMode);
			// _enableEditModee sets IsInEditMode to false, so this command leaves edit mode.
			DisableEditModeCommand = new RelayCommand(_enableEditModee);
		}

		public ICommand EnableEditModeCommand
		{
			get { return _enableEditModeCommand; }
			set { _enableEditModeCommand = value; }
		}

		public ICommand DisableEditModeCommand
		{
			get { return _disableEditModeCommand; }
			set { _disableEditModeCommand = value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void _saveEntity(object sender, PropertyChangedEventArgs e)
		{
			// Builds the model from the current values through GetModel and writes it back as a
			// TemplatedFont entity.
			GetModel().SaveEntity<TemplatedFont>();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void _fontOptions_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// A change inside the font options does not raise PropertyChanged here, so it needs
			// this separate save.
			GetModel().SaveEntity<TemplatedFont>();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void _enableEditMode()
		{
			IsInEditMode = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void _enableEditModee()
		{
			IsInEditMode = false;
		}

		private ICommand _enableEditModeCommand;
		private ICommand _disableEditModeCommand;
	}
}
