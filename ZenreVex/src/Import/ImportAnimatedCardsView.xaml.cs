/*
 * Plays card-stack animations for the import screen in response to four view-model events. It
 * builds the images in RootGrid from code and moves them with TranslateTransform animations. Each
 * card comes from GetTransform, which adds a card image and its hidden shadow that share one
 * transform, starting a Border's height above rest. Callers drop the card to Y 0 and often shift
 * it to (-25, -80), fading in the shadow of the card beneath. Later steps find earlier images by
 * their position in RootGrid.Children, so the order images are added must match those indices.
 */
using System;
using System.Windows.Controls;
using Common;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace ZenreVex.Import
{
    public partial class ImportAnimatedCardsView
    {
        /// <summary>
        /// Base animation length in milliseconds; most follow-on moves and fades use half of it,
        /// 875 ms.
        /// </summary>
        private readonly int duration;

        public ImportAnimatedCardsView()
        {
            InitializeComponent();
            duration = 1750;

            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The DataContext must already be an ImportViewModel when Loaded fires, or this line
            // throws and no events are hooked.
            var viewModel = (ImportViewModel)DataContext;
            viewModel.FirstLightImportStarted += OnFirstLightImportStarted;
            viewModel.NotFirstLightImportStarted += OnLightImportStarted;
            viewModel.BuildStatsAfterLightImportStarted += OnBuildStatsAfterLightImportStarted;
            viewModel.BuildStatsWithoutLightImportStarted += OnBuildStatsStarted;

            // #1 first show
            if (!viewModel.IsDatabaseEmpty)
                return;

            // On an empty database this builds children 0 shadow, 1 card3, 2 Card3_shadow, 3
            // card2, 4 Card2_shadow, 5 card1, 6 Card1_shadow; later handlers rely on these
            // indices.
            var shadowCards = AddCardsToAnimate();
            var cardsTransform3 = GetTransform(3);
            var cardsTransform2 = GetTransform(2);
            var cardsTransform1 = GetTransform(1);

            // All three cards drop together; when card1 lands it moves to (-50, -160) and card2 to
            // (-25, -80), fanning the stack, and the shadows at indices 2 and 4 fade in as the
            // cards above them shift.
            AnimateYDouble(0, cardsTransform1, EasingMode.EaseOut, duration, () =>
            {
                AnimateYDouble(-160, cardsTransform1, EasingMode.EaseInOut, duration / 2, null);
                AnimateXDouble(-50, cardsTransform1, EasingMode.EaseInOut, duration / 2, null);
                AnimateYDouble(-80, cardsTransform2, EasingMode.EaseInOut, duration / 2, null);
                AnimateXDouble(-25, cardsTransform2, EasingMode.EaseInOut, duration / 2, null);

                GetCardShadow(2).AnimateOpacity(1, duration / 2, new ExponentialEase
                {
                    EasingMode = EasingMode.EaseInOut
                });
                GetCardShadow(4).AnimateOpacity(1, duration / 2, new ExponentialEase
                {
                    EasingMode = EasingMode.EaseInOut
                });
            });

            AnimateYDouble(0, cardsTransform2, EasingMode.EaseOut, duration, null);

            AnimateYDouble(0, cardsTransform3, EasingMode.EaseOut, duration, null);

            // Reset to 0 before fading in over half the duration.
            shadowCards.Opacity = 0;
            shadowCards.AnimateOpacity(1, duration / 2, null, FillBehavior.HoldEnd, null, duration / 2);
        }

        private void AnimateXDouble(double end, TranslateTransform transform, EasingMode easingMode, int duration, Action onCompleted)
        {
            // Only a To value is given, so the move starts from the property's current value, and
            // BeginAnimation replaces any X animation already running on this transform.
            var animation = new DoubleAnimation(end, TimeSpan.FromMilliseconds(duration))
            {
                EasingFunction = new ExponentialEase
                {
                    EasingMode = easingMode
                }
            };

            // Completed is hooked only when a follow-up is given; the callbacks chain one
            // animation step after another.
            if (onCompleted != null)
                animation.Completed += (s, a) => onCompleted();

            transform.BeginAnimation(TranslateTransform.XProperty, animation);
        }

        private void AnimateYDouble(double end, TranslateTransform transform, EasingMode easingMode, int duration, Action onCompleted)
        {
            // Same as AnimateXDouble but for Y; separate X and Y animations run together give a
            // diagonal move.
            var animation = new DoubleAnimation(end, TimeSpan.FromMilliseconds(duration))
            {
                EasingFunction = new ExponentialEase
                {
                    EasingMode = easingMode
                }
            };

            if (onCompleted != null)
                animation.Completed += (s, a) => onCompleted();

            transform.BeginAnimation(TranslateTransform.YProperty, animation);
        }

        public void OnFirstLightImportStarted()
        {
            // Expects the first-show layout, where indices 5 and 3 hold card1 and card2; both
            // slide back to (0, 0) to close the fan, and card1 finishing starts
            // ShowButtonWithCheckAndBarsAnimation.
            var cardOneTransform = GetCardTransform(5);
            var cardTwoTransform = GetCardTransform(3);

            AnimateXDouble(0, cardOneTransform, EasingMode.EaseInOut, duration, ShowButtonWithCheckAndBarsAnimation);
            AnimateXDouble(0, cardTwoTransform, EasingMode.EaseInOut, duration, null);
            AnimateYDouble(0, cardOneTransform, EasingMode.EaseInOut, duration, null);
            AnimateYDouble(0, cardTwoTransform, EasingMode.EaseInOut, duration, null);
        }

        public void OnLightImportStarted()
        {
            // Starts fresh: children become 0 shadow, 1 card4, 2 Card4_shadow, the layout
            // OnBuildStatsAfterNonFirstLightImport expects.
            RootGrid.Children.Clear();
            AddCardsToAnimate().AnimateOpacity(1, duration / 2, new ExponentialEase
            {
                EasingMode = EasingMode.EaseOut
            }, FillBehavior.HoldEnd, null, duration / 2);

            var cardTransform = GetTransform(4);

            AnimateYDouble(0, cardTransform, EasingMode.EaseInOut, duration, null);
        }

        public void OnBuildStatsAfterLightImportStarted()
        {
            // Fewer than five children means the three-child layout from OnLightImportStarted;
            // otherwise the first-show layout is assumed and card4 at index 7 returns to (0, 0)
            // before card3 is stacked on it.
            if (RootGrid.Children.Count < 5)
            {
                OnBuildStatsAfterNonFirstLightImport();
                return;
            }

            var cardHhTransform = GetCardTransform(7);

            AnimateYDouble(0, cardHhTransform, EasingMode.EaseInOut, duration, ShowCheckCardAndOpponentCard);

            AnimateXDouble(0, cardHhTransform, EasingMode.EaseInOut, duration, null);
        }

        private void OnImportStatsBuilded(object sender, EventArgs e)
        {
            LayoutUpdated -= OnImportStatsBuilded;
            OnBuildStatsStarted();
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            Loaded -= OnUnloaded;
            OnBuildStatsStarted();
        }

        public void OnBuildStatsStarted()
        {
            // Starts fresh with the shadow and card3 only: 0 shadow, 1 card3, 2 Card3_shadow.
            RootGrid.Children.Clear();

            var shadowImage = AddCardsToAnimate();
            shadowImage.AnimateOpacity(1, duration / 2, new ExponentialEase
            {
                EasingMode = EasingMode.EaseOut
            }, FillBehavior.HoldEnd, null, duration / 2);

            var cardHTransform = GetTransform(3);

            AnimateYDouble(0, cardHTransform, EasingMode.EaseInOut, duration, null);
        }

        public void OnBuildStatsAfterNonFirstLightImport()
        {
            // With three children present, card3 goes to index 3 and its shadow to 4; card3 drops
            // and then shifts to (-25, -80) while card4's shadow at index 2 fades in over the full
            // duration.
            var cardHTransform = GetTransform(3);

            AnimateYDouble(0, cardHTransform, EasingMode.EaseInOut, duration, () =>
            {
                AnimateYDouble(-80, cardHTransform, EasingMode.EaseInOut, duration / 2, null);

                AnimateXDouble(-25, cardHTransform, EasingMode.EaseInOut, duration / 2, null);
            });

            GetCardShadow(2).AnimateOpacity(1, duration, new ExponentialEase
            {
                EasingMode = EasingMode.EaseOut
            });
        }

        private TranslateTransform GetTransform(int index)
        {
            // Card and shadow share this transform so they move together; Y starts at minus the
            // nearest Border ancestor's Height, so a 400 high Border puts the card 400 above rest
            // and animating Y to 0 drops it in.
            var transform = new TranslateTransform(0,
                -this.FindParent<Border>().Height);

            var actionImage = GetImage(index);
            actionImage.RenderTransform = transform;

            var image = GetShadowImage(index);
            image.RenderTransform = transform;
            // The shadow stays hidden until a later step fades it in through GetCardShadow with
            // its child index.
            image.Opacity = 0;

            return transform;
        }

        private TranslateTransform GetCardTransform(int index)
        {
            // The index is a position in RootGrid.Children, not a card number; when that child is
            // absent a new transform attached to no image is returned, so animating it moves
            // nothing.
            if (RootGrid.Children.Count > index)
                return RootGrid.Children[index].Cast<Image>().RenderTransform.Cast<TranslateTransform>();

            return new TranslateTransform();
        }

        private Image AddCardsToAnimate()
        {
            // Starts invisible and callers fade it in; unlike GetImage, no z-index is set here.
            var shadowCard = new Image
            {
                Source = new BitmapImage(new Uri(@"pack://application:,,,/ZenreVex;component\Resources\Icons\JaneRoe\ImportCards\shadow_transp.png", UriKind.Absolute)),
                Margin = new Thickness(-60, 0, 0, 0),
                Name = "Shadow",
                Width = 689,
                Height = 286,
                VerticalAlignment = VerticalAlignment.Bottom,
                HorizontalAlignment = HorizontalAlignment.Center,
                Opacity = 0
            };

            RootGrid.Children.Add(shadowCard);

            return shadowCard;
        }

        private Image GetCardShadow(int index)
        {
            // The index is a child position; in the first-show layout 2 is Card3_shadow and 4 is
            // Card2_shadow. An index past the end throws.
            return RootGrid.Children[index].Cast<Image>();
        }

        private Image GetShadowImage(int index)
        {
            // The name doubles as the resource file name in GetImage's pack URI, so index 3 loads
            // Card3_shadow.png.
            return GetImage(string.Format("Card{0}_shadow", index));
        }

        private Image GetImage(int index)
        {
            return GetImage("card" + index);
        }

        private Image GetImage(string name)
        {
            var image = new Image
            {
                Name = name,
                Source = new BitmapImage(new Uri(@"pack://application:,,,/ZenreVex;component\Resources\Icons\JaneRoe\ImportCards\" + name + ".png", UriKind.Absolute)),
                Width = 433,
                Height = 344,
                VerticalAlignment = VerticalAlignment.Bottom,
                HorizontalAlignment = HorizontalAlignment.Center,
                Margin = new Thickness(0, 0, 0, 50)
            };

            // Z-index equals the child's position, so each new image draws above everything added
            // before it, including a shadow above its own card.
            Panel.SetZIndex(image, RootGrid.Children.Count);
            RootGrid.Children.Add(image);

            return image;
        }

        private void ShowButtonWithCheckAndBarsAnimation()
        {
            // In the first-show layout card4 lands at index 7 and its shadow at 8; card1's shadow
            // at index 6 fades in while card4 drops, then card4 shifts to (-25, -80).
            var cardHhTransform = GetTransform(4);

            GetCardShadow(6).AnimateOpacity(1, duration, new ExponentialEase
            {
                EasingMode = EasingMode.EaseOut
            });
            AnimateYDouble(0, cardHhTransform, EasingMode.EaseOut, duration, () =>
            {
                AnimateXDouble(-25, cardHhTransform, EasingMode.EaseInOut, duration / 2, null);

                AnimateYDouble(-80, cardHhTransform, EasingMode.EaseInOut, duration / 2, null);
            });
        }

        private void ShowCheckCardAndOpponentCard()
        {
            // Adds card3 at index 9 and its shadow at 10 on top of the first-show stack; card4's
            // shadow at index 8 fades in while card3 drops and then shifts to (-25, -80).
            var cardHhTransform = GetTransform(3);

            AnimateYDouble(0, cardHhTransform, EasingMode.EaseOut, duration, () =>
            {
                AnimateXDouble(-25, cardHhTransform, EasingMode.EaseInOut, duration / 2, null);

                AnimateYDouble(-80, cardHhTransform, EasingMode.EaseInOut, duration / 2, null);
            });

            GetCardShadow(8).AnimateOpacity(1, duration, new ExponentialEase
            {
                EasingMode = EasingMode.EaseOut
            });
        }
    }
}
