/*
 * Plain holder for a grid column's width, unit and minimum width, turned into a WPF
 * ColumnDefinition on demand.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
	public class ColumnDefinitionLogical
	{
		public double Width;
		public double MinWidth;
		public GridUnitType GridUnitType;

		public ColumnDefinition ToColumnDefinition()
		{
			return new ColumnDefinition() {Width = new GridLength(Width, GridUnitType), MinWidth = MinWidth};
		}
	}
}
