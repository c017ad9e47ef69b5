/*
 * Gives boxed values Variant-style conversions and arithmetic. The op_Implicit overloads box
 * native and Delphi-style values as object, and the As* methods hand the object to the matching
 * To* converter. The arithmetic helpers each try one numeric type with overflow checking, and on
 * any exception move to a wider type. The add, subtract and multiply chains run Int32 to Int64 to
 * decimal to double, and UInt32 to UInt64 to decimal to double. Before each fallback the caught
 * exception is stored in the shared Elrevia.Delphi.Units.System.ExceptObject, which is cleared
 * once the fallback returns. Each chain's last step reports failure through
 * UnhandledOperationException and returns Unassigned, except that Add can first turn into string
 * concatenation.
 */
using System;
using System.Runtime.CompilerServices;
using System.CodeDom.Compiler;
using Elrevia.Delphi;
using Elrevia.Vcl;

namespace Elrevia.Vcl{
public partial class VariantHelper:TClassHelperBase {
/// <summary>
/// Each op_Implicit overload returns its argument boxed as object with its own static type, so a
/// later VarType or type test sees int, float, Currency and so on, not a common numeric type.
/// </summary>
public static object op_Implicit(int AValue)
{
return AValue;
}

public static object op_Implicit(float AValue)
{
return AValue;
}

public static object op_Implicit(double AValue)
{
return AValue;
}

public static object op_Implicit(DateTime AValue)
{
return AValue;
}

public static object op_Implicit(string AValue)
{
return AValue;
}

public static object op_Implicit(bool AValue)
{
return AValue;
}

public static object op_Implicit(decimal AValue)
{
return AValue;
}

public static object op_Implicit(sbyte AValue)
{
return AValue;
}

public static object op_Implicit(byte AValue)
{
return AValue;
}

public static object op_Implicit(ushort AValue)
{
return AValue;
}

public static object op_Implicit(uint AValue)
{
return AValue;
}

public static object op_Implicit(long AValue)
{
return AValue;
}

public static object op_Implicit(ulong AValue)
{
return AValue;
}

public static object op_Implicit(char AValue)
{
return AValue;
}

public static object op_Implicit(Currency AValue)
{
return AValue;
}

public static object op_Implicit(TDateTime AValue)
{
return AValue;
}

/// <summary>
/// Delphi's Extended is carried as a plain double, so this matches op_Implicit(double) and is
/// paired with AsExtended.
/// </summary>
public static object FromExtended(double AValue)
{
return AValue;
}

public static object op_Implicit(byte[] AValue)
{
return AValue;
}

/// <summary>
/// The AnsiString is not stored as-is: its Data bytes go through StringOf and the resulting string
/// is boxed, so it reads back as a string.
/// </summary>
public static object op_Implicit(AnsiString AValue)
{
return op_Implicit(Elrevia.Delphi.Units.System.StringOf(AValue.Data));
}

/// <summary>
/// Each As* method passes the object to the To* converter of the same type and returns its result
/// unchanged, so every rule for null, ranges and failures comes from that converter.
/// </summary>
public static DBNull AsDBNull(object AValue)
{
return ToDBNull(AValue);
}

public static short AsInt16(object AValue)
{
return ToInt16(AValue);
}

public static int AsInt32(object AValue)
{
return ToInt32(AValue);
}

public static float AsSingle(object AValue)
{
return ToSingle(AValue);
}

public static double AsDouble(object AValue)
{
return ToDouble(AValue);
}

public static DateTime AsDateTime(object AValue)
{
return ToDateTime(AValue);
}

public static string AsString(object AValue)
{
return ToString(AValue);
}

public static bool AsBoolean(object AValue)
{
return ToBoolean(AValue);
}

public static decimal AsDecimal(object AValue)
{
return ToDecimal(AValue);
}

public static sbyte AsSByte(object AValue)
{
return ToSByte(AValue);
}

public static byte AsByte(object AValue)
{
return ToByte(AValue);
}

public static ushort AsUInt16(object AValue)
{
return ToUInt16(AValue);
}

public static uint AsUInt32(object AValue)
{
return ToUInt32(AValue);
}

public static long AsInt64(object AValue)
{
return ToInt64(AValue);
}

public static ulong AsUInt64(object AValue)
{
return ToUInt64(AValue);
}

public static char AsChar(object AValue)
{
return ToChar(AValue);
}

public static Currency AsCurrency(object AValue)
{
return ToCurrency(AValue);
}

public static TDateTime AsTDateTime(object AValue)
{
return ToTDateTime(AValue);
}

public static double AsExtended(object AValue)
{
return ToDouble(AValue);
}

public static byte[] AsBytes(object AValue)
{
return ToBytes(AValue);
}

/// <summary>
/// Converts the value to a string first, then stores that string's bytes from BytesOf in Data. This
/// is the reverse of op_Implicit(AnsiString).
/// </summary>
public static AnsiString AsAnsiString(object AValue)
{
AnsiString f;
{
f.Data = Elrevia.Delphi.Units.System.BytesOf(ToString(AValue));

}
return f;
}

/// <summary>
/// Delphi-style Booleans use all bits set for true: true gives -(1) = -1 as a short, and false
/// gives 0.
/// </summary>
public static WordBool AsWordBool(object AValue)
{
return (WordBool) (short)(-(ToBoolean(AValue) ? 1 : 0));
}

/// <summary>
/// Same mapping as AsWordBool but at 32-bit width: true becomes -1 and false becomes 0.
/// </summary>
public static LongBool AsLongBool(object AValue)
{
return (LongBool) (-(ToBoolean(AValue) ? 1 : 0));
}

/// <summary>
/// Instance methods act on FInstance. The index array is passed unchanged to set_Items, so its
/// length and bounds are checked there.
/// </summary>
public void SetItemAt(int[] AIndices, object AValue)
{
set_Items( FInstance, AIndices, AValue );

}

/// <summary>
/// params lets callers write GetItemAt(i, j). An empty list passes an empty array to get_Items.
/// </summary>
public object GetItemAt(params int[] AIndices)
{
return get_Items( FInstance, AIndices );
}

/// <summary>
/// Converts by going through string: the value is first copied as a string, and that string is then
/// copied as the target type.
/// </summary>
private static object ConvertFromString(object AValue, Type ASystemType)
{
object f;
// A value that is already a string is not converted here. It is reported through VarTypeCastError,
// and Unassigned is returned if that call returns.
if (AValue is string )
{
 VarTypeCastError(VarType(AValue), VarType(ASystemType)  );
 f = Unassigned();
}
else
{
{
 f = CopyAsSystemType(AValue, typeof(string)  , false)  ;
 f = CopyAsSystemType(f, ASystemType  , false)  ;
}
}
return f;
}

/// <summary>
/// Tries a route through double first, then falls back to the string route of ConvertFromString.
/// </summary>
private static object ConvertViaDouble(object AValue, Type ASystemType)
{
object f;
// A double input skips the double step and goes straight to the string route.
if (AValue is double )
{
 f = ConvertFromString(AValue, ASystemType);
}
else
try
{
{
 // Two steps: first to double, then from that double to the requested type. A throw from either
 // step ends in the catch.
 f = CopyAsSystemType(AValue, typeof(double)  , false)  ;
 f = CopyAsSystemType(f, ASystemType  , false)  ;
}
}
catch (Exception E)
{
object LException;
 // A non-Exception object thrown by other code arrives wrapped in RuntimeWrappedException, so the
 // wrapped object is taken out and ExceptObject holds what was actually thrown.
 LException = E is RuntimeWrappedException ? ((RuntimeWrappedException) E).WrappedException : E;
{
 // ExceptObject stays set while the fallback runs and is reset to null after it returns. Every
 // helper below repeats this pattern.
 Elrevia.Delphi.Units.System.ExceptObject = LException;
 f = ConvertFromString(AValue, ASystemType);
 Elrevia.Delphi.Units.System.ExceptObject = null;
}
}
return f;
}

/// <summary>
/// Negates numerically when the value converts to double. Otherwise it negates the value's Boolean
/// integer form.
/// </summary>
private static object NegateAsDouble(object AValue)
{
object f;
try
{
{
double VLResult = -ToDouble(AValue)

;
// A NaN or infinite result is treated as a failure, so it moves to the Boolean path rather than
// being returned.
if ( double.IsNaN(VLResult) || double.IsInfinity(VLResult)  )
    throw new OverflowException();

 f = VLResult;
}
}
catch (Exception E)
{
object LException;
 LException = E is RuntimeWrappedException ? ((RuntimeWrappedException) E).WrappedException : E;
{
 Elrevia.Delphi.Units.System.ExceptObject = LException;
try
{
{
 // The fallback negates BooleanAsInteger of the value's Boolean form and returns the result typed
 // as byte.
 f = op_Implicit((byte)checked(-BooleanAsInteger(ToBoolean(AValue))));
}
}
catch (Exception E1)
{
 Elrevia.Delphi.Units.System.ExceptObject = E1;
{
 // Both attempts failed, so the second exception is reported under the operation name "Negative".
 UnhandledOperationException(E1, "Negative", AValue  );
 f = Unassigned();
}
 Elrevia.Delphi.Units.System.ExceptObject = null;
}
 Elrevia.Delphi.Units.System.ExceptObject = null;
}
}
return f;
}

/// <summary>
/// Negates an unsigned 64-bit value, which has no signed type wide enough for every input.
/// </summary>
private static object NegateUInt64(object AValue)
{
object f;
// A value above long.MaxValue cannot be negated as a long. For example, 9223372036854775808
// becomes the double -9.223372036854776E18.
if ( op_GreaterThan(AValue, op_Implicit(long.MaxValue))  )
{
double VLResult = -ToDouble(AValue)

;
if ( double.IsNaN(VLResult) || double.IsInfinity(VLResult)  )
    throw new OverflowException();

 f = VLResult;
}
else
{
 // A value up to long.MaxValue negates exactly as a long, so 5 gives -5L.
 f = checked(-ToInt64(AValue))
;
}
return f;
}

/// <summary>
/// The last resort for Add: both operands are converted to strings and joined, left then right.
/// </summary>
private static object AddString(object ALeft, object ARight)
{
object f;
try
{
{
 f = ToString(ALeft) + ToString(ARight);
}
}
catch (Exception E)
{
 Elrevia.Delphi.Units.System.ExceptObject = E;
{
 UnhandledOperationException(E, "Add", ALeft, ARight  );
 f = Unassigned();
}
 Elrevia.Delphi.Units.System.ExceptObject = null;
}
return f;
}

/// <summary>
/// Adds as doubles. On failure, addition becomes concatenation when either operand's VarType is one
/// of the two listed codes.
/// </summary>
private static object AddDouble(object ALeft, object ARight)
{
object f;
try
{
double VLResult = ToDouble(ALeft) + ToDouble(ARight)

;
// Overflow to infinity, such as 1e308 + 1e308, or a NaN result is turned into OverflowException so
// the catch can handle it. The subtract, multiply and divide double helpers use the same check.
if ( double.IsNaN(VLResult) || double.IsInfinity(VLResult)  )
    throw new OverflowException();

 f = VLResult;
}
catch (Exception E)
{
 Elrevia.Delphi.Units.System.ExceptObject = E;
// The left operand's type code is tested first, then the right one's. A match on either side gives
// concatenation.
switch (VarType(ALeft) )
{
case 8  :
case 22  :
 f = AddString(ALeft, ARight);
break;
default:

switch (VarType(ARight) )
{
case 8  :
case 22  :
 f = AddString(ALeft, ARight);
break;
default:

 // Neither operand matched, so the original exception is reported and Unassigned is returned.
 UnhandledOperationException(E, "Add", ALeft, ARight  );
 f = Unassigned();
break;
}

break;
}
 Elrevia.Delphi.Units.System.ExceptObject = null;
}
return f;
}

private static object AddDecimal(object ALeft, object ARight)
{
object f;
try
{
{
 // Decimal addition throws OverflowException past the decimal range even inside unchecked, so a
 // sum above about 7.9e28 moves to AddDouble.
 f = unchecked(ToDecimal(ALeft) + ToDecimal(ARight));
}
}
catch (Exception E)
{
object LException;
 LException = E is RuntimeWrappedException ? ((RuntimeWrappedException) E).WrappedException : E;
{
 Elrevia.Delphi.Units.System.ExceptObject = LException;
 f = AddDouble(ALeft, ARight);
 Elrevia.Delphi.Units.System.ExceptObject = null;
}
}
return f;
}

private static object AddInt64(object ALeft, object ARight)
{
object f;
try
{
{
 // checked makes overflow throw instead of wrapping. For example, 9223372036854775807 + 1 moves to
 // AddDecimal and gives 9223372036854775808m.
 f = checked(ToInt64(ALeft) + ToInt64(ARight));
}
}
catch (Exception E)
{
object LException;
 LException = E is RuntimeWrappedException ? ((RuntimeWrappedException) E).WrappedException : E;
{
 Elrevia.Delphi.Units.System.ExceptObject = LException;
 f = AddDecimal(ALeft, ARight);
 Elrevia.Delphi.Units.System.ExceptObject = null;
}
}
return f;
}

private static object AddUInt64(object ALeft, object ARight)
{
object f;
try
{
{
 // With checked arithmetic, an unsigned sum above ulong.MaxValue throws and the sum is redone as a
 // decimal.
 f = checked(ToUInt64(ALeft) + ToUInt64(ARight));
}
}
catch (Exception E)
{
object LException;
 LException = E is RuntimeWrappedException ? ((RuntimeWrappedException) E).WrappedException : E;
{
 Elrevia.Delphi.Units.System.ExceptObject = LException;
 f = AddDecimal(ALeft, ARight);
 Elrevia.Delphi.Units.System.ExceptObject = null;
}
}
return f;
}

private static object AddInt32(object ALeft, object ARight)
{
object f;
try
{
{
 // Entry step of the signed add chain. For example, int.MaxValue + 1 overflows here and AddInt64
 // returns 2147483648L.
 f = checked(ToInt32(ALeft) + ToInt32(ARight));
}
}
catch (Exception E)
{
object LException;
 LException = E is RuntimeWrappedException ? ((RuntimeWrappedException) E).WrappedException : E;
{
 Elrevia.Delphi.Units.System.ExceptObject = LException;
 f = AddInt64(ALeft, ARight);
 Elrevia.Delphi.Units.System.ExceptObject = null;
}
}
return f;
}

private static object AddUInt32(object ALeft, object ARight)
{
object f;
try
{
{
 // For example, 4294967295 + 1 overflows uint, and AddUInt64 returns 4294967296.
 f = checked(ToUInt32(ALeft) + ToUInt32(ARight));
}
}
catch (Exception E)
{
object LException;
 LException = E is RuntimeWrappedException ? ((RuntimeWrappedException) E).WrappedException : E;
{
 Elrevia.Delphi.Units.System.ExceptObject = LException;
 f = AddUInt64(ALeft, ARight);
 Elrevia.Delphi.Units.System.ExceptObject = null;
}
}
return f;
}

/// <summary>
/// End of the subtract chain: NaN, an infinite result or a failed conversion is reported under
/// "Subtract" and gives Unassigned.
/// </summary>
private static object SubtractDouble(object ALeft, object ARight)
{
object f;
try
{
double VLResult = ToDouble(ALeft) - ToDouble(ARight)

;
if ( double.IsNaN(VLResult) || double.IsInfinity(VLResult)  )
    throw new OverflowException();

 f = VLResult;
}
catch (Exception E)
{
 Elrevia.Delphi.Units.System.ExceptObject = E;
{
 UnhandledOperationException(E, "Subtract", ALeft, ARight  );
 f = Unassigned();
}
 Elrevia.Delphi.Units.System.ExceptObject = null;
}
return f;
}

private static object SubtractDecimal(object ALeft, object ARight)
{
object f;
try
{
{
 // Overflow past the decimal range throws and moves to SubtractDouble.
 f = ToDecimal(ALeft) - ToDecimal(ARight);
}
}
catch (Exception E)
{
object LException;
 LException = E is RuntimeWrappedException ? ((RuntimeWrappedException) E).WrappedException : E;
{
 Elrevia.Delphi.Units.System.ExceptObject = LException;
 f = SubtractDouble(ALeft, ARight);
 Elrevia.Delphi.Units.System.ExceptObject = null;
}
}
return f;
}

private static object SubtractInt64(object ALeft, object ARight)
{
object f;
try
{
{
 // A checked difference outside the long range, such as long.MinValue - 1, moves to decimal.
 f = checked(ToInt64(ALeft) - ToInt64(ARight));
}
}
catch (Exception E)
{
object LException;
 LException = E is RuntimeWrappedException ? ((RuntimeWrappedException) E).WrappedException : E;
{
 Elrevia.Delphi.Units.System.ExceptObject = LException;
 f = SubtractDecimal(ALeft, ARight);
 Elrevia.Delphi.Units.System.ExceptObject = null;
}
}
return f;
}

private static object SubtractUInt64(object ALeft, object ARight)
{
object f;
try
{
{
 // Unsigned subtraction underflows when the right operand is larger. For example, 0 - 1 throws
 // here and SubtractDecimal returns -1m.
 f = checked(ToUInt64(ALeft) - ToUInt64(ARight));
}
}
catch (Exception E)
{
object LException;
 LException = E is RuntimeWrappedException ? ((RuntimeWrappedException) E).WrappedException : E;
{
 Elrevia.Delphi.Units.System.ExceptObject = LException;
 f = SubtractDecimal(ALeft, ARight);
 Elrevia.Delphi.Units.System.ExceptObject = null;
}
}
return f;
}

private static object SubtractInt32(object ALeft, object ARight)
{
object f;
try
{
{
 // A checked difference outside the int range is redone as Int64.
 f = checked(ToInt32(ALeft) - ToInt32(ARight));
}
}
catch (Exception E)
{
object LException;
 LException = E is RuntimeWrappedException ? ((RuntimeWrappedException) E).WrappedException : E;
{
 Elrevia.Delphi.Units.System.ExceptObject = LException;
 f = SubtractInt64(ALeft, ARight);
 Elrevia.Delphi.Units.System.ExceptObject = null;
}
}
return f;
}

private static object SubtractUInt32(object ALeft, object ARight)
{
object f;
try
{
{
 // For example, 0 - 1 throws here, throws again in SubtractUInt64, and ends as -1m from
 // SubtractDecimal.
 f = checked(ToUInt32(ALeft) - ToUInt32(ARight));
}
}
catch (Exception E)
{
object LException;
 LException = E is RuntimeWrappedException ? ((RuntimeWrappedException) E).WrappedException : E;
{
 Elrevia.Delphi.Units.System.ExceptObject = LException;
 f = SubtractUInt64(ALeft, ARight);
 Elrevia.Delphi.Units.System.ExceptObject = null;
}
}
return f;
}

/// <summary>
/// End of the multiply chain: failures are reported under "Multiply" and give Unassigned.
/// </summary>
private static object MultiplyDouble(object ALeft, object ARight)
{
object f;
try
{
double VLResult = ToDouble(ALeft) * ToDouble(ARight)

;
if ( double.IsNaN(VLResult) || double.IsInfinity(VLResult)  )
    throw new OverflowException();

 f = VLResult;
}
catch (Exception E)
{
 Elrevia.Delphi.Units.System.ExceptObject = E;
{
 UnhandledOperationException(E, "Multiply", ALeft, ARight  );
 f = Unassigned();
}
 Elrevia.Delphi.Units.System.ExceptObject = null;
}
return f;
}

private static object MultiplyDecimal(object ALeft, object ARight)
{
object f;
try
{
{
 // For example, 1e20 * 1e20 = 1e40 is beyond the decimal range, so it throws and MultiplyDouble
 // returns 1E+40.
 f = ToDecimal(ALeft) * ToDecimal(ARight);
}
}
catch (Exception E)
{
object LException;
 LException = E is RuntimeWrappedException ? ((RuntimeWrappedException) E).WrappedException : E;
{
 Elrevia.Delphi.Units.System.ExceptObject = LException;
 f = MultiplyDouble(ALeft, ARight);
 Elrevia.Delphi.Units.System.ExceptObject = null;
}
}
return f;
}

private static object MultiplyInt64(object ALeft, object ARight)
{
object f;
try
{
{
 // For example, 1e10 * 1e10 = 1e20 overflows long, and MultiplyDecimal returns it exactly.
 f = checked(ToInt64(ALeft) * ToInt64(ARight));
}
}
catch (Exception E)
{
object LException;
 LException = E is RuntimeWrappedException ? ((RuntimeWrappedException) E).WrappedException : E;
{
 Elrevia.Delphi.Units.System.ExceptObject = LException;
 f = MultiplyDecimal(ALeft, ARight);
 Elrevia.Delphi.Units.System.ExceptObject = null;
}
}
return f;
}

private static object MultiplyUInt64(object ALeft, object ARight)
{
object f;
try
{
{
 // An unsigned product above ulong.MaxValue throws and moves to decimal.
 f = checked(ToUInt64(ALeft) * ToUInt64(ARight));
}
}
catch (Exception E)
{
object LException;
 LException = E is RuntimeWrappedException ? ((RuntimeWrappedException) E).WrappedException : E;
{
 Elrevia.Delphi.Units.System.ExceptObject = LException;
 f = MultiplyDecimal(ALeft, ARight);
 Elrevia.Delphi.Units.System.ExceptObject = null;
}
}
return f;
}

private static object MultiplyInt32(object ALeft, object ARight)
{
object f;
try
{
{
 // For example, 65536 * 65536 = 4294967296 overflows int, and MultiplyInt64 returns 4294967296L.
 f = checked(ToInt32(ALeft) * ToInt32(ARight));
}
}
catch (Exception E)
{
object LException;
 LException = E is RuntimeWrappedException ? ((RuntimeWrappedException) E).WrappedException : E;
{
 Elrevia.Delphi.Units.System.ExceptObject = LException;
 f = MultiplyInt64(ALeft, ARight);
 Elrevia.Delphi.Units.System.ExceptObject = null;
}
}
return f;
}

private static object MultiplyUInt32(object ALeft, object ARight)
{
object f;
try
{
{
 // A uint product that overflows is redone in UInt64.
 f = checked(ToUInt32(ALeft) * ToUInt32(ARight));
}
}
catch (Exception E)
{
object LException;
 LException = E is RuntimeWrappedException ? ((RuntimeWrappedException) E).WrappedException : E;
{
 Elrevia.Delphi.Units.System.ExceptObject = LException;
 f = MultiplyUInt64(ALeft, ARight);
 Elrevia.Delphi.Units.System.ExceptObject = null;
}
}
return f;
}

/// <summary>
/// End of the divide chain and the only place that tests for a zero divisor.
/// </summary>
private static object DivideDouble(object ALeft, object ARight)
{
object f;
double VLDouble;
try
{
{

 // The divisor is converted and tested before dividing, so a zero divisor goes to
 // VarDivideByZeroError rather than producing an infinity.
 VLDouble = ToDouble(ARight);
// This check is inside the try, so if VarDivideByZeroError throws, the catch reports that
// exception under "Divide" and returns Unassigned.
if ( VLDouble == 0.0  )
    VarDivideByZeroError(  );

double VLResult = ToDouble(ALeft) / VLDouble



;
// A nonzero divisor can still give an infinity, as in 1e308 / 1e-10, and that is reported as
// overflow.
if ( double.IsNaN(VLResult) || double.IsInfinity(VLResult)  )
    throw new OverflowException();

 f = VLResult;
}
}
catch (Exception E)
{
 Elrevia.Delphi.Units.System.ExceptObject = E;
{
 UnhandledOperationException(E, "Divide", ALeft, ARight  );
 f = Unassigned();
}
 Elrevia.Delphi.Units.System.ExceptObject = null;
}
return f;
}

private static object DivideDecimal(object ALeft, object ARight)
{
object f;
try
{
{
 // Decimal division by zero throws DivideByZeroException, which moves to DivideDouble and its zero
 // test.
 f = ToDecimal(ALeft) / ToDecimal(ARight);
}
}
catch (Exception E)
{
object LException;
 LException = E is RuntimeWrappedException ? ((RuntimeWrappedException) E).WrappedException : E;
{
 Elrevia.Delphi.Units.System.ExceptObject = LException;
 f = DivideDouble(ALeft, ARight);
 Elrevia.Delphi.Units.System.ExceptObject = null;
}
}
return f;
}

/// <summary>
/// Divides the Int64 forms as doubles, so 1 / 3 gives 0.3333333333333333 rather than 0.
/// </summary>
private static object DivideInt64(object ALeft, object ARight)
{
object f;
try
{
double VLDouble1 = (double)ToInt64(ALeft);
if ( double.IsNaN(VLDouble1) || double.IsInfinity(VLDouble1)  )
    throw new OverflowException();

double VLDouble2 = (double)ToInt64(ARight);
if ( double.IsNaN(VLDouble2) || double.IsInfinity(VLDouble2)  )
    throw new OverflowException();

// A zero divisor gives NaN (0 / 0) or an infinity (x / 0). Either one becomes OverflowException
// and moves to DivideDecimal.
double VLResult = VLDouble1 / VLDouble2

;
if ( double.IsNaN(VLResult) || double.IsInfinity(VLResult)  )
    throw new OverflowException();

 f = VLResult;
}
catch (Exception E)
{
object LException;
 LException = E is RuntimeWrappedException ? ((RuntimeWrappedException) E).WrappedException : E;
{
 Elrevia.Delphi.Units.System.ExceptObject = LException;
 f = DivideDecimal(ALeft, ARight);
 Elrevia.Delphi.Units.System.ExceptObject = null;
}
}
return f;
}

/// <summary>
/// Unsigned counterpart of DivideInt64: the quotient is always a double, and a zero divisor moves
/// to DivideDecimal.
/// </summary>
private static object DivideUInt64(object ALeft, object ARight)
{
object f;
try
{
double VLDouble1 = (double)ToUInt64(ALeft);
if ( double.IsNaN(VLDouble1) || double.IsInfinity(VLDouble1)  )
    throw new OverflowException();

double VLDouble2 = (double)ToUInt64(ARight);
if ( double.IsNaN(VLDouble2) || double.IsInfinity(VLDouble2)  )
    throw new OverflowException();

double VLResult = VLDouble1 / VLDouble2

;
if ( double.IsNaN(VLResult) || double.IsInfinity(VLResult)  )
    throw new OverflowException();

 f = VLResult;
}
catch (Exception E)
{
object LException;
 LException = E is RuntimeWrappedException ? ((RuntimeWrappedException) E).WrappedException : E;
{
 Elrevia.Delphi.Units.System.ExceptObject = LException;
 f = DivideDecimal(ALeft, ARight);
 Elrevia.Delphi.Units.System.ExceptObject = null;
}
}
return f;
}

/// <summary>
/// Entry step of the divide chain. A failure from the Int32 conversion or the division goes to
/// DivideInt64.
/// </summary>
private static object DivideInt32(object ALeft, object ARight)
{
object f;
try
{
// Integer operands are always divided as doubles, so 7 / 2 gives 3.5, not 3. A zero divisor yields
// an infinity or NaN, which becomes OverflowException and walks the Int64, decimal and double
// paths until the zero test in DivideDouble reports it.
double VLResult = (double)ToInt32(ALeft) / (double) ToInt32(ARight)



;
if ( double.IsNaN(VLResult) || double.IsInfinity(VLResult)  )
    throw new OverflowException();

 f = VLResult;
}
catch (Exception E)
{
object LException;
 LException = E is RuntimeWrappedException ? ((RuntimeWrappedException) E).WrappedException : E;
{
 Elrevia.Delphi.Units.System.ExceptObject = LException;
 f = DivideInt64(ALeft, ARight);
 Elrevia.Delphi.Units.System.ExceptObject = null;
}
}
return f;
}

}

}
