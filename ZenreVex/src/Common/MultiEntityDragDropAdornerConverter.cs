using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common;
namespace ZenreVex.Common
{
	public class MultiEntityDragDropAdornerConverter : MarkupConverter
	{
		#region Свойства

		/// <summary>
		/// Шаблон адорнера, описывающий перетаскивание элемента/элементов.
		/// </summary>
		public DataTemplate EntityTemplate { get; set; }

		/// <summary>
		/// Шаблон адорнера, описывающий перетаскивание нескольких элементов.
		/// </summary>
		public DataTemplate MultiSelectionTemplate { get; set; }

		#endregion

		#region Методы

		/// <summary>
		/// Преобразовать объект.
		/// </summary>
		/// <param name="value">Значение.</param>
		/// <param name="targetType">Целевой тип.</param>
		/// <param name="parameter">Параметр.</param>
		/// <param name="culture">Язык.</param>
		/// <returns>Результат.</returns>
		public override object Convert(object value, System.Type targetType, object parameter,
			System.Globalization.CultureInfo culture)
		{
			// Picks EntityTemplate as soon as any drag data is a list of zero or one items;
			// otherwise MultiSelectionTemplate is used.
			return value.Cast<IMultipleDragSource>().GetDragDatas().Any(o => o is IList && o.Cast<IList>().Count <= 1) ? EntityTemplate : MultiSelectionTemplate;
		}

		#endregion
	}
}
