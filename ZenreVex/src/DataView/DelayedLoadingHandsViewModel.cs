/*
 * Loads poker hands lazily for a scrolling list and hosts the controls that display a single hand
 * or a statistics popup. The view model keeps a list of hand ids and a shared cursor into it. Each
 * fetch claims the next id under a lock, then reads and builds the hand on a thread-pool task. The
 * UI thread appends the result to the bound collection: a batch of up to thirty on first load,
 * then batches of ten whenever the scroll position nears the bottom. The two content controls
 * delay building their visual content until their inputs are set and the control is loaded or
 * templated.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Poker;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;
namespace ZenreVex.DataView
{

    /// <summary>
    /// Acts as both a scroll observer and a load observer, so the view drives it only through
    /// OnVerticalScroll and OnLoaded.
    /// </summary>
    public class DelayedLoadingHandsViewModel : ObservableObject, IVerticalScrollingObserver, ILoadedObserver
    {
        /// <summary>
        /// Cursor over _filteredHandsIds holding the last claimed position. It starts at -1, so the
        /// first claim yields index 0, and it only ever moves forward.
        /// </summary>
        public int LastLoadedHandIndex = -1;

        readonly List<int> _filteredHandsIds;
        readonly IPlayersProvider _playersProvider;
        ObservableCollection<HandInTabsData> _hands;
        /// <summary>
        /// Set while a scroll batch is awaiting, so further scroll events that arrive meanwhile do
        /// not start a second batch.
        /// </summary>
        bool _isLoadingAtWork = false;
        bool _firstHandsLoaded = false;
        /// <summary>
        /// Guards LastLoadedHandIndex, because GetNextHand runs on thread-pool threads through
        /// GetNextHandAsync.
        /// </summary>
        readonly object _indexLock = new object();

        public DelayedLoadingHandsViewModel(List<int> handsIds, IPlayersProvider players)
        {
            _filteredHandsIds = handsIds;
            _playersProvider = players;

            Hands = new DelayedLoadingHandsCollection(handsIds, players);
        }

        public ObservableCollection<HandInTabsData> Hands
        {
            get => _hands;
            set
            {
                _hands = value;
                RaisePropertyChanged(nameof(Hands));
            }
        }

        public async void LoadFirstHands()
        {
            if (_firstHandsLoaded)
                return;
            // Set before any await, so a second call that arrives while the first batch is still
            // loading returns at once.
            _firstHandsLoaded = true;

            // Loading runs only when the collection built in the constructor starts out empty;
            // otherwise nothing is fetched here.
            if (Hands.Count == 0)
            {
                // Each iteration consumes one id even when it yields null, so fewer than thirty
                // hands may be added.
                for (int i = 0; i < 30; i++)
                {
                    try
                    {
                        var handData = await GetNextHandAsync();
                        if (handData != null)
                            Hands.Add(handData);
                    }
                    catch (HandProcessingException)
                    { }
                    catch (HandParsingException)
                    { }
                }
            }
        }

        public async Task<HandInTabsData> GetNextHandAsync()
        {
            // Runs the synchronous database read and hand construction off the calling thread.
            return await Task.Factory.StartNew(() => GetNextHand());
        }

        HandInTabsData GetNextHand()
        {
            HandInTabsData handInTabs;

            int index;
            // The bounds check and the increment happen under one lock, so two concurrent callers
            // never claim the same index. For example, with 3 ids and the cursor at 2, the test 3
            // < 3 fails and -1 is returned.
            lock (_indexLock)
                index = LastLoadedHandIndex + 1 < _filteredHandsIds.Count ? ++LastLoadedHandIndex : -1;

            if (index >= 0)
            {
                try
                {
                    // The index is claimed before the fetch, so a failing or null id is skipped
                    // rather than retried forever.
                    Hand hand = HandsFromDatabaseProvider.GetHand(_filteredHandsIds[index]);

                    if (hand != null)
                    {
                        // Picks the first configured player who sat in this hand; a hand with none
                        // of them is logged and dropped by the catch below.
                        NicknameRoom playerByRank =
                            _playersProvider.GetPlayers().FirstOrDefault(x => hand.Room == x.Room && hand.GetPlayer(x.Nickname) != null);
                        // The nickname found here is passed to HandInTabsData together with the
                        // hand.
                        handInTabs = new HandInTabsData(hand, playerByRank.Nickname);
                    }
                    else
                        return null;
                }
                catch (Exception exception)
                {
                    // Every exception from the read or the build ends here and is logged at
                    // warning level, so this method returns null instead of throwing.
                    LogSessions.Main.LogExceptionUnique($"in {nameof(DelayedLoadingHandsViewModel)}.{nameof(GetNextHand)}", exception, null, Level.Warning);
                    handInTabs = null;
                }
            }
            else
                return null;

            return handInTabs;
        }

        public async void OnVerticalScroll(double extentheight, double verticalOffset, double viewportHeight)
        {
            // Fires when the bottom of the viewport lies within 10 units of the end of the
            // content. For example, extent 1000, viewport 400 and offset 595 give 995 >= 990, so a
            // batch loads.
            if (viewportHeight + verticalOffset >= extentheight - 10)
            {
                if (!_isLoadingAtWork)
                {
                    _isLoadingAtWork = true;

                    for (int i = 0; i < 10; i++)
                    {
                        try
                        {
                            var handData = await GetNextHandAsync();
                            if (handData != null)
                                Hands.Add(handData);
                        }
                        catch (HandProcessingException)
                        { }
                        catch (HandParsingException)
                        { }
                    }

                    // Cleared only after all ten fetches finish, so the next near-bottom scroll
                    // can start another batch.
                    _isLoadingAtWork = false;
                }
            }
        }

        public void OnLoaded()
        {
            // LoadFirstHands guards itself, so repeated Loaded notifications do not load again.
            LoadFirstHands();
        }
    }

    /// <summary>
    /// Hosts a HandView built from the Hand property. Content is created only in OnApplyTemplate or
    /// on Loaded, so a later change to Hand does not rebuild it.
    /// </summary>
    public class HandViewContainer : ContentControl
    {
        public static readonly DependencyProperty DisplayDatePlayedProperty = DependencyProperty.Register("DisplayDatePlayed", typeof(bool), typeof(HandViewContainer), new PropertyMetadata(true));
        public static readonly DependencyProperty UnderlinedNicknameProperty = DependencyProperty.Register("UnderlinedNickname", typeof(string), typeof(HandViewContainer), new PropertyMetadata(null));
        public static readonly DependencyProperty HandProperty = DependencyProperty.Register("Hand", typeof(Hand), typeof(HandViewContainer), new PropertyMetadata(null));

        public HandViewContainer()
        {
            Loaded += StatisticsViewDataControl_Loaded;
        }

        public bool DisplayDatePlayed
        {
            get => (bool)GetValue(DisplayDatePlayedProperty);
            set => SetValue(DisplayDatePlayedProperty, value);
        }
        public string UnderlinedNickname
        {
            get => (string)GetValue(UnderlinedNicknameProperty);
            set => SetValue(UnderlinedNicknameProperty, value);
        }

        public Hand Hand
        {
            get => (Hand)GetValue(HandProperty);
            set => SetValue(HandProperty, value);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (Hand != null)
            {
                // The underlined nickname falls back to the hero player configured for the hand,
                // and to null when that is missing too.
                Content = new HandView(Hand, UnderlinedNickname ?? Hand.HeroPlayerByConfig?.Nickname, displayDatePlayed: DisplayDatePlayed);
            }
        }

        void StatisticsViewDataControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Covers the case where no template was applied before loading. Checking for existing
            // Content keeps the view from being built a second time.
            if (Content == null && Hand != null)
            {
                Content = new HandView(Hand, UnderlinedNickname ?? Hand.HeroPlayerByConfig?.Nickname, displayDatePlayed: DisplayDatePlayed);
            }
        }
    }

    public class StatisticsViewDataContainer : ContentControl
    {
        /// <summary>
        /// Only changes to Data trigger a rebuild. Setting Context alone does not refresh the
        /// content.
        /// </summary>
        public static readonly DependencyProperty DataProperty = DependencyProperty.Register("Data", typeof(StatisticsViewData), typeof(StatisticsViewDataContainer), new PropertyMetadata(null, OnDataChanged));
        public static readonly DependencyProperty ContextProperty = DependencyProperty.Register("Context", typeof(StatisticsViewContext), typeof(StatisticsViewDataContainer), new PropertyMetadata(null));

        public StatisticsViewData Data
        {
            get => (StatisticsViewData)GetValue(DataProperty);
            set => SetValue(DataProperty, value);
        }
        public StatisticsViewContext Context
        {
            get => (StatisticsViewContext)GetValue(ContextProperty);
            set => SetValue(ContextProperty, value);
        }

        static void OnDataChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            ((StatisticsViewDataContainer)o).OnDataChaged(e);
        }

        public void OnDataChaged(DependencyPropertyChangedEventArgs e)
        {
            // Before the control is loaded, the build waits for the Loaded event, so it runs once
            // the control is in the tree.
            if (!IsLoaded)
            {
                Loaded += DataView_Loaded;
            }
            else
            {
                Build();
            }
        }

        void DataView_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler removes itself, so later Loaded events do not rebuild the content.
            Loaded -= DataView_Loaded;
            Build();
        }

        void Build()
        {
            // If either Data or Context is null, the existing Content is left as it is.
            if (Data != null && Context != null)
            {
                if (Context.PopupProfile == null)
                {
                    // Without a popup profile, a text placeholder is shown instead of the popup
                    // tree.
                    Content = new TextBlock() { Text = "No Popup Profile" };
                }
                else
                {
                    var mainPopupLogical = new MainPopupLogical(Data, Context, Context.PopupProfile);
                    // The popup model built from the data, context and profile is turned into
                    // visual elements that become this control's content.
                    Content = ManualTreeHelper.BuildVisualTree(null, mainPopupLogical, null);
                }
            }
        }
    }

}
