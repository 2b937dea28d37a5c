/*
 * Places HUD origins for seats around an ellipse in relative table coordinates. Seat 0 gets a
 * fixed point. For example, seat 1 gets angle 90, where cos is near 0 and r is near 0.68, which
 * gives X≈0.45 and Y≈0.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;

namespace ZenreVex.Hud
{
	public class HudOriginsProvider
	{
		#region Methods

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Point GetOrigin(int seatNmb, int tableSize)
		{
			if (seatNmb == 0)
			{
				return new Point(0.607940446650124, 0.051457975986277875);
			}
			var point = new Point();
			double a = 1;
			double b = 0.68;
			var d = Math.Sqrt(1 - Math.Pow(b / a, 2));
			var angle = 90 - GetPlayerAngle(seatNmb, tableSize);
			var cos = Math.Cos(6.28 * angle / 360);
			var sin = Math.Sin(6.28 * angle / 360);
			// Polar radius of the ellipse at that angle, measured from its centre.
			var r = b / Math.Sqrt(1 - Math.Pow(d, 2) * Math.Pow(cos, 2));
			point.X = ((r * cos + a) / 2) * 0.9;
			point.Y = (1 - (r * sin + b) / 2 * a / b) * 0.8;
			return point;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static double GetPlayerAngle(int seatNmb, int tableSize)
		{
			// Seat 1 is at 0°, and each later seat adds 360/tableSize. A tableSize of 0 throws
			// DivideByZeroException.
			return 360 / tableSize * (seatNmb - 1);
		}

		#endregion
	}
}
