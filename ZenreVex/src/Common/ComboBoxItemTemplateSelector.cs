/*
 * Chooses a combo box item template: the item that is the parent ComboBox's SelectedItem gets
 * SelectedItemTemplate, and every other item gets ItemTemplate.
 */
using System.Windows;
using System.Windows.Controls;
using Common;

namespace ZenreVex.Common
{
	public class ComboBoxItemTemplateSelector : DataTemplateSelector
	{
		public DataTemplate SelectedItemTemplate { get; set; }

		public DataTemplate ItemTemplate { get; set; }

		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			var comboBox = global::Common.UIElementExtensions.FindParent<ComboBox>(container);
			// Both the missing-ComboBox case and the reference comparison fall back to
			// ItemTemplate.
			if (comboBox != null && comboBox.SelectedItem == item)
				return SelectedItemTemplate;
			return ItemTemplate;
		}
	}
}
