/*
 * Variants are plain objects here: null is Empty, DBNull.Value is Null, an exception is an error
 * value, and any other value takes its variant type from its CLR type through
 * Variants.CTypeCodeToVarTypeArray. CopyAsSystemType and the typed helpers convert operands with
 * the ToXxx converters, and the string parsers raise FormatException for them to turn into cast
 * errors. The Unhandled* reporters send each failure through HandleExceptionTranslation before
 * reporting an invalid operation. The division and modulus helpers form chains that widen Int32 to
 * Int64, to decimal and then to double. While a fallback or wider step runs, System.ExceptObject
 * holds the failure that caused it, and it is cleared afterwards.
 */
using System;
using System.Globalization;
using Elrevia.Delphi;
using DelphiSystem = Elrevia.Delphi.Units.System;

namespace Elrevia.Vcl
{
	/// <summary>
	/// The value model, the error raisers and the typed helpers the variant operators call.
	/// </summary>
	public partial class VariantHelper : TClassHelperBase
	{
		#region Value model

		/// <summary>
		/// Empty is null, so VarType gives 0 for it.
		/// </summary>
		public static object Unassigned() { return null; }

		/// <summary>
		/// VarType(DBNull) reads TypeCode.DBNull, which is 2, and CTypeCodeToVarTypeArray[2] is 1,
		/// Null.
		/// </summary>
		public static object Null() { return DBNull.Value; }

		/// <summary>
		/// A System.Array or any other IList; ArrayDimCount counts an IList as one dimension.
		/// </summary>
		public static bool IsArray(object AValue) { return AValue is System.Collections.IList; }

		/// <summary>
		/// The type is taken from the runtime value, so a boxed int gives 3, Integer, whatever the
		/// declared type was.
		/// </summary>
		public static int VarType(object AValue) { return (AValue == null) ? 0 : VarType(AValue.GetType()); }

		/// <summary>
		/// The variant type a value of the CLR type AType has. Currency and TDateTime report
		/// TypeCode.Object, so they, byte arrays and exceptions (error values) are told apart first.
		/// </summary>
		public static int VarType(Type AType)
		{
			// These checks come before the table because Currency and TDateTime would otherwise
			// fall into TypeCode.Object and report 12, Object.
			if (AType == typeof(Currency)) return 6;
			if (AType == typeof(TDateTime)) return 7;
			// 8209 is 0x2000 | 17, the array flag with Byte, so VarTypeAsText shows "Array of
			// Byte".
			if (AType == typeof(byte[])) return 8209;
			// Exception and any class derived from it report 10, Error.
			if (typeof(Exception).IsAssignableFrom(AType)) return 10;
			// For example, typeof(int) has TypeCode.Int32, which is 9, and the table entry is 3,
			// Integer. typeof(string) has TypeCode 18 and gives 8, String. Any other class gives
			// TypeCode.Object and 12, Object.
			return Units.Variants.CTypeCodeToVarTypeArray[(int)Type.GetTypeCode(AType)];
		}

		/// <summary>
		/// Indexed by variant type 0..23. Slot 15 is null, so VarTypeAsText falls back to the hex
		/// form for it.
		/// </summary>
		private static readonly string[] CVarTypeNames = { "Empty", "Null", "Smallint", "Integer", "Single", "Double",
			"Currency", "Date", "String", "Dispatch", "Error", "Boolean", "Object", "Unknown", "Decimal", null,
			"ShortInt", "Byte", "Word", "LongWord", "Int64", "UInt64", "Char", "DateTime" };

		/// <summary>
		/// The name of a variant type for messages; 0x2000 marks an array of the type in the low bits.
		/// </summary>
		public static string VarTypeAsText(int AType)
		{
			// The mask keeps the low 12 bits: 0x2011 becomes 17, "Byte". The low part has no
			// 0x2000 bit, so the recursion goes only one level deep.
			if ((AType & 0x2000) != 0) return "Array of " + VarTypeAsText(AType & 0xFFF);
			string Result = (AType >= 0 && AType < CVarTypeNames.Length) ? CVarTypeNames[AType] : null;
			// Codes with no name give "$" and four hex digits: 15 gives "$000F" and 256 gives
			// "$0100".
			return Result ?? "$" + AType.ToString("X4");
		}

		/// <summary>
		/// Variant to bool, the same as ToBoolean.
		/// </summary>
		public static bool op_Implicit(object AValue) { return ToBoolean(AValue); }

		/// <summary>
		/// Converts AValue to the CLR type ASystemType with the ToXxx method of its variant type, or
		/// ConvertToType for other types. When that fails and AFallBack is set, the conversion is
		/// retried through a double and then through a string.
		/// </summary>
		public static object CopyAsSystemType(object AValue, Type ASystemType, bool AFallBack)
		{
			object Result;
			try
			{
				// A value that already has the target type is returned as it is, without
				// conversion.
				if (ASystemType.IsInstanceOfType(AValue))
					Result = AValue;
				else switch (VarType(ASystemType))
				{
					// A DBNull target type has variant type 1.
					case 1: Result = ToDBNull(AValue); break;
					case 2: Result = ToInt16(AValue); break;
					case 3: Result = ToInt32(AValue); break;
					case 4: Result = ToSingle(AValue); break;
					case 5: Result = ToDouble(AValue); break;
					case 6: Result = ToCurrency(AValue); break;
					case 7: Result = ToTDateTime(AValue); break;
					case 8: Result = ToString(AValue); break;
					case 11: Result = ToBoolean(AValue); break;
					case 14: Result = ToDecimal(AValue); break;
					case 16: Result = ToSByte(AValue); break;
					case 17: Result = ToByte(AValue); break;
					case 18: Result = ToUInt16(AValue); break;
					case 19: Result = ToUInt32(AValue); break;
					case 20: Result = ToInt64(AValue); break;
					case 21: Result = ToUInt64(AValue); break;
					case 22: Result = ToChar(AValue); break;
					case 23: Result = ToDateTime(AValue); break;
					// A byte[] target has variant type 8209 (see VarType).
					case 8209: Result = ToBytes(AValue); break;
					// Error (10), Object (12) and Unknown (13) target types have no dedicated
					// case, so they go to ConvertToType.
					default: Result = ConvertToType(AValue, ASystemType); break;
				}
			}
			catch (Exception E)
			{
				// With AFallBack false, the first failure propagates with its stack trace intact.
				if (!AFallBack) throw;
				// ExceptObject holds the failure while ConvertViaDouble runs, so the code it calls
				// sees the exception being handled.
				DelphiSystem.ExceptObject = E;
				Result = ConvertViaDouble(AValue, ASystemType);
				DelphiSystem.ExceptObject = null;
			}
			return Result;
		}

		/// <summary>
		/// Rounds half to even; NaN and values outside the UInt64 range raise OverflowException.
		/// </summary>
		private static ulong DoubleToUInt64(double AValue) { return checked((ulong)Math.Round(AValue)); }

		/// <summary>
		/// Integer text is read as an integer; other text takes the default route through a
		/// double, rounded half to even, which raises on text that is no number.
		/// </summary>
		private static int StringToInt32(string S)
		{
			int Result;
			// Integer text is read exactly first. For example, "2.5" fails TryStrToInt, goes
			// through the double and rounds to 2, while "3.5" rounds to 4. The checked cast raises
			// OverflowException beyond the Int32 range.
			if (!Units.SysUtils.TryStrToInt(S, out Result))
				Result = checked((int)Math.Round(StringToDouble(S)));
			return Result;
		}

		/// <summary>
		/// The parsers raise on text that is no number, date or boolean; the ToXxx callers turn
		/// that into a type cast error.
		/// </summary>
		private static T Parsed<T>(bool AParsed, T AValue)
		{
			// The FormatException carries no message; only its type matters to the callers.
			if (!AParsed) throw new FormatException();
			return AValue;
		}
		private static double StringToDouble(string S) { double Result; return Parsed(Units.SysUtils.TryStrToFloat(S, out Result), Result); }
		private static bool StringToBoolean(string S) { return Units.SysUtils.StrToBool(S, false); }
		private static decimal StringToDecimal(string S)
		{
			// The same separators as TryStrToFloat: the culture's, adjusted to SysUtils' globals.
			NumberFormatInfo LFormat = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
			// The clone is a writable copy, so the adjustment leaves the current culture's own
			// format unchanged.
			Units.SysUtils.AdjustFormatProvider(LFormat, false);
			// NumberStyles.Float allows blanks, a leading sign, a decimal point and an exponent
			// but no group separators. For example, "1,000" raises FormatException under a culture
			// whose group separator is a comma.
			return decimal.Parse(S, NumberStyles.Float, LFormat);
		}
		private static uint StringToUInt32(string S) { uint Result; return Parsed(Units.SysUtils.TryStrToLongWord(S, out Result), Result); }
		private static long StringToInt64(string S) { long Result; return Parsed(Units.SysUtils.TryStrToInt64(S, out Result), Result); }
		private static ulong StringToUInt64(string S) { ulong Result; return Parsed(Units.SysUtils.TryStrToUInt64(S, out Result), Result); }
		private static Currency StringToCurrency(string S) { Currency Result; return Parsed(Units.SysUtils.TryStrToCurr(S, out Result), Result); }
		/// <summary>
		/// DateTime.Parse raises FormatException on text that is no date, just as the Parsed
		/// wrappers do.
		/// </summary>
		private static DateTime StringToDateTime(string S) { return DateTime.Parse(S, CultureInfo.CurrentCulture); }

		#endregion

		#region Error raisers and reporters

		public static void VarTypeCastError(int AType)
		{
			// The message SInvalidVarCast is formatted with the name of the one type involved.
			throw new EVariantTypeCastError(Units.SysUtils.Format(DelphiSystem.LoadResString(typeof(Units.SysConst), "Elrevia.Vcl.SysConst:SInvalidVarCast"), new object[] { VarTypeAsText(AType) }));
		}

		public static void VarTypeCastError(int ASourceType, int ADestType)
		{
			// The message SVarTypeCouldNotConvert is formatted with the source type name first,
			// then the destination type name.
			throw new EVariantTypeCastError(Units.SysUtils.Format(DelphiSystem.LoadResString(typeof(Units.SysConst), "Elrevia.Vcl.SysConst:SVarTypeCouldNotConvert"), new object[] { VarTypeAsText(ASourceType), VarTypeAsText(ADestType) }));
		}

		public static void VarTypeCastOverflowError(int AType)
		{
			// Same as VarTypeCastError, but raised as EVariantTypeCastOverflowError with the
			// message SVarOverflow.
			throw new EVariantTypeCastOverflowError(Units.SysUtils.Format(DelphiSystem.LoadResString(typeof(Units.SysConst), "Elrevia.Vcl.SysConst:SVarOverflow"), new object[] { VarTypeAsText(AType) }));
		}

		public static void VarTypeCastOverflowError(int ASourceType, int ADestType)
		{
			// The source type comes first, then the destination type, in the message
			// SVarTypeConvertOverflow.
			throw new EVariantTypeCastOverflowError(Units.SysUtils.Format(DelphiSystem.LoadResString(typeof(Units.SysConst), "Elrevia.Vcl.SysConst:SVarTypeConvertOverflow"), new object[] { VarTypeAsText(ASourceType), VarTypeAsText(ADestType) }));
		}

		/// <summary>
		/// A Null may not be converted to ADestType (NullStrictConvert is set).
		/// </summary>
		public static void VarTypeNullCastError(int ADestType) { VarTypeCastError(1, ADestType); }

		/// <summary>
		/// The value's class has no method for the operation.
		/// </summary>
		public static void VarInvalidInvokeError(string AOperation, int ASourceType) { VarInvalidOpError(AOperation, ASourceType); }

		/// <summary>
		/// Raises DivideByZeroException, which HandleExceptionTranslation passes on unchanged.
		/// </summary>
		public static void VarDivideByZeroError() { throw new DivideByZeroException(); }

		public static void VarInvalidArgError()
		{
			// EVariantError itself is raised for an invalid argument, not one of its subclasses.
			throw new EVariantError(DelphiSystem.LoadResString(typeof(Units.SysConst), "Elrevia.Vcl.SysConst:SVarInvalid"));
		}

		public static void VarNotAnArrayError()
		{
			throw new EVariantError(DelphiSystem.LoadResString(typeof(Units.SysConst), "Elrevia.Vcl.SysConst:SVarNotArray"));
		}

		public static void VarArrayCreateIllegalBoundsError()
		{
			throw new EVariantError(DelphiSystem.LoadResString(typeof(Units.SysConst), "Elrevia.Vcl.SysConst:SVarArrayCreate"));
		}

		/// <summary>
		/// A failed conversion: range, overflow and cast failures become the variant cast errors,
		/// anything else is raised again as it is.
		/// </summary>
		public static void UnhandledConversionException(Exception E, int ASourceType, int ADestType)
		{
			// HandleExceptionTranslation raises the translated errors itself. A true result means
			// E was not translated, so it is raised again here.
			if (HandleExceptionTranslation(E, ASourceType, ADestType))
				throw E;
		}

		/// <summary>
		/// A failed operation: after the translation of conversion failures, it is reported as an
		/// invalid operation on the operands' types.
		/// </summary>
		public static void UnhandledOperationException(Exception E, string AOperation, object ALeft, object ARight)
		{
			// The operand types serve as both source and destination types in the translation. A
			// failure that is not translated becomes an invalid operation error naming AOperation
			// and both types.
			if (HandleExceptionTranslation(E, VarType(ALeft), VarType(ARight)))
				VarInvalidOpError(AOperation, VarType(ALeft), VarType(ARight));
		}

		public static void UnhandledOperationException(Exception E, string AOperation, object AValue)
		{
			// The one-operand form, used for unary operations such as Not.
			if (HandleExceptionTranslation(E, VarType(AValue)))
				VarInvalidOpError(AOperation, VarType(AValue));
		}

		/// <summary>
		/// A failed method call on an object is reported exactly like a failed operation, with the
		/// method name in place of the operation.
		/// </summary>
		public static void UnhandledInvokeException(Exception E, string AMethod, object ALeft, object ARight) { UnhandledOperationException(E, AMethod, ALeft, ARight); }

		public static void UnhandledInvokeException(Exception E, string AMethod, object AValue) { UnhandledOperationException(E, AMethod, AValue); }

		#endregion

		#region Division and modulus helpers

		/// <summary>
		/// Runs the next, wider helper of a chain after AFailure, which is the current exception
		/// meanwhile.
		/// </summary>
		private static object Widen(Exception AFailure, Func<object, object, object> ANext, object ALeft, object ARight)
		{
			// Each step of a chain sets ExceptObject to its own failure and clears it when the
			// next step returns. So during the deepest call it holds the most recent failure, and
			// it is null once the whole chain has returned.
			DelphiSystem.ExceptObject = AFailure;
			object Result = ANext(ALeft, ARight);
			DelphiSystem.ExceptObject = null;
			return Result;
		}

		private static object DivideUInt32(object ALeft, object ARight)
		{
			// Both operands are converted to double before dividing, so 7 / 2 gives 3.5. A zero
			// divisor yields infinity or NaN, which is handed to CheckFinite.
			try { return Units.SysUtils.CheckFinite((double)ToUInt32(ALeft) / ToUInt32(ARight)); }
			catch (Exception E) { return Widen(E, DivideUInt64, ALeft, ARight); }
		}

		// Integer division truncates toward zero; a zero divisor or an overflow widens the
		// operation as in Add, until IntDivideDouble reports it.
		private static object IntDivideInt32(object ALeft, object ARight)
		{
			// The checked context makes int.MinValue / -1 raise. IntDivideInt64 then returns
			// 2147483648 as an Int64.
			try { return checked(ToInt32(ALeft) / ToInt32(ARight)); }
			catch (Exception E) { return Widen(E, IntDivideInt64, ALeft, ARight); }
		}

		private static object IntDivideUInt32(object ALeft, object ARight)
		{
			// Unsigned division cannot overflow, so only a zero divisor or a failed ToUInt32
			// conversion moves the operation on to UInt64.
			try { return ToUInt32(ALeft) / ToUInt32(ARight); }
			catch (Exception E) { return Widen(E, IntDivideUInt64, ALeft, ARight); }
		}

		private static object IntDivideInt64(object ALeft, object ARight)
		{
			// long.MinValue / -1 raises here, and IntDivideDecimal returns 9223372036854775808.
			try { return checked(ToInt64(ALeft) / ToInt64(ARight)); }
			catch (Exception E) { return Widen(E, IntDivideDecimal, ALeft, ARight); }
		}

		private static object IntDivideUInt64(object ALeft, object ARight)
		{
			// Both 64-bit paths meet at decimal, which holds every Int64 and UInt64 value.
			try { return ToUInt64(ALeft) / ToUInt64(ARight); }
			catch (Exception E) { return Widen(E, IntDivideDecimal, ALeft, ARight); }
		}

		private static object IntDivideDecimal(object ALeft, object ARight)
		{
			// decimal.Truncate drops the fraction of the exact quotient. A zero divisor raises
			// DivideByZeroException and moves on to double.
			try { return decimal.Truncate(ToDecimal(ALeft) / ToDecimal(ARight)); }
			catch (Exception E) { return Widen(E, IntDivideDouble, ALeft, ARight); }
		}

		private static object IntDivideDouble(object ALeft, object ARight)
		{
			try
			{
				double LDivisor = ToDouble(ARight);
				// The explicit check is needed because dividing a double by zero gives infinity
				// instead of raising. So 1 div 0 fails at the Int32, Int64 and decimal steps and
				// ends here with DivideByZeroException.
				if (LDivisor == 0.0) VarDivideByZeroError();
				// Trunc converts with a checked cast, so a quotient outside the Int64 range raises
				// OverflowException, which is reported below.
				return DelphiSystem.Trunc(ToDouble(ALeft) / LDivisor);
			}
			catch (Exception E)
			{
				UnhandledOperationException(E, "IntDivide", ALeft, ARight);
				// Reached only when UnhandledOperationException returns without raising.
				return Unassigned();
			}
		}

		// The remainder takes the sign of the left operand; failures widen as in IntDivide.
		private static object ModulusInt32(object ALeft, object ARight)
		{
			// int.MinValue % -1 may raise in a checked context; the Int64 step then returns 0.
			try { return checked(ToInt32(ALeft) % ToInt32(ARight)); }
			catch (Exception E) { return Widen(E, ModulusInt64, ALeft, ARight); }
		}

		private static object ModulusUInt32(object ALeft, object ARight)
		{
			// Unsigned remainders fail only on a zero divisor or a failed conversion.
			try { return ToUInt32(ALeft) % ToUInt32(ARight); }
			catch (Exception E) { return Widen(E, ModulusUInt64, ALeft, ARight); }
		}

		private static object ModulusInt64(object ALeft, object ARight)
		{
			try { return checked(ToInt64(ALeft) % ToInt64(ARight)); }
			catch (Exception E) { return Widen(E, ModulusDecimal, ALeft, ARight); }
		}

		private static object ModulusUInt64(object ALeft, object ARight)
		{
			try { return ToUInt64(ALeft) % ToUInt64(ARight); }
			catch (Exception E) { return Widen(E, ModulusDecimal, ALeft, ARight); }
		}

		private static object ModulusDecimal(object ALeft, object ARight)
		{
			// A zero divisor raises DivideByZeroException for decimal, so it moves on to the
			// double step.
			try { return ToDecimal(ALeft) % ToDecimal(ARight); }
			catch (Exception E) { return Widen(E, ModulusDouble, ALeft, ARight); }
		}

		private static object ModulusDouble(object ALeft, object ARight)
		{
			try
			{
				double LDivisor = ToDouble(ARight);
				// Without this check, x % 0.0 would give NaN; here it raises DivideByZeroException
				// instead.
				if (LDivisor == 0.0) VarDivideByZeroError();
				// For example, -7 % 2 gives -1, which keeps the left operand's sign.
				return Units.SysUtils.CheckFinite(ToDouble(ALeft) % LDivisor);
			}
			catch (Exception E)
			{
				UnhandledOperationException(E, "Modulus", ALeft, ARight);
				return Unassigned();
			}
		}

		#endregion

		#region Not, logical, bitwise and comparison helpers

		private static object NotBoolean(object AValue) { return !ToBoolean(AValue); }

		/// <summary>
		/// The complement keeps the width of the operand's own type (Smallint, ShortInt, Byte, Word).
		/// </summary>
		private static object NotInt32(object AValue, int AType)
		{
			// For example, Byte 5 gives ~5 = -6, and the Byte cast keeps the low 8 bits, 250. A
			// Smallint 5 stays -6.
			int Result = ~ToInt32(AValue);
			switch (AType)
			{
				case 2: return (short)Result;
				case 16: return (sbyte)Result;
				case 17: return (byte)Result;
				case 18: return (ushort)Result;
			}
			return Result;
		}

		/// <summary>
		/// AType has no effect here. For example, ~0u gives 4294967295.
		/// </summary>
		private static object NotUInt32(object AValue, int AType) { return ~ToUInt32(AValue); }
		private static object NotInt64(object AValue) { return ~ToInt64(AValue); }
		private static object NotUInt64(object AValue) { return ~ToUInt64(AValue); }

		/// <summary>
		/// The bool &amp; and | operators do not short-circuit, so both operands are always
		/// converted. A bad right operand raises even when the left one already decides the result.
		/// </summary>
		private static object op_BoolAnd(object ALeft, object ARight) { return ToBoolean(ALeft) & ToBoolean(ARight); }
		private static object op_BoolOr(object ALeft, object ARight) { return ToBoolean(ALeft) | ToBoolean(ARight); }
		private static object op_BoolExOr(object ALeft, object ARight) { return ToBoolean(ALeft) ^ ToBoolean(ARight); }

		private static object op_I32And(object ALeft, object ARight) { return ToInt32(ALeft) & ToInt32(ARight); }
		private static object op_I32Or(object ALeft, object ARight) { return ToInt32(ALeft) | ToInt32(ARight); }
		private static object op_I32ExOr(object ALeft, object ARight) { return ToInt32(ALeft) ^ ToInt32(ARight); }
		/// <summary>
		/// The shift count of a 32-bit value is masked to its low 5 bits, so 1 &lt;&lt; 33 gives 2.
		/// &gt;&gt; on int copies the sign bit, while &gt;&gt; on uint fills with zeros.
		/// </summary>
		private static object op_I32Shl(object ALeft, object ARight) { return ToInt32(ALeft) << ToInt32(ARight); }
		private static object op_I32Shr(object ALeft, object ARight) { return ToInt32(ALeft) >> ToInt32(ARight); }
		private static object op_U32And(object ALeft, object ARight) { return ToUInt32(ALeft) & ToUInt32(ARight); }
		private static object op_U32Or(object ALeft, object ARight) { return ToUInt32(ALeft) | ToUInt32(ARight); }
		private static object op_U32ExOr(object ALeft, object ARight) { return ToUInt32(ALeft) ^ ToUInt32(ARight); }
		/// <summary>
		/// The shift count is always converted with ToInt32, whatever the type of the value being
		/// shifted.
		/// </summary>
		private static object op_U32Shl(object ALeft, object ARight) { return ToUInt32(ALeft) << ToInt32(ARight); }
		private static object op_U32Shr(object ALeft, object ARight) { return ToUInt32(ALeft) >> ToInt32(ARight); }
		private static object op_I64And(object ALeft, object ARight) { return ToInt64(ALeft) & ToInt64(ARight); }
		private static object op_I64Or(object ALeft, object ARight) { return ToInt64(ALeft) | ToInt64(ARight); }
		private static object op_I64ExOr(object ALeft, object ARight) { return ToInt64(ALeft) ^ ToInt64(ARight); }
		/// <summary>
		/// The count of a 64-bit shift is masked to its low 6 bits, so 1 &lt;&lt; 65 gives 2.
		/// </summary>
		private static object op_I64Shl(object ALeft, object ARight) { return ToInt64(ALeft) << ToInt32(ARight); }
		private static object op_I64Shr(object ALeft, object ARight) { return ToInt64(ALeft) >> ToInt32(ARight); }
		private static object op_U64And(object ALeft, object ARight) { return ToUInt64(ALeft) & ToUInt64(ARight); }
		private static object op_U64Or(object ALeft, object ARight) { return ToUInt64(ALeft) | ToUInt64(ARight); }
		private static object op_U64ExOr(object ALeft, object ARight) { return ToUInt64(ALeft) ^ ToUInt64(ARight); }
		private static object op_U64Shl(object ALeft, object ARight) { return ToUInt64(ALeft) << ToInt32(ARight); }
		private static object op_U64Shr(object ALeft, object ARight) { return ToUInt64(ALeft) >> ToInt32(ARight); }

		/// <summary>
		/// The comparison helpers return bool, unlike the object results of the arithmetic helpers
		/// above.
		/// </summary>
		private static bool op_I32Equal(object ALeft, object ARight) { return ToInt32(ALeft) == ToInt32(ARight); }
		private static bool op_I32NotEqual(object ALeft, object ARight) { return ToInt32(ALeft) != ToInt32(ARight); }
		private static bool op_I32LessThan(object ALeft, object ARight) { return ToInt32(ALeft) < ToInt32(ARight); }
		private static bool op_I32LessThanEqual(object ALeft, object ARight) { return ToInt32(ALeft) <= ToInt32(ARight); }
		private static bool op_I32GreaterThan(object ALeft, object ARight) { return ToInt32(ALeft) > ToInt32(ARight); }
		private static bool op_I32GreaterThanEqual(object ALeft, object ARight) { return ToInt32(ALeft) >= ToInt32(ARight); }
		private static bool op_U32Equal(object ALeft, object ARight) { return ToUInt32(ALeft) == ToUInt32(ARight); }
		private static bool op_U32NotEqual(object ALeft, object ARight) { return ToUInt32(ALeft) != ToUInt32(ARight); }
		private static bool op_U32LessThan(object ALeft, object ARight) { return ToUInt32(ALeft) < ToUInt32(ARight); }
		private static bool op_U32LessThanEqual(object ALeft, object ARight) { return ToUInt32(ALeft) <= ToUInt32(ARight); }
		private static bool op_U32GreaterThan(object ALeft, object ARight) { return ToUInt32(ALeft) > ToUInt32(ARight); }
		private static bool op_U32GreaterThanEqual(object ALeft, object ARight) { return ToUInt32(ALeft) >= ToUInt32(ARight); }
		private static bool op_I64Equal(object ALeft, object ARight) { return ToInt64(ALeft) == ToInt64(ARight); }
		private static bool op_I64NotEqual(object ALeft, object ARight) { return ToInt64(ALeft) != ToInt64(ARight); }
		private static bool op_I64LessThan(object ALeft, object ARight) { return ToInt64(ALeft) < ToInt64(ARight); }
		private static bool op_I64LessThanEqual(object ALeft, object ARight) { return ToInt64(ALeft) <= ToInt64(ARight); }
		private static bool op_I64GreaterThan(object ALeft, object ARight) { return ToInt64(ALeft) > ToInt64(ARight); }
		private static bool op_I64GreaterThanEqual(object ALeft, object ARight) { return ToInt64(ALeft) >= ToInt64(ARight); }
		private static bool op_U64Equal(object ALeft, object ARight) { return ToUInt64(ALeft) == ToUInt64(ARight); }
		private static bool op_U64NotEqual(object ALeft, object ARight) { return ToUInt64(ALeft) != ToUInt64(ARight); }
		private static bool op_U64LessThan(object ALeft, object ARight) { return ToUInt64(ALeft) < ToUInt64(ARight); }
		private static bool op_U64LessThanEqual(object ALeft, object ARight) { return ToUInt64(ALeft) <= ToUInt64(ARight); }
		private static bool op_U64GreaterThan(object ALeft, object ARight) { return ToUInt64(ALeft) > ToUInt64(ARight); }
		private static bool op_U64GreaterThanEqual(object ALeft, object ARight) { return ToUInt64(ALeft) >= ToUInt64(ARight); }
		/// <summary>
		/// Decimal comparison ignores scale, so 1.0 and 1.00 are equal.
		/// </summary>
		private static bool op_DecEqual(object ALeft, object ARight) { return ToDecimal(ALeft) == ToDecimal(ARight); }
		private static bool op_DecNotEqual(object ALeft, object ARight) { return ToDecimal(ALeft) != ToDecimal(ARight); }
		private static bool op_DecLessThan(object ALeft, object ARight) { return ToDecimal(ALeft) < ToDecimal(ARight); }
		private static bool op_DecLessThanEqual(object ALeft, object ARight) { return ToDecimal(ALeft) <= ToDecimal(ARight); }
		private static bool op_DecGreaterThan(object ALeft, object ARight) { return ToDecimal(ALeft) > ToDecimal(ARight); }
		private static bool op_DecGreaterThanEqual(object ALeft, object ARight) { return ToDecimal(ALeft) >= ToDecimal(ARight); }
		/// <summary>
		/// NaN is unequal to every value, itself included: every ordered comparison with NaN gives
		/// false, and op_DblNotEqual gives true.
		/// </summary>
		private static bool op_DblEqual(object ALeft, object ARight) { return ToDouble(ALeft) == ToDouble(ARight); }
		private static bool op_DblNotEqual(object ALeft, object ARight) { return ToDouble(ALeft) != ToDouble(ARight); }
		private static bool op_DblLessThan(object ALeft, object ARight) { return ToDouble(ALeft) < ToDouble(ARight); }
		private static bool op_DblLessThanEqual(object ALeft, object ARight) { return ToDouble(ALeft) <= ToDouble(ARight); }
		private static bool op_DblGreaterThan(object ALeft, object ARight) { return ToDouble(ALeft) > ToDouble(ARight); }
		private static bool op_DblGreaterThanEqual(object ALeft, object ARight) { return ToDouble(ALeft) >= ToDouble(ARight); }

		#endregion
	}
}
