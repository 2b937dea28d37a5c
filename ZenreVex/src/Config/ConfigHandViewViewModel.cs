/*
 * Binds the hand-view display settings to an editable view model and keeps a rendered sample hand
 * in step with them. SetModel copies a ConfigHandView into properties that raise PropertyChanged,
 * and wraps each colour string in a ColorPickerViewModel whose SelectedColorChanged event calls
 * UpdatePreviewHand. GetModel writes the same values back into a given ConfigHandView.
 * UpdatePreviewHand parses a fixed sample hand history on a task, builds a HandView from it and
 * the current settings, and stores it in Hand. The colour pickers and PositionsColors stay null
 * until SetModel or their setters fill them, and GetModel reads them, so SetModel has to run
 * before GetModel.
 */
namespace ZenreVex.Config
{
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Linq;
  using System.Runtime.CompilerServices;
  using System.Windows.Threading;

  using ZenreVex.Common;
  using ZenreVex.DataView;
  using ZenreVex.Model;
  using ZenreVex.ParseAndProcess;
  using ZenreVex.Poker;

  /// <summary>
  /// The generic argument ties the base class to ConfigHandView, the type that SetModel reads from
  /// and GetModel writes into.
  /// </summary>
  public class ConfigHandViewViewModel : ConfigViewModelBase<ConfigHandView>
  {
    /// <summary>
    /// Forwards model, setModel and parent unchanged to ConfigViewModelBase and does no setup of
    /// its own.
    /// </summary>
    public ConfigHandViewViewModel(ConfigHandView model, bool setModel = true, object parent = null) : base(model, setModel, parent)
    {
    }

    /// <summary>
    /// Reads every display setting from model into the properties below, except the two size lists
    /// and ActionSeprator. Every colour goes through the ColorPickerViewModel factory method, so
    /// each picker made here is already wired to rebuild the preview when its colour changes. Each
    /// call makes fresh picker objects that replace the previous ones, and each replaced property
    /// raises PropertyChanged. A null model throws on the first read.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void SetModel(ConfigHandView model)
    {
      // The four area colours: background, pot, info and group.
      this.BackgroundColor = this.ColorPickerViewModel(model.BackgroundColor);
      this.PotColor = this.ColorPickerViewModel(model.PotColor);
      this.InfoColor = this.ColorPickerViewModel(model.InfoColor);
      this.GroupColor = this.ColorPickerViewModel(model.GroupColor);

      // The suit colours get wired pickers in the same way, one for each suit.
      this.HeartsColor = this.ColorPickerViewModel(model.HeartsColor);
      this.SpadesColor = this.ColorPickerViewModel(model.SpadesColor);
      this.DiamondsColor = this.ColorPickerViewModel(model.DiamondsColor);
      this.ClubsColor = this.ColorPickerViewModel(model.ClubsColor);

      // Ten position keys with one picker each. GetModel looks up exactly these ten keys, so any
      // dictionary stored in PositionsColors needs all of them.
      this.PositionsColors = new Dictionary<Positions, ColorPickerViewModel>
                               {
                                 {
                                   Positions.UTG,
                                   this.ColorPickerViewModel(model.UtgColor)
                                 },
                                 {
                                   Positions.UTG1,
                                   this.ColorPickerViewModel(model.Utg1Color)
                                 },
                                                 {
                                                   Positions.UTG2,
                                                   this.ColorPickerViewModel(model.Utg2Color)
                                                 },
                                 {
                                   Positions.MP,
                                   this.ColorPickerViewModel(model.MpColor)
                                 },
                                 {
                                   Positions.MP1,
                                   this.ColorPickerViewModel(model.Mp1Color)
                                 },
                                                 {
                                                   Positions.MP2,
                                                   this.ColorPickerViewModel(model.Mp2Color)
                                                 },
                                                 {
                                                   Positions.CO,
                                                   this.ColorPickerViewModel(model.COColor)
                                                 },
                                                 {
                                                   Positions.BTN,
                                                   this.ColorPickerViewModel(model.BtnColor)
                                                 },
                                                 {
                                                   Positions.SB,
                                                   this.ColorPickerViewModel(model.SBColor)
                                                 },
                                                 {
                                                   Positions.BB,
                                                   this.ColorPickerViewModel(model.BBColor)
                                                 },
                               };

      // Font and card sizes are copied as plain doubles, with no range check.
      this.ActionFontSize = model.ActionFontSize;
      this.HerosActionFontSize = model.HerosActionFontSize;
      this.PotFontSize = model.PotFontSize;
      this.GroupFontSize = model.GroupFontSize;
      this.InfoFontSize = model.InfoFontSize;
      // CardsSize holds the model's CardsWidth, and GetModel writes it back to that same field.
      this.CardsSize = model.CardsWidth;

      // The three row-layout flags are copied one by one, each from its own model field.
      this.IsAllActionsInARow = model.IsAllActionInOneRow;
      this.IsActionsInRoundPerRow = model.IsOneActionRoundInOneRow;
      this.IsEveryActionInANewRow = model.IsEveryActionInOneRow;

      // IsAmountInChips mirrors the model's AmountInDollars flag.
      this.IsAmountInBB = model.AmountInBB;
      this.IsAmountInChips = model.AmountInDollars;
      this.DoNotShowAmount = model.ToNotShowAmount;

      this.IsPotAboveBoardCards = model.IsPotAboveBoardCards;
      this.IsPotInScopes = model.IsPotInScopes;
      this.IsPotUnderBoardCards = model.IsPotUnderBoardCards;
      // The right-hand pot position has no model field of its own and is true only when the pot is
      // neither under nor above the board. For example, above false and under false gives true,
      // while above true gives false whatever under holds. IsPotInScopes plays no part in this.
      this.IsPotToTheRightOfBoardCards = !model.IsPotUnderBoardCards && !model.IsPotAboveBoardCards;

      this.IsGroupAboveCards = model.IsGroupAboveBoardCards;
      this.IsGroupBelowCards = model.IsGroupUnderBoardCards;
      // The same rule applies to the group, which is on the left of the cards when it is neither
      // above nor under them. GetModel writes back neither derived flag, so each is recomputed on
      // the next SetModel.
      this.IsGroupdOnTheLeftOfCards = !model.IsGroupAboveBoardCards && !model.IsGroupUnderBoardCards;

      this.ShowAnte = model.ShowAnte;

      this.ShowBlindsLevelBeforeCards = model.ShowBlindsLevelBeforeCards;

      this.IsHerosActionBold = model.IsHerosActionBold;
      // The cards abbreviation foreground also gets a wired picker, so a change to it rebuilds the
      // preview like the other colours.
      this.CardsAbbreviationColor = this.ColorPickerViewModel(model.CardsAbbreviationForeground);

      // AutoReplay is copied last, and like every flag here it raises its own PropertyChanged.
      this.AutoReplay = model.AutoReplay;
    }

    /// <summary>
    /// This copies every editable setting back into the given model and returns that same instance.
    /// The colours are read from the pickers and PositionsColors that SetModel made.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override ConfigHandView GetModel(ConfigHandView model)
    {
      model.ActionFontSize = this.ActionFontSize;
      model.HerosActionFontSize = this.HerosActionFontSize;
      model.PotFontSize = this.PotFontSize;
      model.GroupFontSize = this.GroupFontSize;
      model.InfoFontSize = this.InfoFontSize;
      // CardsSize goes back to CardsWidth, the field that SetModel read it from.
      model.CardsWidth = this.CardsSize;

      model.AmountInBB = this.IsAmountInBB;
      // IsAmountInChips is stored under AmountInDollars, which keeps the pairing used in SetModel.
      model.AmountInDollars = this.IsAmountInChips;
      model.ToNotShowAmount = this.DoNotShowAmount;

      // Each colour is read from its picker's SelectedColor, so these lines throw if the pickers
      // have not been built yet.
      model.BackgroundColor = this.BackgroundColor.SelectedColor;
      model.PotColor = this.PotColor.SelectedColor;
      model.InfoColor = this.InfoColor.SelectedColor;
      model.GroupColor = this.GroupColor.SelectedColor;

      model.HeartsColor = this.HeartsColor.SelectedColor;
      model.SpadesColor = this.SpadesColor.SelectedColor;
      model.DiamondsColor = this.DiamondsColor.SelectedColor;
      model.ClubsColor = this.ClubsColor.SelectedColor;

      // IsEveryActionInANewRow goes to IsEveryActionInOneRow, and IsActionsInRoundPerRow goes to
      // IsOneActionRoundInOneRow. These are the same pairs that SetModel reads from.
      model.IsAllActionInOneRow = this.IsAllActionsInARow;
      model.IsEveryActionInOneRow = this.IsEveryActionInANewRow;
      model.IsOneActionRoundInOneRow = this.IsActionsInRoundPerRow;

      // These are indexer lookups, so a PositionsColors without one of the ten keys throws
      // KeyNotFoundException here. The fields assigned above are already written by then, and
      // those below are not.
      model.UtgColor = this.PositionsColors[Positions.UTG].SelectedColor;
      model.Utg1Color = this.PositionsColors[Positions.UTG1].SelectedColor;
      model.Utg2Color = this.PositionsColors[Positions.UTG2].SelectedColor;
      model.MpColor = this.PositionsColors[Positions.MP].SelectedColor;
      model.Mp1Color = this.PositionsColors[Positions.MP1].SelectedColor;
      model.Mp2Color = this.PositionsColors[Positions.MP2].SelectedColor;
      model.COColor = this.PositionsColors[Positions.CO].SelectedColor;
      model.BtnColor = this.PositionsColors[Positions.BTN].SelectedColor;
      model.SBColor = this.PositionsColors[Positions.SB].SelectedColor;
      model.BBColor = this.PositionsColors[Positions.BB].SelectedColor;

      // Only the above and under flags are saved. IsPotToTheRightOfBoardCards is implied when both
      // are false.
      model.IsPotAboveBoardCards = this.IsPotAboveBoardCards;
      model.IsPotInScopes = this.IsPotInScopes;
      model.IsPotUnderBoardCards = this.IsPotUnderBoardCards;

      // IsGroupdOnTheLeftOfCards is likewise implied when both group flags are false.
      model.IsGroupAboveBoardCards = this.IsGroupAboveCards;
      model.IsGroupUnderBoardCards = this.IsGroupBelowCards;
      model.ShowAnte = this.ShowAnte;

      model.ShowBlindsLevelBeforeCards = this.ShowBlindsLevelBeforeCards;

      model.IsHerosActionBold = this.IsHerosActionBold;
      model.CardsAbbreviationForeground = this.CardsAbbreviationColor.SelectedColor;
      model.AutoReplay = this.AutoReplay;

      // Returns the same object it was given.
      return model;
    }

    /// <summary>
    /// Wraps one colour string in a picker and subscribes this view model to its
    /// SelectedColorChanged, so picking any colour triggers UpdatePreviewHand. The method shares
    /// its name with the ColorPickerViewModel type. The type name is used in the return type and
    /// the new expression, and calls through this reach the method.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private ColorPickerViewModel ColorPickerViewModel(string color)
    {
      var colorPickerViewModel = new ColorPickerViewModel(color);
      // The subscription lets the picker hold a reference to this view model for as long as the
      // picker lives.
      colorPickerViewModel.SelectedColorChanged +=
        this.ColorPickerViewModel_OnSelectedColorChanged;
      return colorPickerViewModel;
    }

    #region Properties

    /// <summary>
    /// The two size lists are the only properties here whose setters raise no PropertyChanged, and
    /// neither SetModel nor GetModel touches them. A bound view therefore is not told when a new
    /// list is assigned.
    /// </summary>
    private List<double> availableFontSizes;

    public List<double> AvailableFontSizes
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return this.availableFontSizes;
      }

      [MethodImpl(MethodImplOptions.NoInlining)] set
      {
        this.availableFontSizes = value;
      }
    }

    private List<double> availableCardSizes;

    public List<double> AvailableCardSizes
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return this.availableCardSizes;
      }

      [MethodImpl(MethodImplOptions.NoInlining)] set
      {
        this.availableCardSizes = value;
      }
    }

    /// <summary>
    /// Each colour property holds a picker view model rather than the colour string. The string
    /// itself is in the picker's SelectedColor.
    /// </summary>
    private ColorPickerViewModel backgroundColor;

    public ColorPickerViewModel BackgroundColor
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return this.backgroundColor;
      }

      [MethodImpl(MethodImplOptions.NoInlining)] set
      {
        this.backgroundColor = value;
        // Notification uses the literal property name, so renaming the property also means
        // changing this string, and the same goes for every setter below.
        this.RaisePropertyChanged("BackgroundColor");
      }
    }

    private ColorPickerViewModel potColor;

    public ColorPickerViewModel PotColor
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return this.potColor;
      }

      [MethodImpl(MethodImplOptions.NoInlining)] set
      {
        this.potColor = value;
        this.RaisePropertyChanged("PotColor");
      }
    }

    private ColorPickerViewModel infoColor;

    public ColorPickerViewModel InfoColor
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return this.infoColor;
      }

      [MethodImpl(MethodImplOptions.NoInlining)] set
      {
        this.infoColor = value;
        this.RaisePropertyChanged("InfoColor");
      }
    }

    private ColorPickerViewModel groupColor;

    public ColorPickerViewModel GroupColor
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return this.groupColor;
      }

      [MethodImpl(MethodImplOptions.NoInlining)] set
      {
        this.groupColor = value;
        this.RaisePropertyChanged("GroupColor");
      }
    }

    private ColorPickerViewModel heartsColor;

    public ColorPickerViewModel HeartsColor
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return this.heartsColor;
      }

      [MethodImpl(MethodImplOptions.NoInlining)] set
      {
        this.heartsColor = value;
        this.RaisePropertyChanged("HeartsColor");
      }
    }

    private ColorPickerViewModel spadesColor;

    public ColorPickerViewModel SpadesColor
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return this.spadesColor;
      }

      [MethodImpl(MethodImplOptions.NoInlining)] set
      {
        this.spadesColor = value;
        this.RaisePropertyChanged("SpadesColor");
      }
    }

    private ColorPickerViewModel diamondsColor;

    public ColorPickerViewModel DiamondsColor
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return this.diamondsColor;
      }

      [MethodImpl(MethodImplOptions.NoInlining)] set
      {
        this.diamondsColor = value;
        this.RaisePropertyChanged("DiamondsColor");
      }
    }

    private ColorPickerViewModel clubsColor;

    public ColorPickerViewModel ClubsColor
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return this.clubsColor;
      }

      [MethodImpl(MethodImplOptions.NoInlining)] set
      {
        this.clubsColor = value;
        this.RaisePropertyChanged("ClubsColor");
      }
    }

    /// <summary>
    /// Keyed by seat position. SetModel replaces the whole dictionary with a single notification,
    /// while a colour change inside one picker reaches the preview through that picker's own event
    /// rather than through this property.
    /// </summary>
    private Dictionary<Positions, ColorPickerViewModel> positionsColors;

    public Dictionary<Positions, ColorPickerViewModel> PositionsColors
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return this.positionsColors;
      }

      [MethodImpl(MethodImplOptions.NoInlining)] set
      {
        this.positionsColors = value;
        this.RaisePropertyChanged("PositionsColors");
      }
    }

    private double actionFontSize;

    public double ActionFontSize
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return this.actionFontSize;
      }

      [MethodImpl(MethodImplOptions.NoInlining)] set
      {
        this.actionFontSize = value;
        this.RaisePropertyChanged("ActionFontSize");
      }
    }

    private double herosActionFontSize;

    public double HerosActionFontSize
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return this.herosActionFontSize;
      }

      [MethodImpl(MethodImplOptions.NoInlining)] set
      {
        this.herosActionFontSize = value;
        this.RaisePropertyChanged("HerosActionFontSize");
      }
    }

    private double potFontSize;

    public double PotFontSize
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return this.potFontSize;
      }

      [MethodImpl(MethodImplOptions.NoInlining)] set
      {
        this.potFontSize = value;
        this.RaisePropertyChanged("PotFontSize");
      }
    }

    private double groupFontSize;

    public double GroupFontSize
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return this.groupFontSize;
      }

      [MethodImpl(MethodImplOptions.NoInlining)] set
      {
        this.groupFontSize = value;
        this.RaisePropertyChanged("GroupFontSize");
      }
    }

    private double infoFontSize;

    public double InfoFontSize
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return this.infoFontSize;
      }

      [MethodImpl(MethodImplOptions.NoInlining)] set
      {
        this.infoFontSize = value;
        this.RaisePropertyChanged("InfoFontSize");
      }
    }

    private double cardsSize;

    public double CardsSize
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return this.cardsSize;
      }

      [MethodImpl(MethodImplOptions.NoInlining)] set
      {
        this.cardsSize = value;
        this.RaisePropertyChanged("CardsSize");
      }
    }

    private bool isAmountInBB;

    public bool IsAmountInBB
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return this.isAmountInBB;
      }

      [MethodImpl(MethodImplOptions.NoInlining)] set
      {
        this.isAmountInBB = value;
        this.RaisePropertyChanged("IsAmountInBB");
      }
    }

    private bool isAmountInChips;

    public bool IsAmountInChips
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return this.isAmountInChips;
      }

      [MethodImpl(MethodImplOptions.NoInlining)] set
      {
        this.isAmountInChips = value;
        this.RaisePropertyChanged("IsAmountInChips");
      }
    }

    private bool doNotShowAmount;

    public bool DoNotShowAmount
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return this.doNotShowAmount;
      }

      [MethodImpl(MethodImplOptions.NoInlining)] set
      {
        this.doNotShowAmount = value;
        this.RaisePropertyChanged("DoNotShowAmount");
      }
    }

    private bool isAllActionsInARow;

    public bool IsAllActionsInARow
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return this.isAllActionsInARow;
      }

      [MethodImpl(MethodImplOptions.NoInlining)] set
      {
        this.isAllActionsInARow = value;
        this.RaisePropertyChanged("IsAllActionsInARow");
      }
    }

    private bool isActionsInRoundPerRow;

    public bool IsActionsInRoundPerRow
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return this.isActionsInRoundPerRow;
      }

      [MethodImpl(MethodImplOptions.NoInlining)] set
      {
        this.isActionsInRoundPerRow = value;
        this.RaisePropertyChanged("IsActionsInRoundPerRow");
      }
    }

    private bool isEveryActionInANewRow;

    public bool IsEveryActionInANewRow
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return this.isEveryActionInANewRow;
      }

      [MethodImpl(MethodImplOptions.NoInlining)] set
      {
        this.isEveryActionInANewRow = value;
        this.RaisePropertyChanged("IsEveryActionInANewRow");
      }
    }

    private bool isHerosActionBold;

    public bool IsHerosActionBold
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return this.isHerosActionBold;
      }

      [MethodImpl(MethodImplOptions.NoInlining)] set
      {
        this.isHerosActionBold = value;
        this.RaisePropertyChanged("IsHerosActionBold");
      }
    }

    private bool isPotAboveBoardCards;

    public bool IsPotAboveBoardCards
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return this.isPotAboveBoardCards;
      }

      [MethodImpl(MethodImplOptions.NoInlining)] set
      {
        this.isPotAboveBoardCards = value;
        this.RaisePropertyChanged("IsPotAboveBoardCards");
      }
    }

    private bool isPotUnderBoardCards;

    public bool IsPotUnderBoardCards
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return this.isPotUnderBoardCards;
      }

      [MethodImpl(MethodImplOptions.NoInlining)] set
      {
        this.isPotUnderBoardCards = value;
        this.RaisePropertyChanged("IsPotUnderBoardCards");
      }
    }

    /// <summary>
    /// SetModel sets this through the neither-above-nor-under rule, but any caller can also set it.
    /// GetModel never saves it.
    /// </summary>
    private bool isPotToTheRightOfBoardCards;

    public bool IsPotToTheRightOfBoardCards
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return this.isPotToTheRightOfBoardCards;
      }

      [MethodImpl(MethodImplOptions.NoInlining)] set
      {
        this.isPotToTheRightOfBoardCards = value;
        this.RaisePropertyChanged("IsPotToTheRightOfBoardCards");
      }
    }

    private bool isPotInScopes;

    public bool IsPotInScopes
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return this.isPotInScopes;
      }

      [MethodImpl(MethodImplOptions.NoInlining)] set
      {
        this.isPotInScopes = value;
        this.RaisePropertyChanged("IsPotInScopes");
      }
    }

    /// <summary>
    /// Derived the same way as the pot's right-hand flag, from the two group flags, and never
    /// saved.
    /// </summary>
    private bool isGroupdOnTheLeftOfCards;

    public bool IsGroupdOnTheLeftOfCards
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return this.isGroupdOnTheLeftOfCards;
      }

      [MethodImpl(MethodImplOptions.NoInlining)] set
      {
        this.isGroupdOnTheLeftOfCards = value;
        this.RaisePropertyChanged("IsGroupdOnTheLeftOfCards");
      }
    }

    private bool isGroupAboveCards;

    public bool IsGroupAboveCards
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return this.isGroupAboveCards;
      }

      [MethodImpl(MethodImplOptions.NoInlining)] set
      {
        this.isGroupAboveCards = value;
        this.RaisePropertyChanged("IsGroupAboveCards");
      }
    }

    private bool isGroupBelowCards;

    public bool IsGroupBelowCards
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return this.isGroupBelowCards;
      }

      [MethodImpl(MethodImplOptions.NoInlining)] set
      {
        this.isGroupBelowCards = value;
        this.RaisePropertyChanged("IsGroupBelowCards");
      }
    }

    private string actionSeprator;

    public string ActionSeprator
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return this.actionSeprator;
      }

      [MethodImpl(MethodImplOptions.NoInlining)] set
      {
        this.actionSeprator = value;
        this.RaisePropertyChanged("ActionSeprator");
      }
    }

    private ColorPickerViewModel cardsAbbreviationColor;

    public ColorPickerViewModel CardsAbbreviationColor
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return this.cardsAbbreviationColor;
      }

      [MethodImpl(MethodImplOptions.NoInlining)] set
      {
        this.cardsAbbreviationColor = value;
        this.RaisePropertyChanged("CardsAbbreviationColor");
      }
    }

    private bool showBlindsLevelBeforeCards;

    public bool ShowBlindsLevelBeforeCards
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return this.showBlindsLevelBeforeCards;
      }

      [MethodImpl(MethodImplOptions.NoInlining)] set
      {
        this.showBlindsLevelBeforeCards = value;
        this.RaisePropertyChanged("ShowBlindsLevelBeforeCards");
      }
    }

    private bool showAnte;

    public bool ShowAnte
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return this.showAnte;
      }

      [MethodImpl(MethodImplOptions.NoInlining)] set
      {
        this.showAnte = value;
        this.RaisePropertyChanged("ShowAnte");
      }
    }

    /// <summary>
    /// The latest rendered preview. UpdatePreviewHand replaces it each time and never edits it.
    /// </summary>
    private HandView hand;

    public HandView Hand
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return this.hand;
      }

      [MethodImpl(MethodImplOptions.NoInlining)] set
      {
        // Raises PropertyChanged for Hand, which PropertyChangedEvent filters out so that storing
        // a preview does not start another build.
        this.hand = value;
        this.RaisePropertyChanged("Hand");
      }
    }

    /// <summary>
    /// Rebuilds the preview from a fixed sample hand. The parse runs on a task, and after the await
    /// a HandView is built with the current configuration and stored in Hand. Being async void, it
    /// cannot be awaited, and overlapping calls each set Hand, so the one that finishes last is
    /// what is shown.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private async void UpdatePreviewHand()
    {
      // Sample tournament hand text with six seats, antes and blinds, a preflop raise and call,
      // action on every street and a showdown with both hands shown. This gives the preview each
      // kind of line to render.
      string hh =
        @"PokerStars Hand #111013460695: Tournament #858085477, $193.52+$6.48 USD Hold'em No Limit - Level II (15/30) - 2014/01/30 15:37:59 ET
Table '858085477 1' 6-max Seat #6 is the button
Seat 1: SeatOnePlayer (450 in chips) 
Seat 2: SeatTwoPlayer (672 in chips) 
Seat 3: SeatThreePlayer (502 in chips) 
Seat 4: SeatFourPlayer (564 in chips) 
Seat 5: SeatFivePlayer (372 in chips) 
Seat 6: SampleHero (440 in chips) 
SeatOnePlayer: posts the ante 3
SeatTwoPlayer: posts the ante 3
SeatThreePlayer: posts the ante 3
SeatFourPlayer: posts the ante 3
SeatFivePlayer: posts the ante 3
SampleHero: posts the ante 3
SeatOnePlayer: posts small blind 15
SeatTwoPlayer: posts big blind 30
*** HOLE CARDS ***
SeatThreePlayer: folds 
SeatFourPlayer: folds 
SeatFivePlayer: folds 
SampleHero: raises 30 to 60
SeatOnePlayer: folds 
SeatTwoPlayer: calls 30
*** FLOP *** [3s Js Kh]
SeatTwoPlayer: checks 
SampleHero: bets 60
SeatTwoPlayer: calls 60
*** TURN *** [3s Js Kh] [3c]
SeatTwoPlayer: checks 
SampleHero: checks 
*** RIVER *** [3s Js Kh 3c] [2d]
SeatTwoPlayer: checks 
SampleHero: bets 110
SeatTwoPlayer: calls 110
*** SHOW DOWN ***
SampleHero: shows [Tc 8c] (a pair of Threes)
SeatTwoPlayer: shows [Jc 7c] (two pair, Jacks and Threes)
SeatTwoPlayer collected 493 from pot
*** SUMMARY ***
Total pot 493 | Rake 0 
Board [3s Js Kh 3c 2d]
Seat 1: SeatOnePlayer (small blind) folded before Flop
Seat 2: SeatTwoPlayer (big blind) showed [Jc 7c] and won (493) with two pair, Jacks and Threes
Seat 3: SeatThreePlayer folded before Flop (didn't bet)
Seat 4: SeatFourPlayer folded before Flop (didn't bet)
Seat 5: SeatFivePlayer folded before Flop (didn't bet)
Seat 6: SampleHero (button) showed [Tc 8c] and lost with a pair of Threes
";

      // Task.Factory.StartNew with a lambda runs the parse on the default task scheduler. The
      // await then resumes on the synchronization context captured at the call, if there is one.
      var handToShow = await System.Threading.Tasks.Task<ZenreVex.ParseAndProcess.Hand>.Factory.StartNew(
                      () =>
                      {
                        var handHistory = ZenreVex.ParseAndProcess.Hand.FromHandHistory(hh, null, null, null, false);
                        // The game type is set after parsing, marking the sample as a tournament
                        // rather than a cash game, with option Id 1.
                        handHistory.GameTypeOption = new GameTypeOption {
                                                                          Id = 1, 
                                                                          GameType = new GameType
                                                                                       {
                                                                                         IsTourney = true, 
                                                                                         IsCash = false
                                                                                       }
                                                                        };
                        return handHistory;
                        });

      // Building the HandView is handed to DispatcherHelper.InvokeIfNotSTA at Normal dispatcher
      // priority.
      DispatcherHelper.InvokeIfNotSTA(
              () =>
              {
                // Arguments are the parsed sample, the hero name that matches the sixth seat in
                // the text, a filter group carrying only an abbreviation, the configuration from
                // the parameterless GetModel not defined in this class, and two flags.
                var form =
                  new HandView(
                    handToShow, 
                    "SampleHero", 
                    new FilterGroup {Abbreviation = "Top Pair"}, 
                    this.GetModel(), 
                    false,
                    true);
                // Assigning Hand raises PropertyChanged, so a bound preview picks up the new view.
                this.Hand = form;
              }, 
              DispatcherPriority.Normal);
    }

    #endregion
    

    /// <summary>
    /// A handler shaped for PropertyChanged: any property change other than Hand rebuilds the
    /// preview. If it is attached to this object's PropertyChanged, skipping Hand matters, because
    /// UpdatePreviewHand ends by setting Hand, which would otherwise start another rebuild without
    /// end.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void PropertyChangedEvent(object sender, PropertyChangedEventArgs e)
    {
      if(e.PropertyName != "Hand")
        this.UpdatePreviewHand();
    }

    /// <summary>
    /// Copied to and from the model like the other flags.
    /// </summary>
    private bool autoReplay;

    public bool AutoReplay
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return this.autoReplay;
      }

      [MethodImpl(MethodImplOptions.NoInlining)] set
      {
        this.autoReplay = value;
        this.RaisePropertyChanged("AutoReplay");
      }
    }

    /// <summary>
    /// The new colour string is not used here. UpdatePreviewHand builds from whatever the
    /// parameterless GetModel supplies, not from this argument.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ColorPickerViewModel_OnSelectedColorChanged(string color)
    {
      this.UpdatePreviewHand();
    }
  }
}
