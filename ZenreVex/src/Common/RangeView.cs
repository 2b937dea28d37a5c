/*
 * Declares a control type that adds no members to the base Control.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
	public class RangeView : Control
	{
	}
}
