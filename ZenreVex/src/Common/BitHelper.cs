using System.Numerics;

namespace ZenreVex.Common
{
	/// <summary>
	/// Fields packed into a 64-bit value: a field is <c>count</c> bits starting at bit <c>offset</c>.
	/// </summary>
	public static class BitHelper
	{
		private static long Mask(int count) => count >= 64 ? -1L : (1L << count) - 1;

		public static long GetBits(long data, int count, int offset) => (data >> offset) & Mask(count);

		public static int GetBits(this int data, int count, int offset) => (int)GetBits((long)data, count, offset);

		public static int SetBits(this int data, int value, int count, int offset) => (int)SetBits((long)data, value, count, offset);

		/// <summary>Shifts data left by count bits and puts the low count bits of value below.</summary>
		public static int PushBits(this int data, int value, int count) => (int)(((long)data << count) | (value & Mask(count)));

		/// <summary>
		/// Writes the low <c>count</c> bits of value into the field and leaves the other bits as they are.
		/// </summary>
		public static long SetBits(long data, long value, int count, int offset) =>
			(data & ~(Mask(count) << offset)) | ((value & Mask(count)) << offset);

		/// <summary>
		/// Adds delta to the counter held in the field.
		/// </summary>
		public static long Increment(long data, int count, int offset, int delta) =>
			SetBits(data, GetBits(data, count, offset) + delta, count, offset);

		public static bool GetBoolFromBits(long data, int offset) => GetBits(data, 1, offset) != 0;

		public static long SetBool(long data, int offset, bool value) => SetBits(data, value ? 1 : 0, 1, offset);

		/// <summary>
		/// Two bits: the first tells whether there is a value, the second holds it.
		/// </summary>
		public static bool? GetNullableBoolFromBits(long data, int offset) =>
			GetBoolFromBits(data, offset) ? GetBoolFromBits(data, offset + 1) : (bool?)null;

		public static long SetNullableBool(long data, bool? value, int offset) =>
			SetBool(SetBool(data, offset, value.HasValue), offset + 1, value ?? false);

		/// <summary>
		/// How many of the 32 bits of value are set (bitValue true) or clear (false).
		/// </summary>
		public static int GetBitsCount(int value, bool bitValue)
		{
			int ones = BitOperations.PopCount((uint)value);
			return bitValue ? ones : 32 - ones;
		}
	}
}
