using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.DataView;
using ZenreVex.Poker;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using ZenreVex.Model;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common;
using Common.CompositeEvents;

namespace ZenreVex.Config
{
    /// <summary>
    /// The protobuf member numbers identify fields in saved files, so they must stay stable when
    /// members are renamed or reordered.
    /// </summary>
    [ProtoContract]
    public class ConfigCurrencies : SingleFileObject<ConfigCurrencies>
    {
        [ProtoMember(1)]
        public double EuroToUsdRatio { get; set; }

        [ProtoMember(2)]
        public double PountToUsdRatio { get; set; }

        /// <summary>
        /// The initializer gives a newly constructed instance Dollar as its main currency.
        /// </summary>
        [ProtoMember(3)]
        public Currencies MainCurrency { get; set; } = Currencies.Dollar;

        /// <summary>
        /// This is a cached copy derived from I.MainCurrency, so it can go stale if MainCurrency
        /// changes without a SingletonChanged event.
        /// </summary>
        public static AmountUnits MainUnits;

        static ConfigCurrencies()
        {
            MainUnits = I.MainCurrency.ToAmountUnits();
            Workflow.EventAggregator.GetEvent<SingletonChanged<ConfigCurrencies>>().Subscribe(
                x => { MainUnits = I.MainCurrency.ToAmountUnits(); });
        }

        /// <summary>
        /// The instance is loaded lazily on first access and then cached.
        /// </summary>
        public static ConfigCurrencies I => _i ?? (_i = new ConfigCurrencies().Load());
        private static ConfigCurrencies _i;
    }

    [Serializable]
    [ProtoContract]
    public class ConfigBetaSerial : SingleFileObject<ConfigBetaSerial>
    {
        [ProtoMember(1)]
        public string BetaSerial;

        public static ConfigBetaSerial I => _i ?? (_i = new ConfigBetaSerial().Load());
        private static ConfigBetaSerial _i;
    }
}

namespace ZenreVex.Config
{
    /// <summary>
    /// Changes are held in this view model's own properties and reach the Badge only when GetModel
    /// is called.
    /// </summary>
    public class BadgeViewModel : MultiEntityViewModel<Badge>
    {
        public BadgeViewModel(Badge model) : base(model)
        {
        }

        public override void SetModel(Badge model)
        {
            base.SetModel(model);
            // If the working directory is C:\App and the file is a.png, this gives
            // C:\App\Config\Images\a.png.
            ImagePath = Directories.Images + "\\" + model.ImageFileName;
            ImageFileName = model.ImageFileName;
            // ShouldBeBoolean marks the badge's expression as one that must produce a true/false
            // result.
            Expression = new StatisticalExpressionViewModel(model.StatisticalExpression, true) { ShouldBeBoolean = true };
            Text = model.Text;
            Border = new BorderOptionsViewModel(model.Border);
            FontOptions = new FontOptionsViewModel(model.FontOptions);
            BackgroundPicker = new ColorPickerViewModel(model.Background);
            // GetModel writes back this Background string, not the picker, so only changes to
            // Background reach the model.
            Background = model.Background;
        }

        public override Badge GetModel(Badge model)
        {
            // Base fields are written first, and the same instance that was passed in is then
            // filled and returned.
            base.GetModel(model);
            model.ImageFileName = ImageFileName;
            model.StatisticalExpression = Expression.GetModel();
            model.Text = Text;
            model.Border = Border.GetModel();
            model.Background = Background;
            model.FontOptions = FontOptions.GetModel();
            // A badge counts as text only when Text has visible characters, so null, "" or "  "
            // all give false.
            model.IsText = !string.IsNullOrWhiteSpace(Text);
            return model;
        }

        private string _imagePath;
        public string ImagePath
        {
            get { return _imagePath; }
            set
            {
                _imagePath = value;
                RaisePropertyChanged("ImagePath");
            }
        }

        private string _imageFileName;
        public string ImageFileName
        {
            get { return _imageFileName; }
            set
            {
                _imageFileName = value;
                RaisePropertyChanged("ImageFileName");
            }
        }

        private StatisticalExpressionViewModel _expression;
        public StatisticalExpressionViewModel Expression
        {
            get { return _expression; }
            set
            {
                _expression = value;
                RaisePropertyChanged("Expression");
            }
        }

        private string _text;
        public string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                RaisePropertyChanged("Text");
            }
        }

        private ColorPickerViewModel _borderBrushPicker;
        public ColorPickerViewModel BorderBrushPicker
        {
            get { return _borderBrushPicker; }
            set
            {
                _borderBrushPicker = value;
                RaisePropertyChanged("BorderBrushPicker");
            }
        }

        private string _background;
        public string Background
        {
            get { return _background; }
            set
            {
                _background = value;
                RaisePropertyChanged("Background");
            }
        }

        private ColorPickerViewModel _backgroundPicker;
        public ColorPickerViewModel BackgroundPicker
        {
            get { return _backgroundPicker; }
            set
            {
                _backgroundPicker = value;
                RaisePropertyChanged("BackgroundPicker");
            }
        }

        private FontOptionsViewModel _fontOptions;
        public FontOptionsViewModel FontOptions
        {
            get { return _fontOptions; }
            set
            {
                _fontOptions = value;
                RaisePropertyChanged("FontOptions");
            }
        }

        private BorderOptionsViewModel _border;
        public BorderOptionsViewModel Border
        {
            get { return _border; }
            set
            {
                _border = value;
                RaisePropertyChanged("Border");
            }
        }

        /// <summary>
        /// Each read of this property builds a new RelayCommand.
        /// </summary>
        public ICommand ChangeImageCommand => new RelayCommand(ChangeImage);

        /// <summary>
        /// Copies a user-chosen image into the Images folder and then points both image properties
        /// at the copy. If the dialog is cancelled or the copy throws, the properties are left
        /// unchanged.
        /// </summary>
        private void ChangeImage()
        {
            // The ?. operator handles a null result from the dialog, and FirstOrDefault takes the
            // first file when several are chosen or null when none are.
            var imageFileName = Workflow.Get<IFileDialogs>().ChooseFiles(filter: FileDialogHelper.ImageFilter)?.FirstOrDefault();

            if (imageFileName == null)
                return;
            var filaFileName = FileHelper.GetFilePathInAnotherDir(imageFileName, Directories.Images);

            // The target folder is created first because File.Copy throws if the destination
            // directory does not exist.
            DirectoryHelper.CreateIfNotExists(FileHelper.GetDirFromPath(filaFileName));

            try
            {
                // Passing true overwrites an existing image with the same name in the Images
                // folder.
                File.Copy(imageFileName, filaFileName, true);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return;
            }

            ImagePath = filaFileName;
            ImageFileName = FileHelper.GetJustFileName(filaFileName);
        }

        private void SetBackground(string colorHex)
        {
            Background = colorHex;
        }

        public ICommand OpenExpressionHelperCommand => new RelayCommand(() => Process.Start("explorer.exe", "http://google.com"));
    }

    /// <summary>
    /// Root is read from the working directory when the type is initialized. Config and Images are
    /// rebuilt on every access, so assigning Root moves both.
    /// </summary>
    public class Directories
    {
        public static string Root = Environment.CurrentDirectory;
        public static string Config => Root + @"\Config";
        public static string Images => Config + @"\Images";
    }

    public class GameTypesListViewModel : ListViewModel<GameTypeOption, GameTypeOptionViewModel>
    {
        public GameTypesListViewModel(List<GameTypeOption> model, UndoRedoManager undoRedoManager = null) : base(model, undoRedoManager)
        {
            
        }

        public override GameTypeOptionViewModel CreateViewModelInstance(GameTypeOption model)
        {
            // Passing this lets each item view model reach its owning list.
            return new GameTypeOptionViewModel(model, true, this);
        }

        /// <summary>A new entry gets the next free id, any game type and the first profiles.</summary>
        public override GameTypeOption CreateNewTemModel()
        {
            // The new id is one more than the largest existing id. With ids 3 and 7 it is 8, and
            // with an empty list DefaultIfEmpty yields 0, so the id is 1.
            return new GameTypeOption(Items.Select(x => x.Model.Id).DefaultIfEmpty().Max() + 1, null, new GameType(), null, null, null);
        }
    }

    [ViewModel(typeof (PreferedSeatOptionViewModel))]
    [ProtoContract]
    public class PreferedSeatOption
    {
        [ProtoMember(1)]
        public int TableSize;

        [ProtoMember(2)]
        public int PreferedSeat;

        /// <summary>
        /// protobuf-net uses this parameterless constructor when it deserializes.
        /// </summary>
        public PreferedSeatOption()
        {
        }

        public PreferedSeatOption(int tableSize, int preferedSeat)
        {
            TableSize = tableSize;
            PreferedSeat = preferedSeat;
        }
    }

    [ProtoContract]
    public class RoomOptions
    {
        [ProtoMember(1)]
        public Rooms Room;

        [ProtoMember(2)]
        public string HeroName;

        [ProtoMember(3)]
        public List<PreferedSeatOption> SeatOptions;

        /// <summary>
        /// The nullable type lets an unset value be told apart from a shift of zero.
        /// </summary>
        [ProtoMember(4)]
        public int? CustomTimeZoneShiftHrs;

        /// <summary>
        /// Returns 0 when there are no options. Otherwise it takes the option with exactly this
        /// table size, or failing that the one whose size is nearest. With options for 6 and 9 and
        /// a table of 8, the differences are 2 and 1, so the seat for 9 is used.
        /// </summary>
        public int GetPreferedSeat(int tableSize)
        {
            if (SeatOptions == null || SeatOptions.Count == 0)
                return 0;
            var option = SeatOptions.FirstOrDefault(x => x.TableSize == tableSize);
            if (option == null)
                option = SeatOptions.WithMinValue(x => Math.Abs(x.TableSize - tableSize));
            return option.PreferedSeat;
        }
    }

    public class ConfigContainer : ContentControl
    {
        /// <summary>
        /// Registering this as a dependency property lets XAML bind a reset command to the
        /// container. Bindings call GetValue and SetValue directly, so the wrapper below must do
        /// nothing else.
        /// </summary>
        public static readonly DependencyProperty ResetToDefaultCommandProperty =
            DependencyProperty.Register("ResetToDefaultCommand", typeof (ICommand), typeof (ConfigContainer));

        public ICommand ResetToDefaultCommand
        {
            get { return (ICommand) GetValue(ResetToDefaultCommandProperty); }
            set { SetValue(ResetToDefaultCommandProperty, value); }
        }
    }

    [Serializable]
    [global::Common.ViewModel(typeof(ConfigStatsBuildingViewModel))]
    [global::Common.AutoView]
    [ProtoContract]
    [global::Common.Config]
    public class ConfigStatsBuilding : SingleFileObject<ConfigStatsBuilding>
    {
        /// <summary>
        /// IsRequired makes protobuf-net write this field even when it holds its default value of
        /// false.
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public bool AutoHeroIsFishOr1RegLeft = false;

        public static ConfigStatsBuilding I => _i ?? (_i = new ConfigStatsBuilding().Load());
        private static ConfigStatsBuilding _i;
    }
}
