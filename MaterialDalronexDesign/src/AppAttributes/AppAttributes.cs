/*
 * Defines an internal attribute that holds three boolean flags and a text label, plus an interface
 * for controls that move an item between indexes. The attribute's properties only store and return
 * their backing fields.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
namespace AppAttributes
{
	/// <summary>
	/// AllowMultiple lets one target carry several instances of this attribute, and Inherited =
	/// false keeps it off derived classes and overriding members.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Parameter | AttributeTargets.Delegate, AllowMultiple = true, Inherited = false), ComVisible(true)]
	internal sealed class OptionsAttribute : Attribute
	{
		private bool isEnabled;

		private bool isRecursive;

		private bool isStrippable;

		private string label;

		public bool IsEnabled
		{
			// NoInlining keeps each accessor a real call instead of letting the JIT inline it.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.isEnabled;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.isEnabled = value;
			}
		}

		public bool IsRecursive
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.isRecursive;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.isRecursive = value;
			}
		}

		public string Label
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.label;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.label = value;
			}
		}

		public bool IsStrippable
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.isStrippable;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.isStrippable = value;
			}
		}

		/// <summary>
		/// Both methods are static, so each returns a constant that does not depend on any
		/// attribute instance.
		/// </summary>
		internal static bool AlwaysTrue()
		{
			return true;
		}

		internal static bool AlwaysFalse()
		{
			return false;
		}
	}
}
namespace MaterialDalronexDesign
{
	public interface IMaterialItemsControl
	{
		/// <summary>
		/// finalSlotBounds is a WPF Rect for the item's final slot, and no index range is enforced
		/// here.
		/// </summary>
		void MoveItem(int fromIndex, int toIndex, global::System.Windows.Rect finalSlotBounds);
	}
}
