/*
 * Turns a hand-hit test record into a hand view for display, passing its hand and matched player
 * plus fixed values for the other view arguments.
 */
using System;
using System.Globalization;
using Common;
using ZenreVex.DataView;

namespace ZenreVex.FilterEditor {
	public class HandHitedTestToHandViewConverter : MarkupConverter {
		#region Overrides

		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			HandHitedTest handHitedTest = (HandHitedTest)value;
			return new HandView(handHitedTest.Hand, handHitedTest.HitedPlayer, null, null, true, true);
		}

		#endregion
	}
}
