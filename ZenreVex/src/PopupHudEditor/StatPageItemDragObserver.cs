/*
 * Tracks one drag of a stat page item and finds the popup page it should land in. OnDragStarted
 * must run first, because it records the item's enclosing popup item and page, the outermost page,
 * the popup items that have a selected page, and the item's descendants. Each OnDragDelta picks
 * the target page from the item's center, sets WantsReceiveItem on that page and clears it on the
 * others. OnDragCompleted clamps the item's bounds inside the target and moves the item there in
 * one undo transaction.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using ZenreVex.Common;

using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;

using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public class StatPageItemDragObserver : IDragObserver
    {
        private readonly StatPageItemViewModel item;

        public StatPageItemDragObserver(StatPageItemViewModel item)
        {
            this.item = item;
        }

        private List<object> itemChildren;
        private StatPageViewModel parentPage;
        private List<StatPageItemViewModel> popUpStatPageItems;
        private StatPageItemViewModel parentPopupItem;

        /// <summary>
        /// popupContainer is the page around the parent popup item; nextPopupContainer is the
        /// current drop target and is null when there is none.
        /// </summary>
        private StatPageViewModel popupContainer;
        private StatPageViewModel nextPopupContainer;
        private StatPageViewModel previousPopupContainer;

        public void OnDragCompleted()
        {
            // Without a target, the drag ends and the item is not moved.
            if( this.nextPopupContainer == null )
                return;

            StatPageItemViewModel popupItemContainer = this.nextPopupContainer.FindParent<StatPageItemViewModel>();
            // Without an enclosing item the bounds are infinite, so the right and bottom clamps
            // never fire and only the minimum of 2 applies.
            Rect containerBounds = popupItemContainer?.GetBoundsRelativeToRoot().Shift(popupItemContainer.GetGapBetweenContent().Left, popupItemContainer.GetGapBetweenContent().Top) ?? new Rect( 0, 0, double.PositiveInfinity, double.PositiveInfinity );

            Rect itemBounds = item.GetBoundsRelativeToRoot();
            // Example: item X 105, container X 100, width 200, item width 190 gives 5; since 5+190
            // > 190, left becomes 0, then the final Max raises it to 2.
            double itemLeft = System.Math.Max( 2, itemBounds.X - containerBounds.X );
            double itemTop = System.Math.Max( 2, itemBounds.Y - containerBounds.Y );

            if( itemLeft + itemBounds.Width > containerBounds.Width - 10 )
                itemLeft = containerBounds.Width - itemBounds.Width - 10;

            if( itemTop + itemBounds.Height > containerBounds.Height - 10 )
                itemTop = containerBounds.Height - itemBounds.Height - 10;

            this.item.SetBounds( new Rect( System.Math.Max( 2, itemLeft ), System.Math.Max( 2, itemTop ), itemBounds.Width, itemBounds.Height ) );

            var containerPrevPage = this.item.Parent as StatPageViewModel;
            // Removal and re-adding share one undo transaction, so a single undo reverses both;
            // the re-added item is left selected.
            using( UndoTransaction undoTransaction = new UndoTransaction( containerPrevPage.UndoRedoManager, "" ) )
            {
                containerPrevPage.RemoveItem( item );
                this.nextPopupContainer.AddItem( item, true ).IsSelected = true;
            }

            this.nextPopupContainer.WantsReceiveItem = false;
        }

        public void OnDragStarted()
        {
            this.parentPopupItem = this.item.GetAllParents().OfType<StatPageItemViewModel>().FirstOrDefault();
            if (this.parentPopupItem != null)
                this.popupContainer = this.parentPopupItem.GetAllParents().OfType<StatPageViewModel>().FirstOrDefault();

            // Last() throws if the item has no StatPageViewModel ancestor.
            this.parentPage = this.item.GetAllParents().OfType<StatPageViewModel>().Last();

            this.popUpStatPageItems = this.parentPage.GetAllItems()
                .Where( x => x.Content is PopupViewModel && x.Content.Cast<PopupViewModel>().SelectedStatPage != null ).ToList();
            // Reversing the list means OnDragDelta checks candidates in reverse of GetAllItems
            // order and takes the first match.
            this.popUpStatPageItems.Reverse();
            
            // Descendants are kept so that an item is never dropped into a popup nested inside
            // itself.
            this.itemChildren = this.item.GetAllChildren().ToList<object>();
        }

        public void OnDragDelta()
        {
            var previousPopupContainerBounds = this.item.GetBoundsRelativeToRoot();
            var previousPopupContainerCenter = previousPopupContainerBounds.Center();
            this.nextPopupContainer = null;
            // Skips the dragged item, the popup it currently sits in, and its descendants.
            foreach (var popUpStatPageItem in popUpStatPageItems.Where(x => x != this.item && x != parentPopupItem && !itemChildren.Contains(x)))
            {
                var popupBounds = popUpStatPageItem.GetVisibleBoundsRelativeToRoot();
                var popupStatPageItem = (popUpStatPageItem.Content as PopupViewModel);
                // A popup is taken only if the center is inside it and inside none of the popup
                // items on its selected page.
                if(!popupBounds.Contains(previousPopupContainerCenter) || popupStatPageItem.SelectedStatPage == null || 
                    popupStatPageItem.SelectedStatPage.StatPageItems.Where(x => x.Content is PopupViewModel).All(x => !x.GetVisibleBoundsRelativeToRoot().Contains(previousPopupContainerCenter)) == false)
                    continue;

                (popUpStatPageItem.Content as PopupViewModel).SelectedStatPage.WantsReceiveItem = true;
                this.nextPopupContainer = (popUpStatPageItem.Content as PopupViewModel).SelectedStatPage;
                break;
            }

            // Leaving the parent popup (center beyond its width or height, or left/top under -10)
            // overrides any match above, and the target becomes the page around that popup.
            if( this.parentPopupItem != null &&
                ( this.item.Bounds.Center.X > this.parentPopupItem.Bounds.Width || this.item.Bounds.Center.Y > this.parentPopupItem.Bounds.Height ||
                 this.item.Bounds.X < -10 || this.item.Bounds.Y < -10 ) )
            {
                this.nextPopupContainer = this.popupContainer;
                this.nextPopupContainer.WantsReceiveItem = true;
            }

            // Clears WantsReceiveItem on every candidate page that NotEqual lets through against
            // the target.
            this.popUpStatPageItems.Select( x => x.Content ).Cast<PopupViewModel>().Select( x => x.SelectedStatPage ).NotEqual( this.nextPopupContainer ).ForEach( x => x.WantsReceiveItem = false );
            
            // The original page keeps its flag only when it is the target.
            if( this.popupContainer == this.nextPopupContainer || this.popupContainer == null ) 
                return;

            this.popupContainer.WantsReceiveItem = false;
        }
    }
}
