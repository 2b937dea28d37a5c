/*
 * Draws one playing card as a rounded rectangle filled with a suit-dependent background, with the
 * rank abbreviation centred on it. The size comes from CardWidth, or from the configured default
 * width when CardWidth is zero. The height is always the width times HeightToWidthRatio. Both the
 * property-change callback and OnInitialized apply this sizing rule.
 */
namespace ZenreVex.DataView
{
  using System;
  using System.Windows;
  using System.Windows.Media;

  using Common;
  using global::Common;
  using Config;
  using Poker;

  public class CardView : FrameworkElement
  {
    /// <summary>
    /// Shared by every CardView, so all cards reuse the same brush lookup.
    /// </summary>
    public static BrushCache CardBrushCache;

    /// <summary>
    /// Assigned 1.42 in the static constructor. Changing it affects only cards sized afterwards.
    /// </summary>
    public static double HeightToWidthRatio;

    public CardView(Card card)
    {
      this.Card = card;
    }

    public Card Card
    {
      get { return (Card)this.GetValue(CardProperty); }
      set { this.SetValue(CardProperty, value); }
    }

    public double CardWidth
    {
      get { return (double)this.GetValue(CardWidthProperty); }
      set { this.SetValue(CardWidthProperty, value); }
    }

    public static readonly DependencyProperty CardProperty =
      DependencyProperty.Register("Card", typeof(Card), typeof(CardView), new PropertyMetadata(null));
    
    public static readonly DependencyProperty CardWidthProperty =
      DependencyProperty.Register(
        "CardWidth",
        typeof(double),
        typeof(CardView),
        new PropertyMetadata(
          0.0,
          (sender, eventArgs) =>
            {
              var instance = (CardView)sender;
              // Example: CardWidth 50 gives Width 50 and Height 50 × 1.42 = 71. CardWidth 0 falls
              // back to ConfigHandView.I.CardsWidth.
              instance.Width = instance.CardWidth.IsAlmostZero() ? ConfigHandView.I.CardsWidth : instance.CardWidth;
              instance.Height = instance.Width * HeightToWidthRatio;
            }));

    static CardView()
    {
      CardBrushCache = new BrushCache();
      HeightToWidthRatio = 1.42;
    }

    protected override void OnInitialized(EventArgs e)
    {
      base.OnInitialized(e);

      // Needed because the change callback never fires while CardWidth keeps its default of 0.
      // Without this step, such cards would get no size at all.
      this.Width = this.CardWidth.IsAlmostZero() ? ConfigHandView.I.CardsWidth : this.CardWidth;
      this.Height = (double)this.Width * HeightToWidthRatio;
    }

    protected override void OnRender(DrawingContext dc)
    {
      // The corner radii are 3 on both axes. A null pen means the card has no outline.
      dc.DrawGeometry(
        CardBrushCache.GetBrush(ConfigHandView.I.GetCardBackground(this.Card.Suit)),
        null,
        new RectangleGeometry(new Rect(0, 0, this.Width, this.Height), 3, 3));

      var formattedText = new FormattedText(
        this.Card.RankAbbreviation,
        System.Globalization.CultureInfo.InvariantCulture,
        FlowDirection.LeftToRight,
        FontProvider.TahomaTypefaceBold,
        this.Width,
        CardBrushCache.GetBrush(ConfigHandView.I.CardsAbbreviationForeground));

      // Centres the text on the card. For example, a 50-wide card with text 10 wide places the
      // text at x = (50 − 10) / 2 = 20.
      dc.DrawText(formattedText, new Point((this.Width - formattedText.Width) / 2,
                                   (this.Height - formattedText.Height) / 2));
    }
  }
}
