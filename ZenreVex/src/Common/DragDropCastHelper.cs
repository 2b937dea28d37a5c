using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ZenreVex.Common
{
	/// <summary>
	/// Builds the DragInfo of a drag source and hands it to the IDropReceiver&lt;T&gt; of a target
	/// whose T matches one of the dragged objects (or the DragInfo itself).
	/// </summary>
	public static class DragDropCastHelper
	{
		public static DragInfo GetDragData(object source)
		{
			var info = new DragInfo { Datas = new Dictionary<Type, object>() };
			if (source is IMultipleDragSource multiple)
				multiple.GetDragDatas().ForEach(info.AddDataAndCast);
			else if (source is IDragSource single)
				info.AddDataAndCast(single.GetDragData());
			return info.Datas.Count > 0 ? info : null;
		}

		public static bool CanDrop(object target, DragInfo info) =>
			GetReceivers(target, info).Any(x => (bool)x.Item1.GetMethod("OnDragOver").Invoke(target, new[] { x.Item2 }));

		public static void Drop(object target, DragInfo info)
		{
			var receiver = GetReceivers(target, info).FirstOrDefault(x => (bool)x.Item1.GetMethod("OnDragOver").Invoke(target, new[] { x.Item2 }));
			receiver?.Item1.GetMethod("Receive").Invoke(target, new[] { receiver.Item2 });
		}

		private static IEnumerable<Tuple<Type, object>> GetReceivers(object target, DragInfo info)
		{
			if (target == null)
				yield break;
			foreach (var receiver in target.GetType().GetInterfaces().Where(x => x.IsGenericType && x.GetGenericTypeDefinition() == typeof(IDropReceiver<>)))
			{
				var dataType = receiver.GetGenericArguments()[0];
				var data = dataType.IsInstanceOfType(info) ? info : info.Datas.Values.FirstOrDefault(dataType.IsInstanceOfType);
				if (data != null)
					yield return Tuple.Create(receiver, data);
			}
		}
	}
}
