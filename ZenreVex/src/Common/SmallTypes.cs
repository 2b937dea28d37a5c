using System;
using System.Windows;
using ProtoBuf;

namespace ZenreVex.Common
{
	/// <summary>
	/// A change of a rectangle: move by X, Y and resize by Width, Height.
	/// </summary>
	public class DeltaSize
	{
		public DeltaSize(double x, double y, double width, double height)
		{
			X = x;
			Y = y;
			Width = width;
			Height = height;
		}

		public double X { get; set; }

		public double Y { get; set; }

		public double Width { get; set; }

		public double Height { get; set; }

		public DeltaSize GetMultiplied(double factor) => new DeltaSize(X * factor, Y * factor, Width * factor, Height * factor);
	}

	/// <summary>
	/// A table size in cells.
	/// </summary>
	[ProtoContract]
	public class TableSize
	{
		public TableSize() { }

		public TableSize(int columns, int rows)
		{
			Columns = columns;
			Rows = rows;
		}

		[ProtoMember(1)]
		public int Columns { get; set; }

		[ProtoMember(2)]
		public int Rows { get; set; }
	}

	public class TableSizeEventArgs : EventArgs
	{
		public TableSize TableSize { get; set; }
	}

	/// <summary>
	/// An item of a ChromePanel during a drag: where it started and where it now is.
	/// </summary>
	public class ChromeSlot
	{
		public int InitialIndex { get; set; }

		public int CurrentIndex { get; set; }

		public Rect InitialBounds { get; set; }

		public Rect Bounds { get; set; }

		public bool IsDragInitiatorSlot { get; set; }

		public FrameworkElement Item { get; set; }

		public Point BoundsCenter => new Point(Bounds.X + Bounds.Width / 2, Bounds.Y + Bounds.Height / 2);

		/// <summary>
		/// The margin that shows the item at Bounds while the layout still places it at InitialBounds.
		/// </summary>
		public Thickness GetMarginFromInitialBounds() =>
			new Thickness(Bounds.X - InitialBounds.X, Bounds.Y - InitialBounds.Y, InitialBounds.X - Bounds.X, InitialBounds.Y - Bounds.Y);
	}
}
