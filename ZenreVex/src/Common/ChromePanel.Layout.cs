/*
 * Lays out the children either stacked top to bottom or, horizontally, wrapped into rows of equal
 * height that each span the full width. The measure pass counts rows greedily and stores the row
 * count, visible child count and tallest height in fields that the arrange pass reads afterwards,
 * so arrange depends on a preceding measure over the same children. When there are several rows,
 * arrange moves items between rows to even out the free space, widens every item so each row is
 * filled, and rotates the rows so that the row holding the selected child ends up at the bottom.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace ZenreVex.Common
{
		//Supports changing of the direction (Horizontal or Vertical) of the panel.
		public partial class ChromePanel
		{
				//number of rows found by the last measure pass.
				int _rows = 0;

				/// <summary>
				/// Number of non-collapsed children seen by the last measure; GetMaxWidths sizes
				/// its array with it, and ArrangeHorizontal uses it to recognise the last item.
				/// </summary>
				int _visibleItemCountForLayout = 0;

				//height of the tallest visible child, used as the row height.
				double _maxItemHeight = 0;

				/// <summary>
				/// Horizontal measure wraps like text. A child starts a new row when adding it
				/// would pass constraint.Width and the current row already holds an item, so an
				/// oversized child still gets a row of its own. For example, width 300 and children
				/// 120, 120, 120 give rows of 240 and 120, so _rows is 2 and the result is 240 wide
				/// and 2 × _maxItemHeight tall. An infinite width never wraps. Vertical measure
				/// keeps _rows at 1 and sums the heights under the widest child.
				/// </summary>
				protected override Size MeasureOverride(Size constraint)
				{
						Size size = new Size();

						_rows = 1;
						_visibleItemCountForLayout = 0;
						_maxItemHeight = 0;

						if (Orientation == Orientation.Horizontal)
						{
								int itemsInRow = 0;
								double rowWidth = 0;
								double maxRowWidth = 0;

								foreach (UIElement element in InternalChildren)
								{
										if (element.Visibility == Visibility.Collapsed)
												continue;

										_visibleItemCountForLayout++;
										element.Measure(constraint);

										Size ds = GetSize(element);

										if (_maxItemHeight < ds.Height)
												_maxItemHeight = ds.Height;

										if (rowWidth + ds.Width > constraint.Width && itemsInRow > 0)
										{
												//new row
												if (maxRowWidth < rowWidth)
														maxRowWidth = rowWidth;

												rowWidth = ds.Width;
												itemsInRow = 1;
												_rows++;
												continue;
										}

										rowWidth += ds.Width;
										itemsInRow++;
								}

								if (maxRowWidth < rowWidth)
										maxRowWidth = rowWidth;

								size.Height = _maxItemHeight * _rows;
								// The reported width is capped at the available width, even when a
								// single child is wider.
								size.Width = maxRowWidth < constraint.Width ? maxRowWidth : constraint.Width;
						}
						else if (Orientation == Orientation.Vertical)
						{
								foreach (UIElement element in InternalChildren)
								{
										if (element.Visibility == Visibility.Collapsed)
												continue;

										_visibleItemCountForLayout++;
										element.Measure(constraint);

										Size ds = GetSize(element);

										if (size.Width < ds.Width)
												size.Width = ds.Width;

										size.Height += ds.Height;
								}
						}

						return size;
				}

				protected override Size ArrangeOverride(Size arrangeSize)
				{
						if (Orientation == Orientation.Horizontal)
								ArrangeHorizontal(arrangeSize);
						else
								ArrangeVertical(arrangeSize);

						return arrangeSize;
				}

				/// <summary>
				/// Returning null applies no layout clip, so children that margins have pushed out
				/// of their slots are still drawn.
				/// </summary>
				protected override Geometry GetLayoutClip(Size layoutSlotSize)
				{
						return null;
				}

				//the desired size of an element without its margin.
				Size GetSize(UIElement element)
				{
						Thickness margin = (Thickness)element.GetValue(MarginProperty);
						Size size = new Size();

						// DesiredSize includes the margin, so the margin is subtracted back out
						// and the result is clamped at zero; for example, desired width 100 with
						// margins 5 and 5 gives 90.
						size.Height = Math.Max(0.0, element.DesiredSize.Height - margin.Top - margin.Bottom);
						size.Width = Math.Max(0.0, element.DesiredSize.Width - margin.Left - margin.Right);

						return size;
				}

				//collects the width of every visible child, without its margin.
				private double[] GetMaxWidths()
				{
						// Indexed in visible child order, the same order ArrangeHorizontal counts
						// with visibleIndex. Its length comes from the last measure.
						double[] widths = new double[_visibleItemCountForLayout];
						int i = 0;

						foreach (UIElement element in InternalChildren)
						{
								if (element.Visibility == Visibility.Collapsed)
										continue;

								Size ds = GetSize(element);

								widths[i] = ds.Width;
								i++;
						}

						return widths;
				}

				//distributes the items over the rows so that the free space per item is balanced,
				//widens the items to fill their rows and returns the index of the last item of every row but the last.
				int[] CalculateRows(double maxWidth, double[] widths)
				{
						double bestScore = 0;
						int count = widths.Length;
						int lastRow = _rows - 1;

						double rowWidth = 0;
						int itemsInRow = 0;

						// rowEnds has one entry per row break, _rows - 1 in all, based on the
						// count made by measure.
						int[] rowEnds = new int[lastRow];
						int[] bestRowEnds = new int[lastRow];
						int[] rowItemCounts = new int[_rows];
						double[] rowWidths = new double[_rows];
						double[] rowSpaces = new double[_rows];
						double[] bestRowSpaces = new double[_rows];

						int currentRow = 0;

						// This greedy pass uses the same wrap rule as measure. For each row it
						// records the width, the item count, the free space per item and the index
						// of the row's last item. Zero-width items do not add to the item count.
						for (int i = 0; i < count; i++)
						{
								if (rowWidth + widths[i] > maxWidth && itemsInRow > 0)
								{
										//new row
										rowWidths[currentRow] = rowWidth;
										rowItemCounts[currentRow] = itemsInRow;

										double space = Math.Max(0, (maxWidth - rowWidth) / itemsInRow);
										rowSpaces[currentRow] = space;
										rowEnds[currentRow] = i - 1;

										if (bestScore < space)
												bestScore = space;

										currentRow++;

										rowWidth = widths[i];
										itemsInRow = 1;
										continue;
								}

								rowWidth += widths[i];

								if (widths[i] != 0)
										itemsInRow++;
						}

						// If everything fit on one row, there are no breaks and the widths are
						// left unchanged.
						if (currentRow == 0)
								return new int[0];

						rowWidths[currentRow] = rowWidth;
						rowItemCounts[currentRow] = itemsInRow;

						double lastSpace = (maxWidth - rowWidth) / itemsInRow;
						rowSpaces[currentRow] = lastSpace;

						if (bestScore < lastSpace)
								bestScore = lastSpace;

						rowEnds.CopyTo(bestRowEnds, 0);
						rowSpaces.CopyTo(bestRowSpaces, 0);

						// Balancing loop: the last item of the row above is repeatedly moved into
						// the row with the most free space per item. The loop stops when that row
						// is the first row, when no row has positive space, or when the item would
						// not fit. The layout whose largest per-item space is smallest is kept.
						// Example: width 300 and widths 100, 100, 100, 50 give greedy spaces of 0
						// and 250. Moving one 100 gives 50 and 75, which is kept. Moving another
						// gives 200 and about 16.7, which is worse. Row 0 is then the widest and
						// the loop ends.
						while (true)
						{
								//the row with the most free space per item pulls the last item of the row before it.
								int widestRow = 0;
								double maxSpace = 0;

								for (int r = 0; r < _rows; r++)
								{
										if (maxSpace < rowSpaces[r])
										{
												maxSpace = rowSpaces[r];
												widestRow = r;
										}
								}

								if (widestRow == 0)
										break;

								int previousRow = widestRow - 1;
								double movedWidth = widths[rowEnds[previousRow]];

								rowWidths[widestRow] += movedWidth;

								// The loop exits before any counts change, and the best layout is
								// held in separate arrays, so the width already added here does no
								// harm.
								if (rowWidths[widestRow] > maxWidth)
										break;

								rowEnds[previousRow]--;
								rowItemCounts[widestRow]++;
								rowWidths[previousRow] -= movedWidth;
								rowItemCounts[previousRow]--;

								rowSpaces[previousRow] = (maxWidth - rowWidths[previousRow]) / rowItemCounts[previousRow];
								rowSpaces[widestRow] = (maxWidth - rowWidths[widestRow]) / rowItemCounts[widestRow];

								double score = 0;

								for (int r = 0; r < _rows; r++)
								{
										if (score < rowSpaces[r])
												score = rowSpaces[r];
								}

								if (score < bestScore)
								{
										bestScore = score;
										rowEnds.CopyTo(bestRowEnds, 0);
										rowSpaces.CopyTo(bestRowSpaces, 0);
								}
						}

						// Each item gains its row's free space, so the items in a row add up to
						// maxWidth; in the example above the widths become 150, 150 | 175, 125.
						int row = 0;

						for (int i = 0; i < count; i++)
						{
								widths[i] += bestRowSpaces[row];

								if (row < lastRow && bestRowEnds[row] == i)
										row++;
						}

						return bestRowEnds;
				}

				//arranges the children into rows; the row of the selected child is placed at the bottom.
				void ArrangeHorizontal(Size arrangeSize)
				{
						// With a single row nothing is recalculated: rowEnds stays empty, force is
						// never set, and the children sit left to right at their natural widths at
						// Y = 0.
						bool shouldCalculateRows = _rows > 1;

						int selectedRow = 0;
						int[] rowEnds = new int[0];

						Vector vector = new Vector();
						double[] maxWidths = GetMaxWidths();

						if (shouldCalculateRows)
						{
								rowEnds = CalculateRows(arrangeSize.Width, maxWidths);
								selectedRow = GetSelectedRow(rowEnds);

								if (Orientation == Orientation.Horizontal)
								{
										// Drawing starts below the rows that follow the selected
										// row. For example, with 3 rows and row 1 selected, row 0
										// starts at Y = h, row 1 lands at 2h (the bottom), and Y
										// then wraps to 0 for row 2.
										vector.Y = (_rows - 1 - selectedRow) * _maxItemHeight;
								}
						}

						int visibleIndex = 0;
						int row = 0;

						foreach (UIElement element in InternalChildren)
						{
								if (element.Visibility == Visibility.Collapsed)
										continue;

								// The last item of each row, and the last visible item, are
								// stretched to the remaining width so that each row ends flush
								// with arrangeSize.Width.
								bool force = shouldCalculateRows &&
										(row < rowEnds.Length && rowEnds[row] == visibleIndex || visibleIndex == _visibleItemCountForLayout - 1);
								Size firstArrange = new Size(maxWidths[visibleIndex], _maxItemHeight);

								if (force)
								{
										firstArrange.Width = arrangeSize.Width - vector.X;
								}

								element.Arrange(new Rect(vector.X, vector.Y, firstArrange.Width, firstArrange.Height));

								vector.X += firstArrange.Width;

								if (force)
								{
										// After the selected row, which sits at the bottom,
										// drawing wraps back to the top.
										if (row == selectedRow && Orientation == Orientation.Horizontal)
										{
												vector.Y = 0;
										}
										else
										{
												vector.Y += _maxItemHeight;
										}

										vector.X = 0;
										row++;
								}

								visibleIndex++;
						}
				}

				//stacks the children vertically.
				void ArrangeVertical(Size arrangeSize)
				{
						double posY = 0;

						foreach (UIElement element in InternalChildren)
						{
								if (element.Visibility == Visibility.Collapsed)
										continue;

								Size ds = GetSize(element);

								// Each child gets the full width and its own margin-free height,
								// placed one under another.
								element.Arrange(new Rect(0, posY, arrangeSize.Width, ds.Height));
								posY += ds.Height;
						}
				}

				//finds the row that holds the selected child.
				int GetSelectedRow(int[] rowEnds)
				{
						int row = 0;
						int index = 0;

						// Walks the visible children in the same order as ArrangeHorizontal,
						// advancing one row at each boundary in rowEnds, and returns the row of
						// the first child whose Selector.IsSelected is true.
						if (rowEnds.Length != 0)
						{
								foreach (UIElement element in InternalChildren)
								{
										if (element.Visibility == Visibility.Collapsed)
												continue;

										if ((bool)element.GetValue(Selector.IsSelectedProperty))
										{
												return row;
										}

										if (row < rowEnds.Length && rowEnds[row] == index)
												row++;

										index++;
								}
						}

						// With no selected child or no row breaks, horizontal layout falls back to
						// the last row, which makes ArrangeHorizontal start at Y = 0 and keep the
						// rows in order.
						if (Orientation == Orientation.Horizontal)
								row = _rows - 1;

						return row;
				}
		}
}
