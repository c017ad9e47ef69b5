/*
 * Checks VariantHelper, which gives loosely typed values variant behaviour: conversions,
 * arithmetic that widens on overflow, three-valued DBNull logic, comparisons, variant arrays,
 * error values and reflection-based invocation. Several tests change static rules on VariantHelper
 * and set them back in finally to the values the other tests assume. A failing assert therefore
 * cannot carry a changed rule into the next test. Error messages are either compared with resource
 * strings loaded through Text or searched for the type names they must include.
 */
using System;
using System.Reflection;
using Elrevia.Vcl;
using Xunit;
using V = Elrevia.Vcl.VariantHelper;

namespace Tests
{
	public class VariantTests
	{
		/// <summary>
		/// A user type with its own + and an implicit conversion from int, so tests can see the
		/// helper use user-defined operators and casts.
		/// </summary>
		public class Money
		{
			public decimal Amount;
			public Money(decimal AAmount) { Amount = AAmount; }
			public static Money operator +(Money ALeft, Money ARight) { return new Money(ALeft.Amount + ARight.Amount); }
			public static implicit operator Money(int AValue) { return new Money(AValue); }
		}

		/// <summary>
		/// Wraps a value in a helper instance so that the instance methods GetItemAt and SetItemAt
		/// can be called on it.
		/// </summary>
		private class Wrapped : VariantHelper
		{
			public Wrapped(object AValue) { FInstance = AValue; }
		}

		private static readonly DBNull Nul = DBNull.Value;

		/// <summary>
		/// Loads a SysConst resource string by name, and the tests compare thrown messages against
		/// it.
		/// </summary>
		private static string Text(string AName) { return Elrevia.Delphi.Units.System.LoadResString(typeof(Elrevia.Vcl.Units.SysConst), "Elrevia.Vcl.SysConst:" + AName); }

		[Fact]
		public void ConversionsBetweenVariantTypes()
		{
			Assert.Equal(42, V.ToInt32("42"));
			Assert.Equal(2, V.ToInt32(2.5));
			Assert.Equal(3.0, V.ToDouble((short)3));
			Assert.Equal("True", V.AsString(V.op_Implicit(true)));
			// True converts to -1 by default, the value BooleanTrueAsOrdinalValue is set back to
			// below.
			Assert.Equal(-1L, V.ToInt64(true));
			Assert.Equal(12.5m, V.AsDecimal(V.FromExtended(12.5)));
			Assert.Equal((byte)200, V.ToByte("200"));
			Assert.True(V.op_Implicit((object)"1"));
			// 42 gives '4', not the character with code 42.
			Assert.Equal('4', V.ToChar(42));
			// null converts to 0, unlike DBNull, which raises under the default strict rule.
			Assert.Equal(0, V.ToInt32(null));
			Assert.Same(Nul, V.ToDBNull(Nul));
		}

		[Fact]
		public void NullAndBooleanRules()
		{
			Assert.Throws<EVariantTypeCastError>(() => V.ToInt32(Nul));
			Assert.Contains("Integer", Assert.Throws<EVariantTypeCastError>(() => V.ToDBNull(5)).Message);
			try
			{
				// Once loosened, DBNull converts to 0 and any value to DBNull, booleans print in
				// lower case, and true counts as 1.
				V.NullStrictConvert = false;
				V.BooleanToStringRule = TBooleanToStringRule.bsrLower;
				V.BooleanTrueAsOrdinalValue = 1;
				Assert.Equal(0, V.ToInt32(Nul));
				Assert.Same(Nul, V.ToDBNull(5));
				Assert.Equal("true", V.ToString(true));
				Assert.Equal(1, V.ToInt32(true));
			}
			finally
			{
				// These lines restore the defaults that the other tests rely on.
				V.NullStrictConvert = true;
				V.BooleanToStringRule = TBooleanToStringRule.bsrAsIs;
				V.BooleanTrueAsOrdinalValue = -1;
			}
		}

		[Fact]
		public void FailedCastsRaiseCastAndOverflowErrors()
		{
			// Cast failures name both the source and the target type.
			var LCast = Assert.Throws<EVariantTypeCastError>(() => V.ToDouble("abc"));
			Assert.Contains("String", LCast.Message);
			Assert.Contains("Double", LCast.Message);
			Assert.Contains("Date", Assert.Throws<EVariantTypeCastError>(() => V.ToTDateTime(Nul)).Message);
			var LOverflow = Assert.Throws<EVariantTypeCastOverflowError>(() => V.ToByte(300));
			Assert.Contains("Integer", LOverflow.Message);
			Assert.Contains("Byte", LOverflow.Message);
			Assert.Throws<EVariantTypeCastOverflowError>(() => V.ToUInt64(-1.0));
			// A numeric string outside the Int32 range gives an overflow error, not a cast error.
			Assert.Throws<EVariantTypeCastOverflowError>(() => V.ToInt32("3000000000"));
		}

		[Fact]
		public void Arithmetic()
		{
			Assert.Equal(5, V.op_Addition(2, 3));
			Assert.Equal(-1L, V.op_Subtraction(2L, 3));
			Assert.Equal(7.5, V.op_Multiply(2.5, 3));
			// / on two integers gives 3.5, while IntDivide truncates to 3.
			Assert.Equal(3.5, V.op_Division(7, 2));
			Assert.Equal(3, V.op_IntDivide(7, 2));
			// The remainder takes the dividend's sign, so -7 mod 3 is -1.
			Assert.Equal(-1, V.op_Modulus(-7, 3));
			Assert.Equal(1.5m, V.op_Modulus(7.5m, 2));
			Assert.Equal(6, V.op_Increment(5));
			Assert.Equal(4, V.op_Decrement(5));
			Assert.Equal(-5, V.op_UnaryNegation(5));
			Assert.Equal(5, V.op_UnaryPlus(5));
			Assert.Equal(2L, V.op_Trunc(2.7));
			// Round sends 2.5 to the even 2, Trunc drops the fraction, and both return Int64.
			Assert.Equal(2L, V.op_Round(2.5));
		}

		[Fact]
		public void OverflowWidens()
		{
			// Results that no longer fit move to a wider type: Int32 sums and products go to
			// Int64, an unsigned difference below zero to decimal, and the negation of 2^63 held
			// as UInt64 to double.
			Assert.Equal(2147483648L, V.op_Addition(int.MaxValue, 1));
			Assert.Equal(4294967296L, V.op_Multiply(65536, 65536));
			Assert.Equal(-1m, V.op_Subtraction(1u, 2u));
			// int.MinValue / -1 has no Int32 result and comes back as the Int64 2147483648.
			Assert.Equal(2147483648L, V.op_IntDivide(int.MinValue, -1));
			Assert.Equal(-9223372036854775808.0, V.op_UnaryNegation(9223372036854775808UL));
		}

		[Fact]
		public void StringsDatesEmptyAndObjects()
		{
			// Two strings concatenate; a numeric string with a number adds as a double, 3.0; a
			// non-numeric string joins the number's text.
			Assert.Equal("12", V.op_Addition("1", "2"));
			Assert.Equal(3.0, V.op_Addition("1", 2));
			Assert.Equal("a2", V.op_Addition("a", 2));
			// Numbers used with dates count days: Jan 30 plus 3 is Feb 2, minus 0.5 is noon the
			// day before, and the difference of the two dates below is 1.5 days.
			Assert.Equal(new DateTime(2020, 2, 2), V.op_Addition(new DateTime(2020, 1, 30), 3));
			Assert.Equal(new DateTime(2020, 1, 29, 12, 0, 0), V.op_Subtraction(new DateTime(2020, 1, 30), 0.5));
			Assert.Equal(1.5, V.op_Subtraction(new DateTime(2020, 1, 2, 12, 0, 0), new DateTime(2020, 1, 1)));
			// null combined with a number stays null.
			Assert.Null(V.op_Addition(null, 5));
			Assert.Equal(3m, ((Money)V.op_Addition(new Money(1), new Money(2))).Amount);
			// With no Money + int operator, 5 goes through the implicit conversion, giving 1 + 5 =
			// 6.
			Assert.Equal(6m, ((Money)V.op_Addition(new Money(1), 5)).Amount);
		}

		[Fact]
		public void DivideByZero()
		{
			Assert.Throws<DivideByZeroException>(() => V.op_Division(1, 0));
			// Floating division by zero also raises instead of giving infinity, and a null divisor
			// counts as zero.
			Assert.Throws<DivideByZeroException>(() => V.op_Division(1.5, 0.0));
			Assert.Throws<DivideByZeroException>(() => V.op_IntDivide(1, 0));
			Assert.Throws<DivideByZeroException>(() => V.op_Modulus(1L, 0));
			Assert.Throws<DivideByZeroException>(() => V.op_Division(1, null));
		}

		[Fact]
		public void NullStrictOperations()
		{
			// By default DBNull spreads through operations; with NullStrictOperations on they
			// raise instead, naming the operation.
			Assert.Same(Nul, V.op_Addition(Nul, 1));
			Assert.Same(Nul, V.op_UnaryNegation(Nul));
			try
			{
				V.NullStrictOperations = true;
				Assert.Contains("Add", Assert.Throws<EVariantInvalidNullOpError>(() => V.op_Addition(Nul, 1)).Message);
				Assert.Throws<EVariantInvalidNullOpError>(() => V.op_Round(Nul));
			}
			finally { V.NullStrictOperations = false; }
		}

		[Fact]
		public void LogicAndBits()
		{
			Assert.Equal(false, V.op_LogicalAnd(true, false));
			Assert.Equal(15, V.op_LogicalOr(12, 3));
			Assert.Equal(4, V.op_ExclusiveOr(5, 1));
			Assert.Equal(false, V.op_LogicalNot(true));
			// Not on a byte stays a byte, turning 5 into 250, and on Int64 it is the two's
			// complement, turning 5 into -6.
			Assert.Equal((byte)250, V.op_LogicalNot((byte)5));
			Assert.Equal(-6L, V.op_LogicalNot(5L));
			Assert.Equal(16, V.op_LeftShift(1, 4));
			Assert.Equal(16L, V.op_RightShift(256L, 4));
		}

		[Fact]
		public void NullIsThreeValued()
		{
			// DBNull acts as unknown: false and unknown is false, true or unknown is true, and the
			// other cases stay unknown.
			Assert.Equal(false, V.op_LogicalAnd(Nul, false));
			Assert.Same(Nul, V.op_LogicalAnd(Nul, true));
			Assert.Equal(true, V.op_LogicalOr(Nul, true));
			Assert.Same(Nul, V.op_LogicalOr(false, Nul));
			Assert.Same(Nul, V.op_ExclusiveOr(true, Nul));
		}

		[Fact]
		public void Comparisons()
		{
			// Numbers of different types compare by value.
			Assert.True(V.op_Equality(3, 3.0));
			Assert.True(V.op_Inequality(3, 4L));
			Assert.True(V.op_LessThan(2, 10L));
			Assert.True(V.op_LessThanOrEqual(10u, 10));
			Assert.True(V.op_GreaterThan(new DateTime(2020, 1, 2), new DateTime(2020, 1, 1)));
			// The string 10 is compared as a number, so it is at least 9.
			Assert.True(V.op_GreaterThanOrEqual("10", 9));
			Assert.True(V.op_Equality(null, null));
			// Under the default loose rule, null sorts below any number.
			Assert.True(V.op_LessThan(null, 5));
			Assert.False(V.op_GreaterThan(null, 5));
		}

		/// <summary>
		/// Turns a comparison into True, False or error, so the theory data can name all three
		/// outcomes.
		/// </summary>
		private static string Outcome(Func<bool> ACompare)
		{
			try { return ACompare().ToString(); }
			catch (EVariantInvalidNullOpError) { return "error"; }
		}

		/// <summary>
		/// NullEqualityRule decides Nul == Nul, and NullMagnitudeRule decides ordering against
		/// DBNull; both orderings get the same outcome, so under loose DBNull ranks below 1 and
		/// under strict both comparisons are false.
		/// </summary>
		[Theory]
		[InlineData(TNullCompareRule.ncrLoose, TNullCompareRule.ncrStrict, "True", "False")]
		[InlineData(TNullCompareRule.ncrStrict, TNullCompareRule.ncrLoose, "False", "True")]
		[InlineData(TNullCompareRule.ncrError, TNullCompareRule.ncrLoose, "error", "True")]
		[InlineData(TNullCompareRule.ncrLoose, TNullCompareRule.ncrError, "True", "error")]
		public void NullEqualityAndMagnitudeRules(TNullCompareRule AEquality, TNullCompareRule AMagnitude, string AEqual, string ALess)
		{
			try
			{
				V.NullEqualityRule = AEquality;
				V.NullMagnitudeRule = AMagnitude;
				Assert.Equal(AEqual, Outcome(() => V.op_Equality(Nul, Nul)));
				Assert.Equal(ALess, Outcome(() => V.op_LessThan(Nul, 1)));
				Assert.Equal(ALess, Outcome(() => V.op_GreaterThanOrEqual(1, Nul)));
			}
			finally { V.NullEqualityRule = V.NullMagnitudeRule = TNullCompareRule.ncrLoose; }
		}

		[Fact]
		public void VariantArrays()
		{
			// Bounds come in low and high pairs for each dimension, so {1,3,0,1} makes rows 1 to 3
			// and columns 0 to 1.
			object LArray = V.ArrayCreate(new[] { 1, 3, 0, 1 }, typeof(int));
			Assert.Equal(2, V.ArrayDimCount(LArray));
			Assert.Equal(1, V.ArrayLowBound(LArray, 1));
			Assert.Equal(3, V.ArrayHighBound(LArray, 1));
			// The string 7 is converted to the int element type on the way in.
			V.ArrayPutElement(LArray, "7", 2, 1);
			Assert.Equal(7, V.ArrayGetElement(LArray, 2, 1));
			object LList = V.ArrayOf(1, "x");
			// set_Items and get_Items take index lists, here a single index into the two-element
			// array that ArrayOf built.
			V.set_Items(LList, new[] { 0 }, 5);
			Assert.Equal(5, V.get_Items(LList, 0));
			var LHelper = new Wrapped(LList);
			LHelper.SetItemAt(new[] { 1 }, "y");
			Assert.Equal("y", LHelper.GetItemAt(1));
		}

		[Fact]
		public void ArrayErrors()
		{
			// An odd count of bounds leaves the last dimension without a pair and is refused.
			Assert.Equal(Text("SVarArrayCreate"), Assert.Throws<EVariantError>(() => V.ArrayCreate(new[] { 1, 2, 3 }, typeof(int))).Message);
			Assert.Equal(Text("SVarNotArray"), Assert.Throws<EVariantError>(() => V.ArrayLowBound(5, 1)).Message);
			Assert.Equal(Text("SVarInvalid"), Assert.Throws<EVariantError>(() => V.ArrayGetElement(new System.Collections.ArrayList { 1 }, 0, 0)).Message);
			// A string is not an array here, and it reports zero dimensions rather than raising.
			Assert.Equal(0, V.ArrayDimCount("abc"));
		}

		[Fact]
		public void ErrorValuesAndMessages()
		{
			var LError = new InvalidOperationException("x");
			// An exception wrapped as a value counts as an error and gives back the same instance.
			Assert.True(V.IsError(V.FromException(LError)));
			Assert.Same(LError, V.ToException(V.FromException(LError)));
			int LCode;
			// A nonzero code makes an error value that reports its code, while code 0 gives null
			// instead.
			Assert.True(V.IsError(V.FromErrorCode(unchecked((int)0x80004005)), out LCode));
			Assert.Equal(unchecked((int)0x80004005), LCode);
			Assert.Null(V.FromErrorCode(0));
			Assert.Contains("Error", Assert.Throws<EVariantTypeCastError>(() => V.ToException(5)).Message);
			// Each VarInvalidOpError overload builds its message from the type codes or the
			// operation name passed, as the asserts show.
			Assert.Equal(Text("SInvalidVarOp"), Assert.Throws<EVariantInvalidOpError>(() => V.VarInvalidOpError()).Message);
			Assert.Contains("Integer", Assert.Throws<EVariantInvalidOpError>(() => V.VarInvalidOpError(3)).Message);
			Assert.Contains("String", Assert.Throws<EVariantInvalidOpError>(() => V.VarInvalidOpError(3, 8)).Message);
			Assert.Contains("Trunc", Assert.Throws<EVariantInvalidOpError>(() => V.VarInvalidOpError("Trunc", 12)).Message);
			Assert.Contains("Boolean", Assert.Throws<EVariantInvalidOpError>(() => V.VarInvalidOpError("Add", 3, 11)).Message);
			Assert.Contains("Add", Assert.Throws<EVariantInvalidNullOpError>(() => V.VarInvalidNullOpError("Add")).Message);
		}

		[Fact]
		public void DynamicInvocationAndUnification()
		{
			object LResult, LLeft, LRight;
			// Math.Max is found by name among the static methods of the given type.
			Assert.True(V.FindTypeInvoke(typeof(Math), null, new[] { "Max" }, new object[] { 2, 5 }, out LResult));
			Assert.Equal(5, LResult);
			// Names are tried in order: string has no Nothing method, so ToUpper is the one called
			// on abc.
			Assert.True(V.FindObjectInvoke("abc", new[] { "Nothing", "ToUpper" }, null, out LResult));
			Assert.Equal("ABC", LResult);
			// The method is looked up on the class of the value, and the result comes back typed,
			// here as bool.
			Assert.True(V.FindClassInvoke("", new[] { "IsNullOrEmpty" }, new object[] { "" }, out bool LFlag) && LFlag);
			Assert.True(V.FindAndInvoke(1, 1, new[] { "CompareTo" }, new object[] { 2 }, out LResult));
			Assert.Equal(-1, LResult);
			Type LType;
			// Unifying 1 with "2" picks int and converts the right operand to 2.
			Assert.True(V.FindUnifiedType(1, "2", out LType, out LLeft, out LRight));
			Assert.Equal(typeof(int), LType);
			Assert.Equal(2, LRight);
			TVariantRelationship LRelation;
			Assert.True(V.FindUnifiedCompare(3, "2", out LRelation));
			Assert.Equal(TVariantRelationship.vrGreaterThan, LRelation);
			Assert.Equal(12, V.ConvertToType("12", typeof(int)));
			Assert.Equal(TypeCode.Empty, V.FindTypeCode(null));
			int LVarType;
			// An Int64 is the simple type stI64, with variant type code 20.
			Assert.Equal(TSimpleType.stI64, V.FindSimpleType(5L, out LVarType));
			Assert.Equal(20, LVarType);
			Assert.Equal(typeof(object), V.SafeGetType(null));
			Assert.True(V.FindBinaryMethodInvoke(new Money(1), new Money(2), new[] { "op_Addition" }, out LResult));
			// The method name matches regardless of case, and the out value is 2 cast to Money,
			// with Amount 2, not the sum.
			Assert.NotNull(V.FindBinaryMethodCast(new Money(1), 2, true, new[] { "OP_ADDITION" }, out LResult));
			Assert.Equal(2m, ((Money)LResult).Amount);
		}

		[Theory]
		[InlineData(typeof(OverflowException), typeof(EVariantTypeCastOverflowError))]
		[InlineData(typeof(ArgumentOutOfRangeException), typeof(EVariantTypeCastOverflowError))]
		[InlineData(typeof(FormatException), typeof(EVariantTypeCastError))]
		[InlineData(typeof(InvalidCastException), typeof(EVariantTypeCastError))]
		[InlineData(typeof(DivideByZeroException), typeof(DivideByZeroException))]
		[InlineData(typeof(InvalidOperationException), null)]
		public void HandleExceptionTranslation(Type ARaised, Type AExpected)
		{
			// Each inner exception is wrapped the way a reflection call would throw it, and
			// translation gives the same result for the wrapper and for the bare inner exception.
			var LFailure = new TargetInvocationException((Exception)Activator.CreateInstance(ARaised));
			// Overflow and out-of-range map to the overflow error, format and cast failures map to
			// the cast error, DivideByZero passes through, and InvalidOperationException raises
			// nothing.
			Assert.Equal(AExpected, Record.Exception(() => V.HandleExceptionTranslation(LFailure, 8, 3))?.GetType());
			Assert.Equal(AExpected, Record.Exception(() => V.HandleExceptionTranslation(LFailure.InnerException, 8))?.GetType());
		}
	}
}
