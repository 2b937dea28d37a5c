using System.Collections.Generic;
using System.Windows;

namespace ZenreVex.Common
{
	/// <summary>
	/// A drop target for data of type T: OnDragOver tells whether it accepts the data.
	/// </summary>
	public interface IDropReceiver<T>
	{
		bool OnDragOver(T data);

		void Receive(T data);
	}

	public interface IDragSource
	{
		object GetDragData();
	}

	public interface IMultipleDragSource
	{
		List<object> GetDragDatas();
	}

	/// <summary>
	/// Drag data that changes with the element it is dragged over.
	/// </summary>
	public interface IDependsOnDropTarget
	{
		void OnDragOver(FrameworkElement dropTarget);
	}

	/// <summary>
	/// Told of a resize or move drag on a view (thumb changes in pixels, and the dragged edge).
	/// </summary>
	public interface IDragObserverViewModel
	{
		void OnDragStarted(double actualWidth, double actualHeight);

		void OnDragDelta(double horizontalChange, double verticalChange, HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment);

		void OnDragCompleted();
	}

	public interface IDragObserver
	{
		void OnDragStarted();

		void OnDragDelta();

		void OnDragCompleted();
	}
}
