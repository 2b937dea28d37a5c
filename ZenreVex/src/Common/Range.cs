/*
 * Closed numeric interval [Left, Right] that allows infinite ends, serializable by both .NET and
 * protobuf. It supports tolerant containment, overlap and equality checks, in-place scaling, and
 * text output or parsing.
 */
using System;
using System.Globalization;
using System.Linq;
using Common;
using ProtoBuf;


namespace ZenreVex.Common
{
	[Serializable]
	[ProtoContract]
	public partial class Range : IEquatable<Range>, IEquatable<string>
	{
		/// <summary>
		/// These shared instances are mutable and Multiple changes its target in place, whereas
		/// ZeroToInf, InfToInf and ZeroTo100 build a new object on each access.
		/// </summary>
		[NonSerialized]
		public static Range ZeroToInfInstance = new Range(0.0, double.PositiveInfinity);
		[NonSerialized]
		public static Range ZeroTo100Instance = new Range(0.0, 100.0);

		[ProtoMember(1, IsRequired = true)]
		public double Left { get; set; }

		[ProtoMember(2, IsRequired = true)]
		public double Right { get; set; }

		public Range()
		{
		}

		public Range(double left, double right)
		{
			Left = left;
			Right = right;
		}

		public double Width => Right - Left;

		public static Range ZeroToInf => new Range(0.0, double.PositiveInfinity);

		public static Range InfToInf => new Range(double.NegativeInfinity, double.PositiveInfinity);

		public static Range ZeroTo100 => new Range(0.0, 100.0);

		public bool Contains(double x, double tolerance = 0.0)
		{
			// Tolerance widens both ends: [0, 10] contains 10.05 with tolerance 0.1.
			return this.Left - tolerance <= x && x <= this.Right + tolerance;
		}

		public bool Contains(Range range, double tolerance = 0.0)
		{
			return this.Contains(range.Left, tolerance) && this.Contains(range.Right, tolerance);
		}

		public bool Intersect(Range other, double tolerance = 0.0)
		{
			return IntervalExtensions.IsRangesIntersect(this.Left, this.Right, other.Left, other.Right, tolerance);
		}

		public bool IsZeroToInf => Math.Abs(Left) < 1e-05 && double.IsPositiveInfinity(Right);

		public bool IsFrom2To10 => global::Common.DoubleExtensions.IsAlmostEqual(Left, 2.0) && global::Common.DoubleExtensions.IsAlmostEqual(Right, 10.0);

		public bool IsFrom0To100 => global::Common.DoubleExtensions.IsAlmostEqual(Left, 0.0) && global::Common.DoubleExtensions.IsAlmostEqual(Right, 100.0);

		public bool IsInfToInf => double.IsNegativeInfinity(Left) && double.IsPositiveInfinity(Right);

		/// <summary>
		/// True when this range covers other, with tolerance widening this range: [0, 10] overlaps
		/// [2, 5].
		/// </summary>
		public bool Overlaps(Range other, double tolarance = 0.0)
		{
			return Left - tolarance <= other.Left && Right + tolarance >= other.Right;
		}

		public bool IsOverlappedBy(Range other, double tolerance = 0.0)
		{
			return other.Overlaps(this, tolerance);
		}

		public bool Equals(Range other)
		{
			// Ends match within 1e-4, and equal infinities are handled separately because infinity
			// minus infinity is NaN and fails the Abs check.
			return (Math.Abs(other.Left - Left) < 0.0001 || double.IsNegativeInfinity(other.Left) && double.IsNegativeInfinity(Left)) &&
				   (Math.Abs(other.Right - Right) < 0.0001 || double.IsPositiveInfinity(other.Right) && double.IsPositiveInfinity(Right));
		}

		public override bool Equals(object obj) => obj is Range && Equals(obj as Range);

		/// <summary>
		/// Scales this object itself and returns it, with each end rounded through Rounded(8): [1,
		/// 3].Multiple(2) becomes [2, 6].
		/// </summary>
		public Range Multiple(double k)
		{
			Left = (Left * k).Rounded(8);
			Right = (Right * k).Rounded(8);
			return this;
		}

		public Range Divide(double k)
		{
			// Dividing by 4 multiplies by 0.25.
			return Multiple(1.0 / k);
		}

		public Range Clone()
		{
			return new Range
			{
				Left = Left,
				Right = Right
			};
		}

		public string GetDescription(string valueName, int pointNumbers = 2)
		{
			// An infinite right end gives "x ≥ 0" for [0, ∞]; otherwise the form is "0 ≤ x ≤ 100".
			if (double.IsPositiveInfinity(Right))
			{
				return string.Format("{0} ≥ {1}", valueName, Left.Rounded(pointNumbers));
			}
			return string.Format("{0} ≤ {1} ≤ {2}", Left.ToStringOrInfinityChar(pointNumbers), valueName, Right.ToStringOrInfinityChar(pointNumbers));
		}

		public static Range Parse(string rangeString)
		{
			// Takes the comma form such as "[2,10]", giving 2 and 10 parsed in the current
			// culture, not the semicolon form that ToString writes.
			rangeString = rangeString.Remove("[").Remove("]");
			return new Range(double.Parse(rangeString.Split(',')[0]), double.Parse(rangeString.Split(',')[1]));
		}

		public bool Equals(string other)
		{
			// Accepts four spellings, with or without brackets and a space after the comma, each
			// formatting the ends in the current culture.
			return other == string.Format("[{0},{1}]", Left, Right) || other == string.Format("{0},{1}", Left, Right) || other == string.Format("{0}, {1}", Left, Right) || other == string.Format("[{0}, {1}]", Left, Right);
		}

		public override string ToString() => string.Format("[{0}; {1}]", double.IsNegativeInfinity(Left) ? "-∞" : Left.ToString(CultureInfo.InvariantCulture), double.IsPositiveInfinity(Right) ? "∞" : Right.ToString(CultureInfo.InvariantCulture));

		public string ToStringRounded() => string.Format("[{0}; {1}]", double.IsNegativeInfinity(Left) ? "-∞" : Left.RoundDeviation().ToString(CultureInfo.InvariantCulture), double.IsPositiveInfinity(Right) ? "∞" : Right.RoundDeviation().ToString(CultureInfo.InvariantCulture));
	}
}
