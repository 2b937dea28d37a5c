using System.Linq;
using System.Windows;
using Common;

namespace ZenreVex.Common
{
    using ZenreVex.DataView;
    using ZenreVex.ParseAndProcess;
    using ZenreVex.Poker;
    using ZenreVex.Model;
    using System.Runtime.CompilerServices;
    using System.Windows.Controls.Primitives;
    using Popup = System.Windows.Controls.Primitives.Popup;

    /// <summary>
    /// Attached properties that let popups close on click and let controls inside a popup react
    /// when that popup closes.
    /// </summary>
    public static class PopupHelper
    {
        public static readonly DependencyProperty CloseOnClickProperty =
        DependencyProperty.RegisterAttached(
            "CloseOnClick", typeof(bool), typeof(PopupHelper),
            new PropertyMetadata(false, OnCloseOnClickChanged));

        public static readonly DependencyProperty IsMainPopupProperty =
        DependencyProperty.RegisterAttached(
            "IsMainPopup", typeof(bool), typeof(PopupHelper),
            new PropertyMetadata(false));

        public static readonly DependencyProperty PlayerProperty =
        DependencyProperty.RegisterAttached(
            "Player", typeof(NicknameRoom), typeof(PopupHelper),
            new PropertyMetadata(default(NicknameRoom)));

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetCloseOnClick(DependencyObject obj)
        {
            return (bool)obj.GetValue(CloseOnClickProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetCloseOnClick(DependencyObject obj, bool value)
        {
            obj.SetValue(CloseOnClickProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetIsMainPopup(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsMainPopupProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetIsMainPopup(DependencyObject obj, bool value)
        {
            obj.SetValue(IsMainPopupProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static NicknameRoom GetPlayer(DependencyObject obj)
        {
            return (NicknameRoom)obj.GetValue(PlayerProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetPlayer(DependencyObject obj, NicknameRoom value)
        {
            obj.SetValue(PlayerProperty, value);
        }

        public static readonly DependencyProperty ParentPopupClosedObserverProperty =
        DependencyProperty.RegisterAttached(
            "ParentPopupClosedObserver", typeof(IParentPopupClosedObserver), typeof(PopupHelper),
            new PropertyMetadata(null, OnParentPopupClosedObserverChanged));

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IParentPopupClosedObserver GetParentPopupClosedObserver(DependencyObject obj)
        {
            return (IParentPopupClosedObserver)obj.GetValue(ParentPopupClosedObserverProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetParentPopupClosedObserver(DependencyObject obj, IParentPopupClosedObserver value)
        {
            obj.SetValue(ParentPopupClosedObserverProperty, value);
        }

        /// <summary>
        /// Предназначено что бы уведомлять все общие контралы вроде <see cref="StatisticByType"/> или <see cref="StatisticGridItem"/>
        /// о том что нужно скрыть какие либо всплывающие окна из-за скрытия родительского. Когда возникает условие, <see cref="StatisticGridItem"/>
        /// например, узнает о скрытии родительского всплывающего окна (скроется всплывающее окно статистики игрока) и вызовет метод который скроет 
        /// всплывающие окна которые он мог показать во время выполнения метода. <see cref="StatisticGridItem.OnParentPopupClosedObserver"/> 
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnParentPopupClosedObserverChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                // Subscription is deferred to Loaded because the enclosing Popup can only be found
                // once the element sits in the tree. Clearing the observer to null never
                // unsubscribes anything here.
                d.Cast<FrameworkElement>().Loaded += OnObservedElementLoaded;
            }
        }

        /// <summary>
        /// Необходим для того, что бы иметь возможность закрывать все вкладки статистики, если нажали например, закрыть основное всплывающее окно.
        /// Привязывание нужно производить после того, как объект уже создан, так как статистика может быть только в StatisticByType или StatisticGridItem.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnObservedElementLoaded(object sender, RoutedEventArgs e)
        {
            var el = (FrameworkElement)sender;
            // Unsubscribes first so a second Loaded, as after re-parenting, does not attach
            // another Closed handler.
            el.Loaded -= OnObservedElementLoaded;
            // The observer is read again at close time, so a value replaced after loading is the
            // one notified. If no Popup is above the element, FindParent's result is used as is.
            if (GetParentPopupClosedObserver(el) != null)
                el.FindParent<Popup>().Closed += (s, e1) => GetParentPopupClosedObserver(el)?.OnParentPopupClosed();
        }

        /// <summary>
        /// Добавляет функционал when popup.closeOnClick = true and click on popup, close it
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnCloseOnClickChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var popup = d as Popup;

            // Reads the new value; turning the property back to false leaves an earlier handler
            // attached, and each change to true adds another.
            if (GetCloseOnClick(d))
            {
                // Any left press inside the popup closes it, including presses on its own
                // controls.
                popup.MouseLeftButtonDown += (s, e1) => popup.IsOpen = false;
            }
        }

        /// <summary>
        /// <para>Открывает основное <see cref="System.Windows.Popup"/> без возможности его передвигать.</para>
        /// <para>Основное всплывающее окно может только закрываться, в него нельзя зайти никак и с него нельзя ничего куда то перетаскать.</para>
        /// <para>Позволяет иметь возможность закрывать основное всплывающее окно статистики, если например включена статистика в логах 
        /// и несколько всплывающих окон открыты</para>
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Window ToOpenMainPopupOnClickWithoutMove(this Window wnd, NicknameRoom player, GameTypeOption gameType, StatisticsViewContext context,
            Hand currentHand = null)
        {
            // Turns on mouse-move tracking for this window, so a press that follows a move can be
            // told apart from a plain click.
            MouseMoveMonitor.SetToMonitorMouseMove(wnd, true);

            wnd.PreviewMouseLeftButtonDown += (s, e) =>
            {
                // Only a click with no prior mouse movement counts; once the mouse has moved,
                // presses no longer close or open anything.
                if (!MouseMoveMonitor.GetMouseMovedOnce(wnd))
                {
                    // The window closes before the main popup opens, so the two are not shown at
                    // once.
                    wnd.Close();
                    StatisticsPopupService.ShowMainPopup(player.Nickname, player.Room, gameType, context, currentHand, null);
                }
            };

            // Returns the same window so the call can be chained after construction.
            return wnd;
        }
    }

    public class PopupWindowHelper {
       public PopupWindowHelper() {
          
       }
            static PopupWindowHelper() {
             // The attached property is registered in the static constructor, so it exists before
             // any getter or setter runs.
             IsPinnedProperty = DependencyProperty.RegisterAttached( "IsPinned", typeof(bool), typeof(PopupWindowHelper), new PropertyMetadata(false) );
             }
      public static readonly DependencyProperty IsPinnedProperty;
          [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetIsPinned(DependencyObject obj) {
            return (bool)obj.GetValue(IsPinnedProperty);
         }
             
          [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetIsPinned(DependencyObject obj, bool value) {
            obj.SetValue(IsPinnedProperty, value);    
         }
             }
}
