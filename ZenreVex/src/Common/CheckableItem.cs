/*
 * Wraps a value of type T with a checked flag. IsCheckedChanged fires, passing the wrapper itself,
 * only when the flag actually changes. Setting Item raises nothing.
 */
using System;

namespace ZenreVex.Common
{
	public class CheckableItem<T>
	{
		private bool isChecked;

		private T item;

		public event Action<CheckableItem<T>> IsCheckedChanged;

		public bool IsChecked
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return isChecked;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				// Setting the current value returns here, so listeners fire only on a real change.
				if (isChecked == value)
				{
					return;
				}
				isChecked = value;
				// The handler is copied to a local, so an unsubscribe between the null check and
				// the call cannot cause a call on null.
				Action<CheckableItem<T>> action = IsCheckedChanged;
				if (action != null)
				{
					action(this);
				}
			}
		}

		public T Item
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return item;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				item = value;
			}
		}
	}
}
