/*
 * Plain holder for a grid row's height, unit and minimum height, turned into a WPF RowDefinition
 * on demand.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
	public class RowDefinitionLogical
	{
		public double Height;
		public GridUnitType GridUnitType;
		public double MinHeight;

		public RowDefinition ToRowDefinition()
		{
			return new RowDefinition() {Height = new GridLength(Height, GridUnitType), MinHeight = MinHeight};
		}
	}
}
