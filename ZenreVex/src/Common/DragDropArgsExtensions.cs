/*
 * Gets typed drag data out of a WPF drag event by unwrapping its DragInfo payload, and returns
 * default when there is none.
 */
using System.Windows;
using Common;

namespace ZenreVex.Common
{
	public static class DragDropArgsExtensions
	{
		#region Методы

		public static T GetDragData<T>(this DragEventArgs args)
		{
			var dragInfo = args.Data.GetData(typeof (DragInfo))?.Cast<DragInfo>();
			if (dragInfo != null)
				return dragInfo.GetData<T>();

			return default(T);
		}

		#endregion
	}
}
