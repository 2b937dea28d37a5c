/*
 * Lets the user drag a child along the panel's orientation to reorder it. Every added child gets a
 * drag-start handler. Starting a drag captures the mouse and records each child as a ChromeSlot
 * holding its index and bounds. Each mouse move then shifts the dragged item through its margin.
 * When the item's leading edge crosses another slot's centre, that slot swaps places with the
 * dragged one and its item animates into the new position. On release, the dragged item animates
 * into its final slot; after that, the parent items control is asked to move the item from its
 * initial index to its current index, and all margins are cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Common;
using MaterialDalronexDesign;

namespace ZenreVex.Common
{
		//Supports changing of the direction (Horizontal or Vertical) of the panel.
		public partial class ChromePanel : Panel
		{
				/// <summary>
				/// Holds one entry per child, recorded when a drag starts and kept in current
				/// visual order as slots are swapped.
				/// </summary>
				private List<ChromeSlot> slots;
				private FrameworkElement draggedItem;
				private Point origMouseDownPos;
				/// <summary>
				/// Position of the grab point inside the dragged item; subtracting it from the
				/// mouse position gives the item's left or top edge.
				/// </summary>
				private Point origMousePos;
				private bool isDragging;
				/// <summary>
				/// Mouse position at the previous accepted move, so that each move works with the
				/// step taken since then.
				/// </summary>
				private Point dragPanelOffsetPosition;
				private bool isDropping;

				protected virtual ItemsControl ParentItemsControl
				{
						get
						{
								//find the nearest items control in the visual tree
								DependencyObject parentObj = this;

								// Starts at the panel itself and climbs the visual tree; returns
								// null when no ancestor is an ItemsControl.
								while (parentObj != null)
								{
										if (parentObj is ItemsControl)
												break;

										parentObj = VisualTreeHelper.GetParent(parentObj);
								}

								return parentObj as ItemsControl;
						}
				}

				public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(ChromePanel), new PropertyMetadata(Orientation.Horizontal));
				public Orientation Orientation
				{
						get
						{
								return (Orientation)this.GetValue(OrientationProperty);
						}
						set
						{
								this.SetValue(OrientationProperty, value);
						}
				}

				protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
				{
						base.OnVisualChildrenChanged(visualAdded, visualRemoved);

						if (visualAdded == null)
								return;

						// Each added child becomes a drag source whose start is reported to
						// OnCurrentPanelDragInitiated.
						StartDragEvent.SetEnabled(visualAdded, true);
						StartDragEvent.AddDragInitiatedHandler(visualAdded, OnCurrentPanelDragInitiated);
				}

				protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
				{
						base.OnPreviewMouseLeftButtonUp(e);

						if (isDragging)
						{
								MouseUpActions();
						}
				}

				protected override void OnPreviewMouseMove(MouseEventArgs e)
				{
						base.OnPreviewMouseMove(e);
						MouseMoveActions(e.GetPosition(this));
				}

				void OnCurrentPanelDragInitiated(object sender, RoutedEventArgs eventArgs)
				{
						// Ignored while a drag is already in progress, so a second child cannot
						// start another drag.
						if (!isDragging)
						{
								InitializeDrag(Mouse.GetPosition(this), sender as FrameworkElement);
						}
				}

				void InitializeDrag(Point mouseStartPosition, FrameworkElement dragItem)
				{
						draggedItem = dragItem;

						slots = CreateSlotsList(draggedItem);

						draggedItem.CaptureMouse();

						// Raises the dragged item above its neighbours while it slides over them;
						// MouseUpActions sets it back to 0.
						Panel.SetZIndex(draggedItem, 250);
						origMouseDownPos = mouseStartPosition;
						origMousePos = TranslatePoint(origMouseDownPos, draggedItem);
						dragPanelOffsetPosition = origMouseDownPos;
						isDragging = true;
				}

				void MouseUpActions()
				{
						if (!isDragging)
						{
								return;
						}

						isDropping = true;
						isDragging = false;
						draggedItem.ReleaseMouseCapture();

						// The dragged slot's CurrentIndex is where it was dropped. Its item
						// animates to the margin that GetMarginFromInitialBounds gives, and only
						// after that animation completes is the items control reordered.
						ChromeSlot draggedSlot = slots.First(x => x.IsDragInitiatorSlot);

						AnimateItemMargin(draggedItem, draggedSlot.GetMarginFromInitialBounds()).Completed += (s, e) =>
						{
								Panel.SetZIndex(draggedItem, 0);

								ItemsControlExentensions.MoveItem(ParentItemsControl, draggedSlot.InitialIndex, draggedSlot.CurrentIndex, draggedSlot.Bounds);

								// Margins only offset items from their layout slots during the
								// drag, so all of them are cleared after the move.
								foreach (FrameworkElement child in Children)
								{
										child.Margin = new Thickness();
								}

								isDropping = false;
						};
				}

				void MouseMoveActions(Point currentMousePos)
				{
						if (!isDragging)
						{
								return;
						}

						// Step since the previous accepted move; its sign tells which way the item
						// is travelling.
						double diffX = currentMousePos.X - dragPanelOffsetPosition.X;
						double diffY = currentMousePos.Y - dragPanelOffsetPosition.Y;

						// Current bounds of the dragged item, still including the margin from the
						// previous move, so area's edges are where the item was before this step.
						Rect area = GetSlotActualBounds(draggedItem);
						Thickness newDragMargin = new Thickness();

						if (Orientation == Orientation.Horizontal)
						{
								// Left and right margins of +dx and -dx shift the item by dx
								// without changing its width.
								newDragMargin = new Thickness(currentMousePos.X - origMouseDownPos.X, 0, origMouseDownPos.X - currentMousePos.X, 0);

								// currentMousePos.X - origMousePos.X is the item's new left edge.
								// Moves that would put the item at or past either panel edge are
								// dropped without updating the margin or the previous position.
								if (currentMousePos.X - origMousePos.X <= 0)
								{
										return;
								}

								if (currentMousePos.X + draggedItem.ActualWidth - origMousePos.X >= ActualWidth)
								{
										return;
								}

								double pdRightX = area.TopRight.X;
								double pdLeftX = area.X;

								// Only slots whose centre lies within the dragged item's vertical
								// span, which is its own row, are compared.
								foreach (ChromeSlot slot in slots.Where(x => !x.IsDragInitiatorSlot && x.BoundsCenter.Y >= area.Top && x.BoundsCenter.Y <= area.Bottom).ToList())
								{
										if (diffX > 0)
										{
												// A slot is passed when the dragged item's right
												// edge crosses the slot's centre during this step.
												// For example, right edge 100, step 30 and centre
												// 120 make the slot move left. Moving left tests the
												// left edge in the same way.
												if (pdRightX < slot.BoundsCenter.X && slot.BoundsCenter.X <= pdRightX + diffX)
												{
														MoveRight(slot);
												}
										}
										else if (pdLeftX + diffX <= slot.BoundsCenter.X && slot.BoundsCenter.X < pdLeftX)
										{
												MoveLeft(slot);
										}
								}
						}
						else if (Orientation == Orientation.Vertical)
						{
								newDragMargin = new Thickness(0, currentMousePos.Y - origMouseDownPos.Y, 0, origMouseDownPos.Y - currentMousePos.Y);

								if (currentMousePos.Y - origMousePos.Y <= 0)
								{
										return;
								}

								if (currentMousePos.Y + draggedItem.ActualHeight - origMousePos.Y >= ActualHeight)
								{
										return;
								}

								double top = area.Y;
								double bottom = area.BottomRight.Y;

								// Same crossing test using the top and bottom edges; no row filter
								// applies here.
								foreach (ChromeSlot slot in slots.Where(x => !x.IsDragInitiatorSlot).ToList())
								{
										if (diffY > 0)
										{
												if (bottom < slot.BoundsCenter.Y && slot.BoundsCenter.Y <= bottom + diffY)
												{
														MoveUp(slot);
												}
										}
										else if (top + diffY <= slot.BoundsCenter.Y && slot.BoundsCenter.Y < top)
										{
												MoveDown(slot);
										}
								}
						}

						draggedItem.Margin = newDragMargin;
						dragPanelOffsetPosition = currentMousePos;
				}

				List<ChromeSlot> CreateSlotsList(FrameworkElement draggedItem)
				{
						var tmpItems = new List<ChromeSlot>();

						int i = 0;
						foreach (FrameworkElement item in Children)
						{
								// Every entry in Children gets a slot, in order, with its current
								// bounds stored twice: Bounds changes as slots swap, while
								// InitialBounds stays fixed as the reference for margins.
								var slot = new ChromeSlot
								{
										InitialIndex = i,
										CurrentIndex = i,
										Bounds = GetSlotActualBounds(item),
										InitialBounds = GetSlotActualBounds(item),
										IsDragInitiatorSlot = object.Equals(item, draggedItem),
										Item = item
								};

								tmpItems.Add(slot);

								i++;
						}

						return tmpItems;
				}

				/// <summary>
				/// Used while dragging left: the passed slot moves one place right, swapping with
				/// the next slot in the list. For example, if the passed slot is at X = 0 and the
				/// next slot is 100 wide, the next slot's bounds move to X = 0 and the passed
				/// slot's bounds move to X = 100.
				/// </summary>
				void MoveLeft(ChromeSlot movingSlot)
				{
						movingSlot.CurrentIndex++;

						int cpIndx = slots.IndexOf(movingSlot);
						ChromeSlot overlappedSlot = slots[cpIndx + 1];

						overlappedSlot.CurrentIndex--;
						slots.Remove(movingSlot);
						slots.Insert(cpIndx + 1, movingSlot);

						double diff = movingSlot.Bounds.X;
						overlappedSlot.Bounds = new Rect(diff, overlappedSlot.Bounds.Y, overlappedSlot.Bounds.Width, overlappedSlot.Bounds.Height);

						movingSlot.Bounds = new Rect(diff + overlappedSlot.Bounds.Width, movingSlot.Bounds.Y, movingSlot.Bounds.Width, movingSlot.Bounds.Height);

						// Only the passed item is animated; the dragged item follows the mouse
						// through its own margin.
						AnimateItemMargin(movingSlot.Item, movingSlot.GetMarginFromInitialBounds());
				}

				/// <summary>
				/// Mirror of MoveLeft for dragging right: the passed slot takes the previous list
				/// position and that slot's X, and the previous slot is pushed right by the passed
				/// slot's width.
				/// </summary>
				void MoveRight(ChromeSlot movingSlot)
				{
						movingSlot.CurrentIndex--;

						int mvIndx = slots.IndexOf(movingSlot);
						ChromeSlot overlappedSlot = slots[mvIndx - 1];

						overlappedSlot.CurrentIndex++;
						slots.Remove(movingSlot);
						slots.Insert(mvIndx - 1, movingSlot);

						double diff = overlappedSlot.Bounds.X;
						overlappedSlot.Bounds = new Rect(diff + movingSlot.Bounds.Width, overlappedSlot.Bounds.Y, overlappedSlot.Bounds.Width, overlappedSlot.Bounds.Height);

						movingSlot.Bounds = new Rect(diff, movingSlot.Bounds.Y, movingSlot.Bounds.Width, movingSlot.Bounds.Height);

						AnimateItemMargin(movingSlot.Item, movingSlot.GetMarginFromInitialBounds());
				}

				/// <summary>
				/// Vertical counterpart of MoveRight, working with Y and heights while the item is
				/// dragged down.
				/// </summary>
				void MoveUp(ChromeSlot movingSlot)
				{
						movingSlot.CurrentIndex--;

						int mvIndx = slots.IndexOf(movingSlot);
						ChromeSlot overlappedSlot = slots[mvIndx - 1];
						overlappedSlot.CurrentIndex++;
						slots.Remove(movingSlot);
						slots.Insert(mvIndx - 1, movingSlot);

						double diffY = overlappedSlot.Bounds.Y;
						overlappedSlot.Bounds = new Rect(overlappedSlot.Bounds.X, diffY + movingSlot.Bounds.Height, overlappedSlot.Bounds.Width, overlappedSlot.Bounds.Height);

						movingSlot.Bounds = new Rect(movingSlot.Bounds.X, diffY, movingSlot.Bounds.Width, movingSlot.Bounds.Height);

						AnimateItemMargin(movingSlot.Item, movingSlot.GetMarginFromInitialBounds());
				}

				/// <summary>
				/// Vertical counterpart of MoveLeft, used while the item is dragged up.
				/// </summary>
				void MoveDown(ChromeSlot movingSlot)
				{
						movingSlot.CurrentIndex++;

						int mvIndx = slots.IndexOf(movingSlot);
						ChromeSlot overlappedSlot = slots[mvIndx + 1];

						overlappedSlot.CurrentIndex--;
						slots.Remove(movingSlot);
						slots.Insert(mvIndx + 1, movingSlot);

						double diffY = movingSlot.Bounds.Y;
						overlappedSlot.Bounds = new Rect(overlappedSlot.Bounds.X, diffY, overlappedSlot.Bounds.Width, overlappedSlot.Bounds.Height);
						movingSlot.Bounds = new Rect(movingSlot.Bounds.X, diffY + overlappedSlot.Bounds.Height, movingSlot.Bounds.Width, movingSlot.Bounds.Height);

						AnimateItemMargin(movingSlot.Item, movingSlot.GetMarginFromInitialBounds());
				}

				FrameworkElement GetClickedElement(MouseButtonEventArgs e)
				{
						// Climbs from the element that was hit until it reaches a direct child of
						// this panel; returns null if it runs out of parents first.
						DependencyObject obj = e.OriginalSource as DependencyObject;

						while (obj != null)
						{
								if (Children.Contains(obj as UIElement))
										break;

								obj = VisualTreeHelper.GetParent(obj);
						}

						return obj as FrameworkElement;
				}

				Rect GetSlotActualBounds(FrameworkElement item)
				{
						// Layout slot shifted by the current left and top margin, keeping the
						// slot's width and height, so during a drag the bounds follow the margin
						// offset.
						Rect bounds = LayoutInformation.GetLayoutSlot(item);
						return new Rect(bounds.Left + item.Margin.Left, bounds.Top + item.Margin.Top, bounds.Width, bounds.Height);
				}

				AnimationTimeline AnimateItemMargin(FrameworkElement item, Thickness newMargin)
				{
						// FillBehavior.Stop releases the animated value when the animation ends,
						// so the margin that lasts is the local value set by the callback passed
						// to Animate. The timeline is returned so callers can attach to Completed.
						var verticalAnimation = new ThicknessAnimation
						{
								To = newMargin,
								Duration = TimeSpan.FromMilliseconds(250),
								FillBehavior = FillBehavior.Stop,
								EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseInOut }
						};

						item.Animate(FrameworkElement.MarginProperty, verticalAnimation, () => item.Margin = newMargin);
						return verticalAnimation;
				}
		}
}
