/*
 * Holds money as a long count of ten-thousandths and converts through decimal. Values come in
 * through the conversions, TryParse or FromBytes, and leave through decimal, double, ToBytes or
 * ToString. Comparisons and hashing use only the raw scaled count.
 */
using System;
using System.Globalization;
namespace Elrevia.Delphi
{
	/// <summary>
	/// Fixed-point money value: a 64-bit count of ten-thousandths, so four decimal places.
	/// </summary>
	public struct Currency
	{
		/// <summary>
		/// Scaled by 10000: 1.5 is held as 15000.
		/// </summary>
		private long FValue;

		/// <summary>
		/// Stores the count as given, without scaling; every conversion builds its result here
		/// after scaling.
		/// </summary>
		private static Currency FromScaled(long AValue) { Currency Result; Result.FValue = AValue; return Result; }

		/// <summary>
		/// Rounds to the nearest whole number; a half goes to the even neighbour.
		/// </summary>
		public static long op_Round(Currency AValue) { return (long)Math.Round((decimal)AValue); }

		/// <summary>
		/// The 8-byte form stored in the registry: the scaled value, little-endian.
		/// </summary>
		public static Currency FromBytes(byte[] AValue) { return FromScaled(BitConverter.ToInt64(AValue, 0)); }
		/// <summary>
		/// FromBytes reverses this, so the 8 bytes round-trip the exact scaled count.
		/// </summary>
		public static byte[] ToBytes(Currency AValue) { return BitConverter.GetBytes(AValue.FValue); }

		public static bool TryParse(string S, NumberStyles AStyle, IFormatProvider AProvider, out Currency AValue)
		{
			decimal LValue;
			AValue = default(Currency);
			// The range test runs before the cast, so out-of-range text returns false instead of
			// throwing from the checked cast.
			if (!decimal.TryParse(S, AStyle, AProvider, out LValue) || LValue > MaxDecimal || LValue < MinDecimal)
				return false;
			AValue = (Currency)LValue;
			return true;
		}

		/// <summary>
		/// Format for ffGeneral: no grouping, and only the decimals that are not zero.
		/// </summary>
		public string GeneralFormatString() { return "0.####"; }

		public string ToString(string AFormat, IFormatProvider AProvider) { return ((decimal)this).ToString(AFormat, AProvider); }

		/// <summary>
		/// 922337203685477.5807 and -922337203685477.5808, the largest and smallest values the
		/// scaled long can hold.
		/// </summary>
		private static readonly decimal MaxDecimal = long.MaxValue / 10000m;
		private static readonly decimal MinDecimal = long.MinValue / 10000m;

		/// <summary>
		/// An int times 10000 always fits in a long, so no overflow check is needed here.
		/// </summary>
		public static implicit operator Currency(int AValue) { return FromScaled(AValue * 10000L); }
		/// <summary>
		/// Throws OverflowException once the value's magnitude passes about 922337203685477.
		/// </summary>
		public static explicit operator Currency(long AValue) { return FromScaled(checked(AValue * 10000L)); }
		public static explicit operator Currency(double AValue) { return (Currency)(decimal)AValue; }
		/// <summary>
		/// Rounds to the nearest ten-thousandth with half to even: 0.00005 scales to 0.5 and
		/// becomes 0, while 0.00015 scales to 1.5 and becomes 2.
		/// </summary>
		public static explicit operator Currency(decimal AValue) { return FromScaled(checked((long)Math.Round(AValue * 10000m))); }
		public static explicit operator double(Currency AValue) { return (double)(decimal)AValue; }
		public static explicit operator decimal(Currency AValue) { return AValue.FValue / 10000m; }
		/// <summary>
		/// Checked because negating long.MinValue has no long result.
		/// </summary>
		public static Currency operator -(Currency AValue) { return FromScaled(checked(-AValue.FValue)); }
		public static bool operator ==(Currency ALeft, Currency ARight) { return ALeft.FValue == ARight.FValue; }
		public static bool operator !=(Currency ALeft, Currency ARight) { return ALeft.FValue != ARight.FValue; }
		public static bool operator <(Currency ALeft, Currency ARight) { return ALeft.FValue < ARight.FValue; }
		public static bool operator >(Currency ALeft, Currency ARight) { return ALeft.FValue > ARight.FValue; }
		public static bool operator <=(Currency ALeft, Currency ARight) { return ALeft.FValue <= ARight.FValue; }
		public static bool operator >=(Currency ALeft, Currency ARight) { return ALeft.FValue >= ARight.FValue; }
		public override bool Equals(object AOther) { return AOther is Currency && this == (Currency)AOther; }
		public override int GetHashCode() { return FValue.GetHashCode(); }
	}
}
