using System;
using System.Runtime.InteropServices;
using Elrevia.Delphi;
using Elrevia.Delphi.Units;

namespace Elrevia.Vcl
{
	/// <summary>
	/// This class contains all methods of compatibility variants.
	/// </summary>
	public partial class VariantHelper : Elrevia.Delphi.TClassHelperBase
	{
		#region Methods

        #region Static ToXxx methods

        /// <summary>
        /// Converts an object to a .NET Framework Double value.
        /// 
        /// Note that conversions from variant types that don't have a numerical representation (such as variant strings and
        /// variant dates) will succeed as long as the variant contents can be converted into a number. Consequently, the
        /// string '1.23e5' will convert to a double, whereas an invalid variant string such as 'abc' will raise an exception.
        /// </summary>
        /// <param name="AObject">The variant being converted.</param>
        public static double ToDouble([In] object AObject)
        {
            double Result = 0;
            try
            {
                switch (VarType(AObject)) {
                    // Empty leaves Result at its initial 0.
                    case 0:	/* Type: Empty */
                        break;
                    case 1: /* Type: Null */
                        // Null converts to 0 only when NullStrictConvert is false. The static
                        // constructor sets it to true, so by default a Null raises through
                        // VarTypeNullCastError with target code 5.
                        if (NullStrictConvert) VarTypeNullCastError(5);
                        break;
                    case 2: /* Type: Int16 */
                        // Unboxing must name the exact boxed type: a boxed int cast to short
                        // throws InvalidCastException. Each case label and its cast have to stay
                        // in agreement.
                        Result = (short)AObject;
                        break;
                    case 3: /* Type: Integer */
                        Result = (int)AObject;
                        break;
                    case 4: /* Type: Single */
                        Result = (float)AObject;
                        break;
                    case 5: /* Type: Double */
                        Result = (double)AObject;
                        break;
                    case 6: /* Type: Currency */
                        Result = (double)(Currency)AObject;
                        break;
                    case 7: /* Type: Date */
                        Result = (double)(TDateTime)AObject;
                        break;
                    case 8: /* Type: OleStr, AnsiStr, UnicodeStr */
                        Result = StringToDouble((string)AObject);
                        break;
                    case 9: /* Type: Dispatch */
                    case 10: /* Type: Error */
                        Result = System.Convert.ToDouble(AObject);
                        break;
                    case 11: /* Type: Boolean */
                        // The numeric value of true is whatever BooleanAsInteger returns, not a
                        // fixed 1.
                        Result = BooleanAsInteger((bool)AObject);
                        break;
                    case 12: /* Type: Dynamic Array, C# object */
                        Result = Convert.ToDouble(AObject);
                        break;
                    case 13: /* Type: Unknown */
                        Result = System.Convert.ToDouble(AObject);
                        break;
                    case 14: /* Type: Decimal */
                        Result = Decimal.ToDouble((Decimal)AObject);
                        break;
                    case 15: /* Unknown */
                        Result = System.Convert.ToDouble(AObject);
                        break;
                    case 16: /* Type: ShortInt */
                        Result = (sbyte)AObject;
                        break;
                    case 17: /* Type: Byte */
                        Result = (byte)AObject;
                        break;
                    case 18: /* Type: Word */
                        Result = (ushort)AObject;
                        break;
                    case 19: /* Type: LongWord */
                        Result = (uint)AObject;
                        break;
                    case 20: /* Type: Int64 */
                        // Int64 values above 2^53 lose precision, for example 9007199254740993
                        // becomes 9007199254740992.
                        Result = (long)AObject;
                        break;
                    case 21: /* Type: UInt64 */
                        // UInt64 values above 2^53 lose precision, for example
                        // 18446744073709551615 becomes 18446744073709551616.0.
                        Result = (ulong)AObject;
                        break;
                    case 22: /* Type: WideString */
                        Result = StringToDouble(Elrevia.Delphi.Units.System.CharToString((char)AObject));
                        break;
                    case 23: /* Type: DateTime */
                        {
                            System.DateTime DateValue = (System.DateTime)AObject;
                            // ToOADate keeps whole days in the integer part and the time of day as
                            // the fraction, so six hours adds 0.25. DateTime.MinValue yields 0.
                            Result = DateValue.ToOADate();
                        }
                        break;
                    default: 
                        Result = System.Convert.ToDouble(AObject);
                        break;
                }
            }
            catch (Exception anException)
            {
                // Every failure lands here, including InvalidCastException from unboxing a
                // mismatched type and OverflowException from range checks. Each goes to
                // UnhandledConversionException with the source type code and the target code 5,
                // the Double case label. ExceptObject holds the exception during that call and is reset to
                // null afterwards.
                Elrevia.Delphi.Units.System.ExceptObject = anException;
                UnhandledConversionException(anException, VarType(AObject), 5);
                Elrevia.Delphi.Units.System.ExceptObject = null;
            }
            return Result;
        }

        /// <summary>
        /// Converts the object to a .NET Framework DateTime value.
        /// </summary>
        /// <param name="AObject">The variant being converted.</param> 
        public static System.DateTime ToDateTime([In] object AObject)
        {
            // A DateTime is returned unchanged. Every other value goes through ToTDateTime and
            // then the explicit conversion, so Empty yields the DateTime for a TDateTime of 0.
            if (AObject is System.DateTime)
            {
                return (System.DateTime)AObject;
            }

            return (System.DateTime)ToTDateTime(AObject);
        }

        /// <summary>
        /// Converts the object to a .NET Framework string value.
        /// </summary>
        /// <param name="AObject">The variant being converted.</param>
        public static string ToString([In] object AObject)
        {
            // Empty, and Null while NullStrictConvert is false, both return "".
            string Result = "";
            try
            {
                switch (VarType(AObject))
                {
                    case 0:	/* Type: Empty */
                        break;
                    case 1: /* Type: Null */
                        if (NullStrictConvert) VarTypeNullCastError(8);
                        break;
                    case 2: /* Type: Int16 */
                        Result = System.Convert.ToString(((int)(short)AObject));
                        break;
                    case 3: /* Type: Integer */
                        Result = System.Convert.ToString((int)AObject);
                        break;
                    case 4: /* Type: Single */
                        // Widening Single to Double before formatting with 15 digits exposes its
                        // binary value, so 0.1f is formatted as 0.100000001490116.
                        Result = Elrevia.Vcl.Units.SysUtils.FloatToStrF((double)(float)AObject, TFloatFormat.ffGeneral, 15, 0);
                        break;
                    case 5: /* Type: Double */
                        Result = Elrevia.Vcl.Units.SysUtils.FloatToStrF((double)AObject, TFloatFormat.ffGeneral, 15, 0);
                        break;
                    case 6: /* Type: Currency */
                        Result = Elrevia.Vcl.Units.SysUtils.CurrToStrF((Currency)AObject, TFloatFormat.ffGeneral, 0);
                        break;
                    case 7: /* Type: Date */
                        Result = Elrevia.Vcl.Units.SysUtils.DateTimeToStr(((TDateTime)AObject));
                        break;
                    case 8: /* Type: OleStr, AnsiStr, UnicodeStr */
                        Result = ((string)AObject);
                        break;
                    case 11: /* Type: Boolean */
                        Result = Elrevia.Vcl.Units.SysUtils.BoolToStr((bool)AObject, true);
                        // The static constructor sets BooleanToStringRule to bsrAsIs, which keeps
                        // the BoolToStr text unchanged. bsrLower and bsrUpper change only the
                        // case, and give "" when CompareStrings returns 0.
                        switch (BooleanToStringRule) {
                            case TBooleanToStringRule.bsrLower:
                                Result = (Elrevia.Delphi.Units.System.CompareStrings(Result, null) != 0) ? Result.ToLower() : "";
                                break;
                            case TBooleanToStringRule.bsrUpper:
                                Result = (Elrevia.Delphi.Units.System.CompareStrings(Result, null) != 0) ? Result.ToUpper() : "";
                                break;
                        }
                        break;
                    case 12: /* Type: Dynamic Array, C# object*/
                        Result = System.Convert.ToString(AObject);
                        break;
                    case 14: /* Type: Decimal */
                        {
                            decimal Value = (Decimal)AObject;
                            // decimal.ToString() formats with the current culture, so 1.5m can
                            // appear as "1,5".
                            Result = Value.ToString();
                        }
                        break;
                    case 16: /* Type: ShortInt */
                        Result = System.Convert.ToString((sbyte)AObject);
                        break;
                    case 17: /* Type: Byte */
                        Result = System.Convert.ToString((byte)AObject);
                        break;
                    case 18: /* Type: Word */
                        Result = System.Convert.ToString((ushort)AObject);
                        break;
                    case 19: /* Type: LongWord */
                        Result = System.Convert.ToString((uint)AObject);
                        break;
                    case 20: /* Type: Int64 */
                        Result = System.Convert.ToString((long)AObject);
                        break;
                    case 21: /* Type: UInt64 */
                        Result = System.Convert.ToString((ulong)AObject);
                        break;
                    case 22: /* Type: WideString */
                        Result = Elrevia.Delphi.Units.System.CharToString((char)AObject);
                        break;
                    case 23: /* Type: DateTime */
                        Result = Elrevia.Vcl.Units.SysUtils.DateTimeToStr((TDateTime)(System.DateTime)AObject);
                        break;
                    default:
                        Result = System.Convert.ToString(AObject);
                        break;
                }
            }
            catch (Exception anException)
            {
                Elrevia.Delphi.Units.System.ExceptObject = anException;
                UnhandledConversionException(anException, VarType(AObject), 8);
                Elrevia.Delphi.Units.System.ExceptObject = null;
            }

            return Result;
        }

        /// <summary>
        /// Converts an object to a Boolean value. 
        /// </summary>
        /// <param name="AObject">The object being converted.</param>
        public static bool ToBoolean([In] object AObject)
        {
            bool Result = false;
            try
            {
                switch (VarType(AObject))
                {
                    case 0:	/* Type: Empty */
                        break;
                    case 1: /* Type: Null */
                        if (NullStrictConvert) VarTypeNullCastError(11);
                        break;
                    case 2: /* Type: Int16 */
                        Result = ((short)AObject != 0);
                        break;
                    case 3: /* Type: Integer */
                        Result = ((int)AObject != 0);
                        break;
                    case 4: /* Type: Single */
                        // NaN never equals 0, so a NaN Single gives true. Both 0 and -0 give
                        // false.
                        Result = !((float)AObject == 0);
                        break;
                    case 5: /* Type: Double */
                        Result = !((double)AObject == 0);
                        break;
                    case 6: /* Type: Currency */
                        Result = ((Currency)AObject != (Currency)0);
                        break;
                    case 7: /* Type: Date */
                        Result = ((TDateTime)AObject != (TDateTime)0);
                        break;
                    case 8: /* Type: OleStr, AnsiStr, UnicodeStr */
                        Result = StringToBoolean(((string)AObject));
                        break;
                    case 11: /* Type: Boolean */
                        Result = ((bool)AObject);
                        break;
                    case 12: /* Type: DynamicArray, C# object */
                        Result = System.Convert.ToBoolean(AObject);
                        break;
                    case 14: /* Type: Decimal */
                        Result = ((Decimal)AObject != 0);
                        break;
                    case 16: /* Type: ShortInt */
                        Result = ((sbyte)AObject != 0);
                        break;
                    case 17: /* Type: Byte */
                        Result = ((byte)AObject != 0);
                        break;
                    case 18: /* Type: Word */
                        Result = ((ushort)AObject != 0);
                        break;
                    case 19: /* Type: LongWord */
                        Result = ((uint)AObject != 0);
                        break;
                    case 20: /* Type: Int64 */
                        Result = ((long)AObject != 0);
                        break;
                    case 21: /* Type: UInt64 */
                        Result = ((ulong)AObject != 0);
                        break;
                    case 22: /* Type: WideString */
                        Result = StringToBoolean(Elrevia.Delphi.Units.System.CharToString((char)AObject));
                        break;
                    case 23: /* Type: DateTime */
                        {
                            System.DateTime DateValue = (System.DateTime)AObject;
                            // DateTime.MinValue, the default DateTime, has OA value 0 and converts
                            // to false. Every other date converts to true.
                            Result = !(DateValue.ToOADate() == 0);
                        }
                        break;
                    default: 
                        Result = System.Convert.ToBoolean(AObject);
                        break;
                }
            }
            catch (Exception anException)
            {
                Elrevia.Delphi.Units.System.ExceptObject = anException;
                UnhandledConversionException(anException, VarType(AObject), 11);
                Elrevia.Delphi.Units.System.ExceptObject = null;
            }
            return Result;
        }

        /// <summary>
        /// Converts an object to a Decimal value.
        /// </summary>
        /// <param name="AObject">The object being converted.</param>
        public static Decimal ToDecimal([In] object AObject)
        {
            Decimal Result = new Decimal(0);
            try
            {
                switch (VarType(AObject))
                {
                    case 0:	/* Type: Empty */
                        break;
                    case 1: /* Type: Null */
                        if (NullStrictConvert) VarTypeNullCastError(14);
                        break;
                    case 2: /* Type: Int16 */
                        Result = (Decimal)(short)AObject;
                        break;
                    case 3: /* Type: Integer */
                        Result = (Decimal)(int)AObject;
                        break;
                    case 4: /* Type: Single */
                        // new Decimal(float) keeps at most 7 significant digits, so 0.1f becomes
                        // exactly 0.1 rather than its binary value.
                        Result = new Decimal((float)AObject);
                        break;
                    case 5: /* Type: Double */
                        // new Decimal(double) keeps at most 15 significant digits. NaN, infinities
                        // and magnitudes beyond the Decimal range throw OverflowException.
                        Result = new Decimal((double)AObject);
                        break;
                    case 6: /* Type: Currency */
                        Result = (Decimal)(Currency)AObject;
                        break;
                    case 7: /* Type: Date */
                        Result = new Decimal((double)(TDateTime)AObject);
                        break;
                    case 8: /* Type: OleStr, AnsiStr, UnicodeStr */
                        Result = StringToDecimal(((string)AObject));
                        break;
                    case 11: /* Type: Boolean */
                        Result = (Decimal)BooleanAsInteger((bool)AObject);
                        break;
                    case 12: /* Type: Dynamic Array, C# object */
                        Result = Convert.ToDecimal(AObject);
                        break;
                    case 14: /* Type: Decimal */
                        Result = (Decimal)AObject;
                        break;
                    case 16: /* Type: ShortInt */ 
                        Result = (Decimal)(sbyte)AObject;
                        break;
                    case 17: /* Type: Byte */
                        Result = (Decimal)(byte)AObject;
                        break;
                    case 18: /* Type: Word */
                        Result = (Decimal)(ushort)AObject;
                        break;
                    case 19: /* Type: LongWord */
                        Result = (Decimal)(uint)AObject;
                        break;
                    case 20: /* Type: Int64 */
                        Result = (Decimal)(long)AObject;
                        break;
                    case 21: /* Type: UInt64 */
                        // Convert.ToDecimal(ulong) is exact across the whole UInt64 range.
                        Result = Convert.ToDecimal((ulong)AObject);
                        break;
                    case 22: /* Type: WideString */
                        Result = StringToDecimal(Elrevia.Delphi.Units.System.CharToString((char)AObject));
                        break;
                    case 23: /* Type: DateTime */
                        {
                            System.DateTime DateValue = (System.DateTime)AObject;
                            Result = new Decimal(DateValue.ToOADate());
                        }
                        break;
                    default: 
                        Result = Convert.ToDecimal(AObject);
                        break;
                }
            }
            catch (Exception anException)
            {
                Elrevia.Delphi.Units.System.ExceptObject = anException;
                UnhandledConversionException(anException, VarType(AObject), 14);
                Elrevia.Delphi.Units.System.ExceptObject = null;
            }
            return Result;
        }

        /// <summary>
        /// Converts an object to a signed byte.
        /// </summary>
        /// <param name="AObject">The variant being converted.</param>
        public static sbyte ToSByte([In] object AObject)
        {
            sbyte Result = 0;
            try
            {
                // Range checking depends on ToInt32, and any failure raised there also lands in
                // the catch below.
                int Value = VariantHelper.ToInt32(AObject);
                // A ToInt32 result of 200 or -129 is rejected, while -128 and 127 pass.
                if ((Value < -128) || (Value > 127))
                {
                    throw (Exception)Elrevia.Delphi.Units.System.CreateRangeError();
                }

                Result = (sbyte)Value;
            }
            catch (Exception e)
            {
                Elrevia.Delphi.Units.System.ExceptObject = e;
                UnhandledConversionException(e, VarType(AObject), 16);
                // Result is forced back to 0, so 0 is what comes back if
                // UnhandledConversionException returns instead of throwing.
                Result = 0;
                Elrevia.Delphi.Units.System.ExceptObject = null;
            }
            return Result;
        }

        /// <summary>
        /// Converts an object to a byte.
        /// </summary>
        /// <param name="AObject">The variant being converted.</param>
        public static byte ToByte([In] object AObject)
        {
            byte Result = 0;
            try
            {
                // ToUInt32 already rejects negative numeric inputs, so only the upper bound is
                // checked here: 255 passes and 256 is rejected.
                uint Value = VariantHelper.ToUInt32(AObject);
                if (Value > 255)
                {
                    throw (Exception)Elrevia.Delphi.Units.System.CreateRangeError();
                }
                Result = (byte)Value;
            }
            catch (Exception e)
            {
                Elrevia.Delphi.Units.System.ExceptObject = e;
                UnhandledConversionException(e, VarType(AObject), 17);
                Result = 0;
                Elrevia.Delphi.Units.System.ExceptObject = null;
            }
            return Result;
        }

        /// <summary>
        /// Converts an object to an unsigned short.
        /// </summary>
        /// <param name="AObject">The variant being converted</param>
        public static ushort ToUInt16([In] object AObject)
        {
            ushort Result = 0;
            try
            {
                uint Value = VariantHelper.ToUInt32(AObject);
                // The lower bound was enforced inside ToUInt32. 65535 passes and 65536 is
                // rejected.
                if (Value > 65535)
                {
                    throw (Exception)Elrevia.Delphi.Units.System.CreateRangeError();
                }

                Result = (ushort)Value;
            }
            catch (Exception e)
            {
                Elrevia.Delphi.Units.System.ExceptObject = e;
                UnhandledConversionException(e, VarType(AObject), 18);
                Result = 0;
                Elrevia.Delphi.Units.System.ExceptObject = null;
            }
            return Result;
        }

        /// <summary>
        /// Converts an object to an unsigned 32-bit value.
        /// </summary>
        /// <param name="AObject">The variant being converted.</param>
        public static uint ToUInt32([In] object AObject)
        {
            uint Result = 0;
            try
            {
                switch (VarType(AObject))
                {
                    case 0:	/* Type: Empty */
                        break;
                    case 1: /* Type: Null */
                        if (NullStrictConvert) VarTypeNullCastError(19);
                        break;
                    case 2: /* Type: Int16 */
                        short Int16Value = (short)AObject;
                        if (Int16Value < 0)
                        {
                            throw (Exception)Elrevia.Delphi.Units.System.CreateRangeError();
                        }
                        Result = (uint)Int16Value;
                        break;
                    case 3: /* Type: Integer */
                        int Int32Value = (int)AObject;
                        if (Int32Value < 0)
                        {
                            throw (Exception)Elrevia.Delphi.Units.System.CreateRangeError();
                        }
                        Result = (uint)Int32Value;
                        break;
                    case 4: /* Type: Single */
                        // Math.Round uses MidpointRounding.ToEven, so 2.5f gives 2 and 3.5f gives
                        // 4. Under the checked cast, NaN, infinities and values outside the Int64
                        // range throw OverflowException before the 0..4294967295 test runs.
                        long RoundedSingle = checked((long)System.Math.Round((double)((float)AObject)));
                        if ((RoundedSingle < 0) || (RoundedSingle > 4294967295L)) {
                            throw (Exception)Elrevia.Delphi.Units.System.CreateRangeError();
                        }
                        Result = (uint)RoundedSingle;
                        break;
                    case 5: /* Type: Double */
                        // Math.Round applies the same ToEven rounding here. 4294967295.4 rounds to
                        // 4294967295 and passes, while 4294967295.5 rounds to 4294967296 and fails
                        // the upper bound.
                        long RoundedDouble = checked((long)System.Math.Round((double)AObject));
                        if ((RoundedDouble < 0) || (RoundedDouble > 4294967295L))
                        {
                            throw (Exception)Elrevia.Delphi.Units.System.CreateRangeError();
                        }
                        Result = (uint)RoundedDouble;
                        break;
                    case 6: /* Type: Currency */
                        long RoundedCurrency = Currency.op_Round((Currency)AObject);
                        if ((RoundedCurrency < 0) || (RoundedCurrency > 4294967295L))
                        {
                            throw (Exception)Elrevia.Delphi.Units.System.CreateRangeError();
                        }
                        Result = (uint)RoundedCurrency;
                        break;
                    case 7: /* Type: Date */
                        long RoundedDate = TDateTime.op_Round((TDateTime)AObject);
                        if ((RoundedDate < 0) || (RoundedDate > 4294967295L))
                        {
                            throw (Exception)Elrevia.Delphi.Units.System.CreateRangeError();
                        }
                        Result = (uint)RoundedDate;
                        break;
                    case 8: /* Type: OleStr, AnsiStr, UnicodeStr */
                        Result = StringToUInt32(((string)AObject));
                        break;
                    case 11: /* Type: Boolean */
                        // Math.Abs turns a negative ordinal for true into a positive one. A true
                        // returned as -1 therefore converts to 1 instead of failing the unsigned
                        // range check.
                        int Ordinal = System.Math.Abs(BooleanAsInteger((bool)AObject));
                        if (Ordinal < 0)
                        {
                            throw (Exception)Elrevia.Delphi.Units.System.CreateRangeError();
                        }
                        Result = (uint)Ordinal;
                        break;
                    case 12: /* Type: Dynamic Array, C# object */
                        Result = Convert.ToUInt32(AObject);
                        break;
                    case 14: /* Type: Decimal */
                        // Decimal.ToUInt32 truncates toward zero instead of rounding, so 2.7m
                        // gives 2 while a Double 2.7 gives 3. -0.5m truncates to 0 and passes. A
                        // value that truncates below zero or above 4294967295 throws
                        // OverflowException.
                        Result = Decimal.ToUInt32((Decimal)AObject);
                        break;
                    case 16: /* Type: ShortInt */
                        sbyte SByteValue = (sbyte)AObject;
                        if (SByteValue < 0)
                        {
                            throw (Exception)Elrevia.Delphi.Units.System.CreateRangeError();
                        }
                        Result = (uint)SByteValue;
                        break;
                    case 17: /* Type: Byte */
                        Result = (byte)AObject;
                        break;
                    case 18: /* Type: Word */
                        Result = (ushort)AObject;
                        break;
                    case 19: /* Type: LongWord */
                        Result = (uint)AObject;
                        break;
                    case 20: /* Type: Int64 */
                        long Int64Value = (long)AObject;
                        if ((Int64Value < 0) || (Int64Value > 4294967295L))
                        {
                            throw (Exception)Elrevia.Delphi.Units.System.CreateRangeError();
                        }
                        Result = (uint)Int64Value;
                        break;
                    case 21: /* Type: UInt64 */
                        // Convert.ToUInt32 throws OverflowException for UInt64 values above
                        // 4294967295.
                        Result = Convert.ToUInt32((ulong)AObject);
                        break;
                    case 22: /* Type: WideString */
                        Result = StringToUInt32(Elrevia.Delphi.Units.System.CharToString((char)AObject));
                        break;
                    case 23: /* Type: DateTime */
                        {
                            System.DateTime DateValue = (System.DateTime)AObject;
                            long RoundedDateTime = checked((long)System.Math.Round(DateValue.ToOADate()));
                            if ((RoundedDateTime < 0) || (RoundedDateTime > 4294967295L))
                            {
                                throw (Exception)Elrevia.Delphi.Units.System.CreateRangeError();
                            }
                            Result = (uint)RoundedDateTime;
                        }
                        break;
                    default: 
                        Result = Convert.ToUInt32(AObject);
                        break;
                }
            }
            catch (Exception e)
            {
                Elrevia.Delphi.Units.System.ExceptObject = e;
                UnhandledConversionException(e, VarType(AObject), 19);
                Elrevia.Delphi.Units.System.ExceptObject = null;
            }
            return Result;
        }

        /// <summary>
        /// Converts an object to a .NET Framework Int64.
        /// </summary>
        /// <param name="AObject">The variant being converted</param>
        public static long ToInt64([In] object AObject)
        {
            long Result = 0;
            try
            {
                switch (VarType(AObject))
                {
                    case 0:	/* Type: Empty */
                        break;
                    case 1: /* Type: Null */
                        if (NullStrictConvert) VarTypeNullCastError(20);
                        break;
                    case 2: /* Type: Int16 */
                        Result = (short)AObject;
                        break;
                    case 3: /* Type: Integer */
                        Result = (int)AObject;
                        break;
                    case 4: /* Type: Single */
                        Result = checked((long)System.Math.Round((double)((float)AObject)));
                        break;
                    case 5: /* Type: Double */
                        // Rounding is ToEven, so -2.5 gives -2. NaN, infinities and magnitudes
                        // beyond the Int64 range throw OverflowException inside the checked cast.
                        Result = checked((long)System.Math.Round((double)AObject));
                        break;
                    case 6: /* Type: Currency */
                        Result = Currency.op_Round((Currency)AObject);
                        break;
                    case 7: /* Type: Date */
                        Result = TDateTime.op_Round((TDateTime)AObject);
                        break;
                    case 8: /* Type: OleStr, AnsiStr, UnicodeStr */
                        Result = StringToInt64(((string)AObject));
                        break;
                    case 11: /* Type: Boolean */
                        Result = BooleanAsInteger((bool)AObject);
                        break;
                    case 12: /* Type: Dynamic Array, C# object */
                        Result = Convert.ToInt64(AObject);
                        break;
                    case 14: /* Type: Decimal */
                        // Decimal.ToInt64 truncates toward zero, so 2.7m gives 2, while the Double
                        // and Single cases round 2.7 to 3.
                        Result = Decimal.ToInt64((Decimal)AObject);
                        break;
                    case 16: /* Type: ShortInt */
                        Result = (sbyte)AObject;
                        break;
                    case 17: /* Type: Byte */
                        Result = (byte)AObject;
                        break;
                    case 18: /* Type: Word */
                        Result = (ushort)AObject;
                        break;
                    case 19: /* Type: LongWord */
                        Result = (uint)AObject;
                        break;
                    case 20: /* Type: Int64 */ 
                        Result = (long)AObject;
                        break;
                    case 21: /* Type: UInt64 */
                        // Convert.ToInt64 throws OverflowException for UInt64 values above
                        // 9223372036854775807. That exception then goes to
                        // UnhandledConversionException with target code 20.
                        Result = Convert.ToInt64(Convert.ToUInt64(AObject));
                        break;
                    case 22: /* Type: WideString */
                        Result = StringToInt64(Elrevia.Delphi.Units.System.CharToString((char)AObject));
                        break;
                    case 23: /* Type: DateTime */
                        {
                            System.DateTime DateValue = (System.DateTime)AObject;
                            // The OA date is rounded to a whole day with ToEven rounding, so a
                            // time of exactly noon rounds to the even day number.
                            Result = checked((long)System.Math.Round(DateValue.ToOADate()));
                        }
                        break;
                    default: 
                        Result = Convert.ToInt64(AObject);
                        break;
                }
            }
            catch (Exception anException)
            {
                Elrevia.Delphi.Units.System.ExceptObject = anException;
                UnhandledConversionException(anException, VarType(AObject), 20);
                Elrevia.Delphi.Units.System.ExceptObject = null;
            }
            return Result;
        }

        /// <summary>
        /// Converts an object to an unsigned 64-bit int.
        /// </summary>
        /// <param name="AObject">The variant being converted.</param>
        public static ulong ToUInt64([In] object AObject)
        {
            ulong Result = 0;
            try
            {
                switch (VarType(AObject))
                {
                    case 0:	/* Type: Empty */
                        break;
                    case 1: /* Type: Null */
                        if (NullStrictConvert) VarTypeNullCastError(21);
                        break;
                    case 2: /* Type: Int16 */
                        // Convert.ToUInt64 throws OverflowException for negative input, so -1 is
                        // rejected rather than wrapping to 18446744073709551615.
                        Result = Convert.ToUInt64((short)AObject);
                        break;
                    case 3: /* Type: Integer */
                        Result = Convert.ToUInt64((int)AObject);
                        break;
                    case 4: /* Type: Single */
                        Result = DoubleToUInt64((double)((float)AObject));
                        break;
                    case 5: /* Type: Double */
                        Result = DoubleToUInt64((double)AObject);
                        break;
                    case 6: /* Type: Currency */
                        Result = DoubleToUInt64((double)(Currency)AObject);
                        break;
                    case 7: /* Type: Date */
                        Result = DoubleToUInt64((double)(TDateTime)AObject);
                        break;
                    case 8: /* Type: OleStr, AnsiStr, UnicodeStr */
                        Result = StringToUInt64(((string)AObject));
                        break;
                    case 11: /* Type: Boolean */
                        // Math.Abs turns a negative ordinal for true into a positive one, so a
                        // true returned as -1 becomes 1 rather than a huge unsigned value.
                        long Ordinal = System.Math.Abs(BooleanAsInteger((bool)AObject));
                        if ((ulong)Ordinal > 9223372036854775807ul)
                        {
                            throw (Exception)Elrevia.Delphi.Units.System.CreateRangeError();
                        }
                        
                        Result = (ulong)Ordinal;
                        break;
                    case 12: // Type: Dynamic Array, C# object
                        Result = System.Convert.ToUInt64(AObject);
                        break;
                    case 14: /* Type: Decimal */
                        Result = Decimal.ToUInt64((Decimal)AObject);
                        break;
                    case 16: /* Type: ShortInt */
                        Result = Convert.ToUInt64((sbyte)AObject);
                        break;
                    case 17: /* Type: Byte */
                        Result = (byte)AObject;
                        break;
                    case 18: /* Type: Word */
                        Result = (ushort)AObject;
                        break;
                    case 19: /* Type: LongWord */
                        Result = (uint)AObject;
                        break;
                    case 20: /* Type: Int64 */ 
                        Result = Convert.ToUInt64((long)AObject);
                        break;
                    case 21: /* Type: UInt64 */ 
                        Result = (ulong)AObject;
                        break;
                    case 22: /* Type: WideString */
                        Result = StringToUInt64(Elrevia.Delphi.Units.System.CharToString((char)AObject));
                        break;
                    case 23: /* Type: DateTime */
                        {
                            System.DateTime DateValue = (System.DateTime)AObject;
                            Result = DoubleToUInt64(DateValue.ToOADate());
                        }
                        break;
                    default: 
                        Result = Convert.ToUInt64(AObject);
                        break;
                }
            }
            catch (Exception anException)
            {
                Elrevia.Delphi.Units.System.ExceptObject = anException;
                UnhandledConversionException(anException, VarType(AObject), 21);
                Elrevia.Delphi.Units.System.ExceptObject = null;
            }
            return Result;
        }

        /// <summary>
        /// Converts an object to a .NET Framework Char.
        /// </summary>
        /// <param name="AObject">The variant being converted.</param>
        public static char ToChar([In] object AObject)
        {
            char Result;
            if (AObject is char) 
            {
                Result = (char)AObject;
            }
            else
            {
                // A non-char input is converted with ToString and its first character is taken, so
                // "123" gives '1'. An Empty value, or a Null while NullStrictConvert is false,
                // produces "" here. Indexing that empty string throws IndexOutOfRangeException,
                // which this method does not route through UnhandledConversionException.
                Result = VariantHelper.ToString(AObject)[0];
            }

            return Result;
        }

        /// <summary>
        /// Converts an object to a Currency value.
        /// </summary>
        /// <param name="AObject">The variant being converted.</param>
        public static Currency ToCurrency([In] object AObject)
        {
            Currency Result = (Currency)0;
            try
            {
                switch (VarType(AObject)) {
                    case 0:	/* Type: Empty */
                        break;
                    case 1: /* Type: Null */
                        if (NullStrictConvert) VarTypeNullCastError(6);
                        break;
                    case 2: /* Type: Int16 */
                        Result = (Currency)((int)(short)AObject);
                        break;
                    case 3: /* Type: Integer */
                        Result = (Currency)((int)AObject);
                        break;
                    case 4: /* Type: Single */
                        // The conversion goes through Decimal rather than Double, so the 7-digit
                        // rounding applies and 0.1f becomes 0.1.
                        Result = (Currency)(new Decimal((float)AObject));
                        break;
                    case 5: /* Type: Double */
                        Result = (Currency)((double)AObject);
                        break;
                    case 6: /* Type: Currency */
                        Result = (Currency)AObject;
                        break;
                    case 7: /* Type: Date */
                        Result = (Currency)((double)(TDateTime)AObject);
                        break;
                    case 8: /* Type: OleStr, AnsiStr, UnicodeStr */
                        Result = StringToCurrency(((string)AObject));
                        break;
                    case 11: /* Type: Boolean */
                        Result = (Currency)BooleanAsInteger((bool)AObject);
                        break;
                    case 12: /* Type: Dynamic Array, C# object*/
                        Result = (Currency)System.Convert.ToDecimal(AObject);
                        break;
                    case 14: /* Type: Decimal */
                        Result = (Currency)((Decimal)AObject);
                        break;
                    case 16: /* Type: ShortInt */
                        Result = (Currency)((int)(sbyte)AObject);
                        break;
                    case 17: /* Type: Byte */
                        Result = (Currency)((int)(byte)AObject);
                        break;
                    case 18: /* Type: Word */
                        Result = (Currency)((int)(ushort)AObject);
                        break;
                    case 19: /* Type: LongWord */
                        // Widening to long keeps values above 2147483647 positive.
                        Result = (Currency)((long)(uint)AObject);
                        break;
                    case 20: /* Type: Int64 */
                        Result = (Currency)((long)AObject);
                        break;
                    case 21: /* Type: UInt64 */
                        // The UInt64 is widened to Double first, so values above 2^53 lose their
                        // low digits before the Currency conversion.
                        Result = (Currency)(double)(ulong)AObject;
                        break;
                    case 22: /* Type: WideString */
                        Result = StringToCurrency(Elrevia.Delphi.Units.System.CharToString((char)AObject));
                        break;
                    case 23: /* Type: DateTime */
                        {
                            System.DateTime DateValue = (System.DateTime)AObject;
                            Result = (Currency)(DateValue.ToOADate());
                        }
                        break;
                    default: 
                        Result = (Currency)Convert.ToDecimal(AObject);
                        break;
                }
            }
            catch (Exception anException)
            {
                Elrevia.Delphi.Units.System.ExceptObject = anException;
                UnhandledConversionException(anException, VarType(AObject), 6);
                Elrevia.Delphi.Units.System.ExceptObject = null;
            }
            return Result;
        }

        /// <summary>
        /// Converts an object to a TDateTime value.
        /// </summary>
        /// <param name="AObject">The variant being converted.</param>
        public static TDateTime ToTDateTime([In] object AObject)
        {
            TDateTime Result = (TDateTime)0;
            try
            {
                switch (VarType(AObject))
                {
                    case 0:	/* Type: Empty */
                        break;
                    case 1: /* Type: Null */
                        // Null converts to a zero TDateTime only when NullStrictConvert is false,
                        // which is not the default.
                        if (NullStrictConvert) VarTypeNullCastError(7);
                        break;
                    case 2: /* Type: Int16 */
                        // A number is taken directly as a day count, with the fraction as time of
                        // day, so 1.5 means one and a half days past the zero point.
                        Result = (TDateTime)(short)AObject;
                        break;
                    case 3: /* Type: Integer */
                        Result = (TDateTime)(int)AObject;
                        break;
                    case 4: /* Type: Single */
                        Result = (TDateTime)(double)(float)AObject;
                        break;
                    case 5: /* Type: Double */
                        Result = (TDateTime)(double)AObject;
                        break;
                    case 6: /* Type: Currency */
                        Result = (TDateTime)(double)(Currency)AObject;
                        break;
                    case 7: /* Type: Date */
                        Result = (TDateTime)AObject;
                        break;
                    case 8: /* Type: OleStr, AnsiStr, UnicodeStr */
                        Result = (TDateTime)StringToDateTime(((string)AObject));
                        break;
                    case 11: /* Type: Boolean */
                        Result = (TDateTime)BooleanAsInteger((bool)AObject);
                        break;
                    case 12: /* Type: Dynamic Array, C# object */
                        Result = (TDateTime)System.Convert.ToDouble(AObject);
                        break;
                    case 14: /* Type: Decimal */
                        Result = (TDateTime)Decimal.ToDouble((Decimal)AObject);
                        break;
                    case 16: /* Type: ShortInt */
                        Result = (TDateTime)(int)(sbyte)AObject;
                        break;
                    case 17: /* Type: Byte */
                        Result = (TDateTime)(int)(byte)AObject;
                        break;
                    case 18: /* Type: Word */
                        Result = (TDateTime)(int)(ushort)AObject;
                        break;
                    case 19: /* Type: LongWord */
                        Result = (TDateTime)(long)(uint)AObject;
                        break;
                    case 20: /* Type: Int64 */
                        Result = (TDateTime)(long)AObject;
                        break;
                    case 21: /* Type: UInt64 */
                        Result = (TDateTime)(double)(ulong)AObject;
                        break;
                    case 22: /* Type: WideString */
                        Result = (TDateTime)StringToDateTime(Elrevia.Delphi.Units.System.CharToString((char)AObject));
                        break;
                    case 23: /* Type: DateTime */
                        Result = (TDateTime)(System.DateTime)AObject;
                        break;
                    default: 
                        // Unlisted types go through Convert.ToDateTime, unlike the other targets,
                        // which use a numeric path. A type that can only convert to a number is
                        // not accepted here.
                        Result = (TDateTime)System.Convert.ToDateTime(AObject);
                        break;
                }
            }
            catch (Exception anException)
            {
                Elrevia.Delphi.Units.System.ExceptObject = anException;
                UnhandledConversionException(anException, VarType(AObject), 7);
                Elrevia.Delphi.Units.System.ExceptObject = null;
            }
            return Result;
        }

        /// <summary>
        /// Extracts a byte array from the variant.
        /// </summary>
        /// <param name="AObject">The variant being converted.</param>
        public static byte[] ToBytes([In] object AObject)
        {
            byte[] Result = null;
            // Only type code 8209 is accepted. Any other type, Empty and Null included, goes to
            // VarTypeCastError with 8209 as the target. If that call returns, the result is null.
            if (VarType(AObject) == 8209 /* Type: Dynamic Array, Byte in the C# world. */)
            {
                Result = AObject as byte[];
            }
            else
            {
                VarTypeCastError(VarType(AObject), 8209);
            }

            return Result;
        }

        #endregion 

        /// <summary>
        /// Sets the default values of the variant settings.
        /// </summary>
        static VariantHelper()
        {
            // These settings are static, so they are shared by all callers and threads. The static
            // constructor runs before any static member is used, so every ToXxx sees these values
            // at least once.
            NullStrictOperations = false;
            NullEqualityRule = TNullCompareRule.ncrLoose;
            NullMagnitudeRule = TNullCompareRule.ncrLoose;
            NullAsStringValue = "";
            // With NullStrictConvert set to true, every ToXxx raises on Null by default instead of
            // returning a zero or empty value.
            NullStrictConvert = true;
            BooleanToStringRule = TBooleanToStringRule.bsrAsIs;
            BooleanTrueAsOrdinalValue = -1;
            LastCustomVarType = -1;
            // The locker is created here so it exists before any static member can use it.
            CustomVarTypeLocker = new TMultiReadExclusiveWriteSynchronizer();
        }

        #region Exceptions 
        #region General Exceptions

        /// <summary>
        /// Raises an EVariantInvalidOpError exception with a generic error message.
        /// </summary>
        public static void VarInvalidOpError()
        {
            // This method always throws. It is declared void, so a caller that ends with it still
            // needs its own return or assignment, because the compiler cannot see that it never
            // returns.
            throw new EVariantInvalidOpError(Elrevia.Delphi.Units.System.LoadResString(typeof (Elrevia.Vcl.Units.SysConst), "Elrevia.Vcl.SysConst:SInvalidVarOp"));
        }

        /// <summary>
        /// Raises an EVariantInvalidOpError exception with the name of the source type in the error message.
        /// </summary>
        /// <param name="ASourceType">The source type of the invalid operation.</param>
        public static void VarInvalidOpError([In] int ASourceType)
        {
            // The source type code is turned into its name by VarTypeAsText before formatting.
            throw EVariantError.CreateFmt(EVariantInvalidOpError.MetaClass.Instance, Elrevia.Delphi.Units.System.LoadResString(typeof (Elrevia.Vcl.Units.SysConst), "Elrevia.Vcl.SysConst:SVariantInvalidOpOn1"), new object[] { VarTypeAsText(ASourceType) });
        }

        /// <summary>
        /// Raises an EVariantInvalidOpError exception with the names of the source and destination types in the error message.
        /// </summary>
        /// <param name="ASourceType">The source type in an invalid operation.</param>
        /// <param name="ADestType">The destination type in the invalid operation. Indicates<br></br>the type into which the variant should be converted.</param>
        public static void VarInvalidOpError([In] int ASourceType, [In] int ADestType)
        {
            // The format arguments are passed in the order source type, then destination type.
            throw EVariantError.CreateFmt(EVariantInvalidOpError.MetaClass.Instance, Elrevia.Delphi.Units.System.LoadResString(typeof (Elrevia.Vcl.Units.SysConst), "Elrevia.Vcl.SysConst:SVariantInvalidOpOn2"), new object[] { VarTypeAsText(ASourceType), VarTypeAsText(ADestType) });
        }

        /// <summary>
        /// Raises an EVariantInvalidOpError exception with the name of the source type and the invalid operation in the error message.
        /// </summary>
        /// <param name="AOperation">The name of an operation on a variant which is invalid because of the value's source type.</param>
        /// <param name="ASourceType">The variant type of the variant involved in an invalid operation.</param>
        public static void VarInvalidOpError([In] string AOperation, [In] int ASourceType)
        {
            // The format arguments are passed in the order operation name, then source type.
            throw EVariantError.CreateFmt(EVariantInvalidOpError.MetaClass.Instance, Elrevia.Delphi.Units.System.LoadResString(typeof (Elrevia.Vcl.Units.SysConst), "Elrevia.Vcl.SysConst:SVariantInvalidOpXOn1"), new object[] { AOperation, VarTypeAsText(ASourceType) });
        }

        /// <summary>
        /// Raises an EVariantInvalidOpError exception with the name of the source type and the destination type involved .
        /// </summary>
        /// <param name="AOperation">The name of an operation on a variant which is invalid because of the value's source type.</param>
        /// <param name="ASourceType">The source type in an invalid operation.</param>
        /// <param name="ADestType">The destination type in an invalid operation.</param>
        public static void VarInvalidOpError([In] string AOperation, [In] int ASourceType, [In] int ADestType)
        {
            // The format arguments are passed in the order operation name, source type, then
            // destination type.
            throw EVariantError.CreateFmt(EVariantInvalidOpError.MetaClass.Instance, Elrevia.Delphi.Units.System.LoadResString(typeof (Elrevia.Vcl.Units.SysConst), "Elrevia.Vcl.SysConst:SVariantInvalidOpXOn2"), new object[] { AOperation, VarTypeAsText(ASourceType), VarTypeAsText(ADestType) });
        }

        /// <summary>
        /// Raises an EVariantInvalidNullOpError exception with the name of the invalid operation in the error message.
        /// </summary>
        /// <param name="AOperation">The name of an operation on a variant which is invalid because of the variant being null.</param>
        public static void VarInvalidNullOpError([In] string AOperation)
        {
            // This always throws, using the exception class given by
            // EVariantInvalidNullOpError.MetaClass.Instance, with the operation name as the only format
            // argument.
            throw EVariantError.CreateFmt(EVariantInvalidNullOpError.MetaClass.Instance, Elrevia.Delphi.Units.System.LoadResString(typeof (Elrevia.Vcl.Units.SysConst), "Elrevia.Vcl.SysConst:SInvalidVarNullOp"), new object[] { AOperation });
        }

        #endregion
        #endregion
        #endregion
    }
}
