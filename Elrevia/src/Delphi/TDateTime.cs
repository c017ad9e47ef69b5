using System;
namespace Elrevia.Delphi
{
	/// <summary>
	/// Date and time as a day count: the whole part counts days from 30 December 1899 and the
	/// fraction is the time of day, as in an OLE date.
	/// </summary>
	public struct TDateTime
	{
		private double FValue;

		private TDateTime(double AValue) { FValue = AValue; }

		public static TDateTime Now() { return (TDateTime)DateTime.Now; }

		/// <summary>
		/// The time of day alone, without the days.
		/// </summary>
		public TDateTime Time() { return new TDateTime(Math.Abs(FValue % 1)); }

		public static long op_Round(TDateTime AValue) { return checked((long)Math.Round(AValue.FValue)); }

		public string ToString(string AFormat, IFormatProvider AProvider) { return ((DateTime)this).ToString(AFormat, AProvider); }

		public static explicit operator TDateTime(double AValue) { return new TDateTime(AValue); }
		public static explicit operator TDateTime(DateTime AValue) { return new TDateTime(AValue.ToOADate()); }
		public static explicit operator double(TDateTime AValue) { return AValue.FValue; }
		public static explicit operator DateTime(TDateTime AValue) { return DateTime.FromOADate(AValue.FValue); }
		public static bool operator ==(TDateTime ALeft, TDateTime ARight) { return ALeft.FValue == ARight.FValue; }
		public static bool operator !=(TDateTime ALeft, TDateTime ARight) { return ALeft.FValue != ARight.FValue; }
		public override bool Equals(object AOther) { return AOther is TDateTime && this == (TDateTime)AOther; }
		public override int GetHashCode() { return FValue.GetHashCode(); }
	}
}
