/*
 * Implements the Variant bitwise, shift and comparison operators, plus two implicit conversions
 * into a Variant. Each operator first calls FindSimpleType to reduce both operands to one common
 * TSimpleType class and two per-operand type codes, then switches on that class. Error classes
 * report and yield Unassigned or false. Empty and null classes follow fixed rules or the
 * NullStrictOperations, NullEqualityRule and NullMagnitudeRule settings. Numeric classes delegate
 * to typed helpers, and object classes try FindUnifiedCompare or a user operator method through
 * FindBinaryMethodInvoke before a numeric fallback, with the static ExceptObject slot set while a
 * fallback runs and cleared afterwards.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

using Elrevia.Delphi;
using Elrevia.Delphi.Units;

namespace Elrevia.Vcl {
/// <summary>Variant class helper for Delphi compatible operators</summary>
public partial class VariantHelper : TClassHelperBase
{
	/// <summary>Bitwise and</summary>
	[TMethod(TMethodKind.mkOperatorOverload)]
	[return: Variant]
	public static object op_LogicalAnd([In] [Variant] object ALeft, [In] [Variant] object ARight)
	{
		// Result stays null only when CommonType matches none of the cases below, and the final
		// return then hands back null.
		object Result = null;
		TSimpleType CommonType;
		int LeftType;
		int RightType;

		// FindSimpleType fills LeftType and RightType with per-operand codes; the null branch
		// below tests them against 1, while the common class alone picks the case.
		CommonType = FindSimpleType(ALeft, ARight, out LeftType, out RightType);

		switch (CommonType)
		{
		case TSimpleType.stErr:
			// If VarInvalidOpError returns, the caller gets Unassigned rather than a partially
			// computed value.
			VarInvalidOpError("LogicalAnd", LeftType, RightType);
			Result = Unassigned();
			return Result;

		case TSimpleType.stEmp:
			// An empty common class yields Unassigned without converting either operand.
			Result = Unassigned();
			return Result;

		case TSimpleType.stNul:
			// With NullStrictOperations set, every null-classed pair is reported as an error
			// instead of following the value rules below.
			if (NullStrictOperations)
			{
				VarInvalidNullOpError("LogicalAnd");
				Result = Unassigned();
				return Result;
			}
			else if (LeftType == 1)
			{
				// Left code 1: the result is Null() when the right also has code 1 or converts to
				// true, so code 1 and true gives Null(); a right that converts to false is
				// returned itself, since false alone decides an and.
				if ((RightType == 1) || ToBoolean(ARight))
					Result = Null();
				else
					Result = ARight;
			}
			else if (ToBoolean(ALeft) && (RightType == 1))
			{
				// The left converts to true and the right has code 1, so the left cannot decide
				// the outcome and Null() is returned.
				Result = Null();
			}
			else
			{
				// Every other combination returns the left operand unchanged; with a right of code
				// 1 this is the case where the left converts to false.
				Result = ALeft;
			}
			return Result;

		case TSimpleType.stBoo:
			// Boolean pairs use the boolean-specific and, whereas the shift operators send the
			// same class to the 32-bit integer helpers.
			Result = op_BoolAnd(ALeft, ARight);
			return Result;

		case TSimpleType.stI32:
			Result = op_I32And(ALeft, ARight);
			return Result;

		case TSimpleType.stU32:
			Result = op_U32And(ALeft, ARight);
			return Result;

		case TSimpleType.stI64:
			Result = op_I64And(ALeft, ARight);
			return Result;

		case TSimpleType.stU64:
			Result = op_U64And(ALeft, ARight);
			return Result;

		// Decimal, date-time, double and string classes have no bitwise helper of their own, so
		// all four go through the 64-bit signed and.
		case TSimpleType.stDec:
		case TSimpleType.stDtm:
		case TSimpleType.stDbl:
		case TSimpleType.stStr:
			Result = op_I64And(ALeft, ARight);
			return Result;

		case TSimpleType.stObj:
			// Both operator names are offered, so a user type defining either one is accepted;
			// when FindBinaryMethodInvoke reports no match, the 64-bit signed and is the fallback.
			string[] names = { "op_BitwiseAnd", "op_LogicalAnd" };
			if (FindBinaryMethodInvoke(ALeft, ARight, names, out Result) == false)
				Result = op_I64And(ALeft, ARight);
			return Result;
		}

		// Reached only when CommonType is none of the handled classes; Result is still null here.
		return Result;
	}

	/// <summary>Bitwise or</summary>
	[TMethod(TMethodKind.mkOperatorOverload)]
	[return: Variant]
	public static object op_LogicalOr([In] [Variant] object ALeft, [In] [Variant] object ARight)
	{
		object Result = null;
		TSimpleType CommonType;
		int LeftType;
		int RightType;

		CommonType = FindSimpleType(ALeft, ARight, out LeftType, out RightType);

		switch (CommonType)
		{
		case TSimpleType.stErr:
			VarInvalidOpError("LogicalOr", LeftType, RightType);
			Result = Unassigned();
			return Result;

		case TSimpleType.stEmp:
			Result = Unassigned();
			return Result;

		case TSimpleType.stNul:
			if (NullStrictOperations)
			{
				VarInvalidNullOpError("LogicalOr");
				Result = Unassigned();
				return Result;
			}
			else if (LeftType == 1)
			{
				// Mirror of the and rule: left code 1 gives Null() when the right also has code 1
				// or converts to false; a right that converts to true is returned itself, since
				// true alone decides an or.
				if ((RightType == 1) || !ToBoolean(ARight))
					Result = Null();
				else
					Result = ARight;
			}
			else if (!ToBoolean(ALeft) && (RightType == 1))
			{
				// The left converts to false and the right has code 1, so the outcome stays
				// undecided and Null() is returned.
				Result = Null();
			}
			else
			{
				// All other combinations return the left operand; with a right of code 1 this is
				// where the left converts to true.
				Result = ALeft;
			}
			return Result;

		case TSimpleType.stBoo:
			Result = op_BoolOr(ALeft, ARight);
			return Result;

		case TSimpleType.stI32:
			Result = op_I32Or(ALeft, ARight);
			return Result;

		case TSimpleType.stU32:
			Result = op_U32Or(ALeft, ARight);
			return Result;

		case TSimpleType.stI64:
			Result = op_I64Or(ALeft, ARight);
			return Result;

		case TSimpleType.stU64:
			Result = op_U64Or(ALeft, ARight);
			return Result;

		case TSimpleType.stDec:
		case TSimpleType.stDtm:
		case TSimpleType.stDbl:
		case TSimpleType.stStr:
			// As with and, the non-integer classes are combined through the 64-bit signed helper.
			Result = op_I64Or(ALeft, ARight);
			return Result;

		case TSimpleType.stObj:
			// A user type may define either the bitwise or the logical or; the 64-bit or is used
			// when neither is found.
			string[] names = { "op_BitwiseOr", "op_LogicalOr" };
			if (FindBinaryMethodInvoke(ALeft, ARight, names, out Result) == false)
				Result = op_I64Or(ALeft, ARight);
			return Result;
		}

		return Result;
	}

	/// <summary>Bitwise xor</summary>
	[TMethod(TMethodKind.mkOperatorOverload)]
	[return: Variant]
	public static object op_ExclusiveOr([In] [Variant] object ALeft, [In] [Variant] object ARight)
	{
		object Result = null;
		TSimpleType CommonType;
		int LeftType;
		int RightType;

		CommonType = FindSimpleType(ALeft, ARight, out LeftType, out RightType);

		switch (CommonType)
		{
		case TSimpleType.stErr:
			// The operation name passed to the error report is LogicalXor, which differs from this
			// method's name.
			VarInvalidOpError("LogicalXor", LeftType, RightType);
			Result = Unassigned();
			return Result;

		case TSimpleType.stEmp:
			Result = Unassigned();
			return Result;

		case TSimpleType.stNul:
			// In strict mode the error is reported and, if that call returns, Unassigned is the
			// result.
			if (NullStrictOperations)
			{
				VarInvalidNullOpError("LogicalXor");
				Result = Unassigned();
			}
			else
			{
				// Unlike and and or, xor has no operand value that fixes the outcome, so in
				// non-strict mode every null-classed pair yields Null().
				Result = Null();
			}
			return Result;

		case TSimpleType.stBoo:
			Result = op_BoolExOr(ALeft, ARight);
			return Result;

		case TSimpleType.stI32:
			Result = op_I32ExOr(ALeft, ARight);
			return Result;

		case TSimpleType.stU32:
			Result = op_U32ExOr(ALeft, ARight);
			return Result;

		case TSimpleType.stI64:
			Result = op_I64ExOr(ALeft, ARight);
			return Result;

		case TSimpleType.stU64:
			Result = op_U64ExOr(ALeft, ARight);
			return Result;

		case TSimpleType.stDec:
		case TSimpleType.stDtm:
		case TSimpleType.stDbl:
		case TSimpleType.stStr:
			Result = op_I64ExOr(ALeft, ARight);
			return Result;

		case TSimpleType.stObj:
			// Only the single op_ExclusiveOr name is tried on user types before the 64-bit
			// fallback.
			string[] names = { "op_ExclusiveOr" };
			if (FindBinaryMethodInvoke(ALeft, ARight, names, out Result) == false)
				Result = op_I64ExOr(ALeft, ARight);
			return Result;
		}

		return Result;
	}

	/// <summary>Bitwise left shift</summary>
	[TMethod(TMethodKind.mkOperatorOverload)]
	[return: Variant]
	public static object op_LeftShift([In] [Variant] object ALeft, [In] [Variant] object ARight)
	{
		object Result = null;
		TSimpleType CommonType;
		int LeftType;
		int RightType;

		CommonType = FindSimpleType(ALeft, ARight, out LeftType, out RightType);

		switch (CommonType)
		{
		case TSimpleType.stErr:
			VarInvalidOpError("LeftShift", LeftType, RightType);
			Result = Unassigned();
			return Result;

		case TSimpleType.stEmp:
			Result = Unassigned();
			return Result;

		case TSimpleType.stNul:
			if (NullStrictOperations)
			{
				VarInvalidNullOpError("LeftShift");
				Result = Unassigned();
			}
			else
			{
				// Non-strict null handling: every null-classed shift yields Null(), with no
				// operand value able to decide it.
				Result = Null();
			}
			return Result;

		case TSimpleType.stBoo:
		// Booleans are shifted through the 32-bit signed helper, unlike and, or and xor, which
		// give booleans their own path.
		case TSimpleType.stI32:
			Result = op_I32Shl(ALeft, ARight);
			return Result;

		case TSimpleType.stU32:
			Result = op_U32Shl(ALeft, ARight);
			return Result;

		case TSimpleType.stI64:
			Result = op_I64Shl(ALeft, ARight);
			return Result;

		case TSimpleType.stU64:
			Result = op_U64Shl(ALeft, ARight);
			return Result;

		case TSimpleType.stDec:
		case TSimpleType.stDtm:
		case TSimpleType.stDbl:
		case TSimpleType.stStr:
			// Non-integer classes are shifted as 64-bit signed values.
			Result = op_I64Shl(ALeft, ARight);
			return Result;

		case TSimpleType.stObj:
			// Both the plain and the signed left-shift operator names are offered to user types.
			string[] names = { "op_LeftShift", "op_SignedLeftShift" };
			if (FindBinaryMethodInvoke(ALeft, ARight, names, out Result) == false)
				Result = op_I64Shl(ALeft, ARight);
			return Result;
		}

		return Result;
	}

	/// <summary>Bitwise right shift</summary>
	[TMethod(TMethodKind.mkOperatorOverload)]
	[return: Variant]
	public static object op_RightShift([In] [Variant] object ALeft, [In] [Variant] object ARight)
	{
		object Result = null;
		TSimpleType CommonType;
		int LeftType;
		int RightType;

		// Dispatch matches op_LeftShift case for case, with the right-shift helpers in place of
		// the left-shift ones.
		CommonType = FindSimpleType(ALeft, ARight, out LeftType, out RightType);

		switch (CommonType)
		{
		case TSimpleType.stErr:
			VarInvalidOpError("RightShift", LeftType, RightType);
			Result = Unassigned();
			return Result;

		case TSimpleType.stEmp:
			Result = Unassigned();
			return Result;

		case TSimpleType.stNul:
			if (NullStrictOperations)
			{
				VarInvalidNullOpError("RightShift");
				Result = Unassigned();
			}
			else
			{
				Result = Null();
			}
			return Result;

		case TSimpleType.stBoo:
		case TSimpleType.stI32:
			// Booleans and 32-bit values go to the signed helper, while the unsigned classes go to
			// op_U32Shr and op_U64Shr, so the class chosen here decides which helper performs the
			// shift.
			Result = op_I32Shr(ALeft, ARight);
			return Result;

		case TSimpleType.stU32:
			Result = op_U32Shr(ALeft, ARight);
			return Result;

		case TSimpleType.stI64:
			Result = op_I64Shr(ALeft, ARight);
			return Result;

		case TSimpleType.stU64:
			Result = op_U64Shr(ALeft, ARight);
			return Result;

		case TSimpleType.stDec:
		case TSimpleType.stDtm:
		case TSimpleType.stDbl:
		case TSimpleType.stStr:
			Result = op_I64Shr(ALeft, ARight);
			return Result;

		case TSimpleType.stObj:
			// Both the plain and the signed right-shift names are tried before the 64-bit
			// fallback.
			string[] names = { "op_RightShift", "op_SignedRightShift" };
			if (FindBinaryMethodInvoke(ALeft, ARight, names, out Result) == false)
				Result = op_I64Shr(ALeft, ARight);
			return Result;
		}

		return Result;
	}

    /// <summary>Equal</summary>
    [TMethod(TMethodKind.mkOperatorOverload)]
    public static bool op_Equality([In] [Variant] object ALeft, [In] [Variant] object ARight)
    {
		// Result starts false, which is the answer on every error path and on null pairs outside
		// the loose rule.
		bool Result = false;
		TSimpleType CommonType;
		int LeftType;
		int RightType;
		TVariantRelationship varRel;

		CommonType = FindSimpleType(ALeft, ARight, out LeftType, out RightType);

		switch (CommonType)
		{
		case TSimpleType.stErr:
			VarInvalidOpError("Equal", LeftType, RightType);
			Result = false;
			break;
		case TSimpleType.stEmp:
			// Empty-classed pairs are equal only when both codes are 0; a code 0 against any other
			// code gives false.
			if ((LeftType == 0) && (RightType == 0))
				Result = true;
			else
				Result = false;
			break;
		case TSimpleType.stNul:
			Result = false;
			// Three outcomes: ncrError reports through VarInvalidNullOpError, ncrLoose makes two
			// code-1 operands equal, and any other rule leaves Result false even for two code-1
			// operands.
			if (NullEqualityRule != TNullCompareRule.ncrError)
			{
				if (NullEqualityRule == TNullCompareRule.ncrLoose)
				{
					if ((LeftType == 1) && (RightType == 1))
						Result = true;
				}
			}
			else
			{
				VarInvalidNullOpError("Equal");
			}
			break;
		case TSimpleType.stBoo:
			try
			{
				// Both sides are converted to bool and compared; if either conversion throws, the
				// catch retries as a 32-bit integer comparison.
				Result = ToBoolean(ALeft) == ToBoolean(ARight);
			}
			catch (Exception varException)
			{
				// A non-CLS exception is unwrapped so that ExceptObject holds the real error
				// while the fallback runs. It is reset to null afterwards so the handled error
				// does not leak.
				Elrevia.Delphi.Units.System.ExceptObject = varException is RuntimeWrappedException ? ((RuntimeWrappedException)varException).WrappedException : varException;
				Result = op_I32Equal(ALeft, ARight);
				Elrevia.Delphi.Units.System.ExceptObject = null;
			}
			break;
		case TSimpleType.stI32:
			Result = op_I32Equal(ALeft, ARight);
			break;
		case TSimpleType.stU32:
			Result = op_U32Equal(ALeft, ARight);
			break;
		case TSimpleType.stI64:
			Result = op_I64Equal(ALeft, ARight);
			break;
		case TSimpleType.stU64:
			Result = op_U64Equal(ALeft, ARight);
			break;
		case TSimpleType.stDec:
			Result = op_DecEqual(ALeft, ARight);
			break;
		case TSimpleType.stDtm:
			try
			{
				// Date-time pairs compare as DateTime values; a conversion failure falls back to
				// op_DblEqual, with ExceptObject holding the unwrapped error only while that
				// fallback runs.
				Result = ToDateTime(ALeft) == ToDateTime(ARight);
			}
			catch (Exception varException)
			{
				Elrevia.Delphi.Units.System.ExceptObject = varException is RuntimeWrappedException ? ((RuntimeWrappedException)varException).WrappedException : varException;
				Result = op_DblEqual(ALeft, ARight);
				Elrevia.Delphi.Units.System.ExceptObject = null;
			}
			break;
		case TSimpleType.stDbl:
		case TSimpleType.stStr:
			// The double and string classes share the op_DblEqual comparison.
			Result = op_DblEqual(ALeft, ARight);
			break;
		case TSimpleType.stObj:
			// For objects the order is FindUnifiedCompare, then a user op_Equality method, then
			// object.Equals; the first one that produces an answer decides.
			if (FindUnifiedCompare(ALeft, ARight, out varRel))
			{
				// Any relationship other than vrEqual counts as not equal.
				Result = (varRel == TVariantRelationship.vrEqual);
				break;
			}
			if (FindBinaryMethodInvoke(ALeft, ARight, new string[] { "op_Equality" }, out Result) == false)
			{
				try
				{
					// object.Equals is true when both references are null or when the left
					// operand's Equals accepts the right.
					Result = object.Equals(ALeft, ARight);
				}
				catch (Exception varException)
				{
					// ExceptObject takes the caught exception as is here, without unwrapping,
					// before UnhandledOperationException is given the name Equal; if that call
					// returns, the comparison yields false.
					Elrevia.Delphi.Units.System.ExceptObject = varException;
					UnhandledOperationException(varException, "Equal", ALeft, ARight);
					Result = false;
					Elrevia.Delphi.Units.System.ExceptObject = null;
				}
			}
			break;
		}

		return Result;
    }

    /// <summary>Not equal</summary>
    [TMethod(TMethodKind.mkOperatorOverload)]
    public static bool op_Inequality([In] [Variant] object ALeft, [In] [Variant] object ARight)
    {
		// Result starts false, so error paths and non-loose null pairs also return false from this
		// method.
		bool Result = false;
		TSimpleType CommonType;
		int LeftType;
		int RightType;
		TVariantRelationship varRel;

		CommonType = FindSimpleType(ALeft, ARight, out LeftType, out RightType);

		switch (CommonType)
		{
		case TSimpleType.stErr:
			VarInvalidOpError("NotEqual", LeftType, RightType);
			Result = false;
			break;
		case TSimpleType.stEmp:
			// Mirror of the equality rule: unequal unless both codes are 0.
			if ((LeftType == 0) && (RightType == 0))
				Result = false;
			else
				Result = true;
			break;
		case TSimpleType.stNul:
			Result = false;
			// Under ncrLoose two code-1 operands are not unequal and any other null-classed pair
			// is; under a rule that is neither ncrError nor ncrLoose, both op_Equality and
			// op_Inequality return false, so this method is not the negation of op_Equality there.
			if (NullEqualityRule != TNullCompareRule.ncrError)
			{
				if (NullEqualityRule == TNullCompareRule.ncrLoose)
				{
					if ((LeftType == 1) && (RightType == 1))
						Result = false;
					else
						Result = true;
				}
			}
			else
			{
				VarInvalidNullOpError("NotEqual");
			}
			break;
		case TSimpleType.stBoo:
			try
			{
				// If a boolean conversion throws, the catch falls back to the 32-bit integer
				// inequality.
				Result = ToBoolean(ALeft) != ToBoolean(ARight);
			}
			catch (Exception varException)
			{
				Elrevia.Delphi.Units.System.ExceptObject = varException is RuntimeWrappedException ? ((RuntimeWrappedException)varException).WrappedException : varException;
				Result = op_I32NotEqual(ALeft, ARight);
				Elrevia.Delphi.Units.System.ExceptObject = null;
			}
			break;
		case TSimpleType.stI32:
			Result = op_I32NotEqual(ALeft, ARight);
			break;
		case TSimpleType.stU32:
			Result = op_U32NotEqual(ALeft, ARight);
			break;
		case TSimpleType.stI64:
			Result = op_I64NotEqual(ALeft, ARight);
			break;
		case TSimpleType.stU64:
			Result = op_U64NotEqual(ALeft, ARight);
			break;
		case TSimpleType.stDec:
			Result = op_DecNotEqual(ALeft, ARight);
			break;
		case TSimpleType.stDtm:
			try
			{
				// Date-time pairs compare as DateTime values, with op_DblNotEqual as the fallback
				// when a conversion throws.
				Result = ToDateTime(ALeft) != ToDateTime(ARight);
			}
			catch (Exception varException)
			{
				Elrevia.Delphi.Units.System.ExceptObject = varException is RuntimeWrappedException ? ((RuntimeWrappedException)varException).WrappedException : varException;
				Result = op_DblNotEqual(ALeft, ARight);
				Elrevia.Delphi.Units.System.ExceptObject = null;
			}
			break;
		case TSimpleType.stDbl:
		case TSimpleType.stStr:
			Result = op_DblNotEqual(ALeft, ARight);
			break;
		case TSimpleType.stObj:
			if (FindUnifiedCompare(ALeft, ARight, out varRel))
			{
				// Any relationship other than vrEqual counts as unequal.
				Result = (varRel != TVariantRelationship.vrEqual);
				break;
			}
			if (FindBinaryMethodInvoke(ALeft, ARight, new string[] { "op_Inequality" }, out Result) == false)
			{
				try
				{
					// With no user op_Inequality, the answer is the negation of a full op_Equality
					// call, which reruns the unified compare, the op_Equality lookup and
					// object.Equals.
					Result = !op_Equality(ALeft, ARight);
				}
				catch (Exception varException)
				{
					Elrevia.Delphi.Units.System.ExceptObject = varException;
					// A failure of that negated equality is reported under the name NotEqual, and
					// the result is false if the report returns.
					UnhandledOperationException(varException, "NotEqual", ALeft, ARight);
					Result = false;
					Elrevia.Delphi.Units.System.ExceptObject = null;
				}
			}
			break;
		}

		return Result;
    }

    /// <summary>Less Than</summary>
    [TMethod(TMethodKind.mkOperatorOverload)]
    public static bool op_LessThan([In] [Variant] object ALeft, [In] [Variant] object ARight)
    {
		bool Result = false;
		TSimpleType CommonType;
		int LeftType;
		int RightType;
		TVariantRelationship varRel;

		CommonType = FindSimpleType(ALeft, ARight, out LeftType, out RightType);

		switch (CommonType)
		{
		case TSimpleType.stErr:
			VarInvalidOpError("LessThan", LeftType, RightType);
			Result = false;
			break;
		case TSimpleType.stEmp:
			// Empty ordering: a code-0 left is less than any right with another code; two code-0
			// operands, or a non-zero left, give false.
			if ((LeftType == 0) && (RightType != 0))
				Result = true;
			else
				Result = false;
			break;
		case TSimpleType.stNul:
			Result = false;
			// Ordering uses NullMagnitudeRule, separate from the rule used for equality; under
			// ncrLoose a code-1 left is below any right with another code, and under other
			// non-error rules the result stays false.
			if (NullMagnitudeRule != TNullCompareRule.ncrError)
			{
				if (NullMagnitudeRule == TNullCompareRule.ncrLoose)
				{
					if ((LeftType == 1) && (RightType != 1))
						Result = true;
				}
			}
			else
			{
				VarInvalidNullOpError("LessThan");
			}
			break;
		case TSimpleType.stBoo:
			try
			{
				// Booleans are ordered as 0 and 1, so false < true is the only pair that gives
				// true.
				Result = (ToBoolean(ALeft)?1:0) < (ToBoolean(ARight)?1:0);
			}
			catch (Exception varException)
			{
				Elrevia.Delphi.Units.System.ExceptObject = varException is RuntimeWrappedException ? ((RuntimeWrappedException)varException).WrappedException : varException;
				Result = op_I32LessThan(ALeft, ARight);
				Elrevia.Delphi.Units.System.ExceptObject = null;
			}
			break;
		case TSimpleType.stI32:
			Result = op_I32LessThan(ALeft, ARight);
			break;
		case TSimpleType.stU32:
			Result = op_U32LessThan(ALeft, ARight);
			break;
		case TSimpleType.stI64:
			Result = op_I64LessThan(ALeft, ARight);
			break;
		case TSimpleType.stU64:
			Result = op_U64LessThan(ALeft, ARight);
			break;
		case TSimpleType.stDec:
			Result = op_DecLessThan(ALeft, ARight);
			break;
		case TSimpleType.stDtm:
			try
			{
				// Date-time pairs compare as DateTime values, with op_DblLessThan as the fallback
				// when a conversion throws.
				Result = ToDateTime(ALeft) < ToDateTime(ARight);
			}
			catch (Exception varException)
			{
				Elrevia.Delphi.Units.System.ExceptObject = varException is RuntimeWrappedException ? ((RuntimeWrappedException)varException).WrappedException : varException;
				Result = op_DblLessThan(ALeft, ARight);
				Elrevia.Delphi.Units.System.ExceptObject = null;
			}
			break;
		case TSimpleType.stDbl:
		case TSimpleType.stStr:
			Result = op_DblLessThan(ALeft, ARight);
			break;
		case TSimpleType.stObj:
			if (FindUnifiedCompare(ALeft, ARight, out varRel))
			{
				// Only vrLessThan gives true; vrEqual and vrGreaterThan give false.
				Result = (varRel == TVariantRelationship.vrLessThan);
				break;
			}
			if (FindBinaryMethodInvoke(ALeft, ARight, new string[] { "op_LessThan" }, out Result) == false)
			{
				// Without a user op_LessThan the operands go to op_DblLessThan with no catch here,
				// so anything it throws reaches the caller.
				Result = op_DblLessThan(ALeft, ARight);
			}
			break;
		}

		return Result;
    }

    /// <summary>Less than or equal</summary>
    [TMethod(TMethodKind.mkOperatorOverload)]
    public static bool op_LessThanOrEqual([In] [Variant] object ALeft, [In] [Variant] object ARight)
    {
		bool Result = false;
		TSimpleType CommonType;
		int LeftType;
		int RightType;
		TVariantRelationship varRel;

		CommonType = FindSimpleType(ALeft, ARight, out LeftType, out RightType);

		switch (CommonType)
		{
		case TSimpleType.stErr:
			VarInvalidOpError("LessThanOrEqual", LeftType, RightType);
			Result = false;
			break;
		case TSimpleType.stEmp:
			// True exactly when the left code is 0: code 0 against 0 and code 0 against non-zero
			// give true, while a non-zero left against 0 gives false.
			Result = (LeftType == 0);
			break;
		case TSimpleType.stNul:
			Result = false;
			if (NullMagnitudeRule != TNullCompareRule.ncrError)
			{
				if (NullMagnitudeRule == TNullCompareRule.ncrLoose)
				{
					// Under ncrLoose the result is true exactly when the left code is 1, which
					// covers both two code-1 operands and a code-1 left below a value.
					Result = (LeftType == 1);
				}
			}
			else
			{
				VarInvalidNullOpError("LessThanOrEqual");
			}
			break;
		case TSimpleType.stBoo:
			try
			{
				// With booleans as 0 and 1, true <= false is the only pair that gives false.
				Result = (ToBoolean(ALeft)?1:0) <= (ToBoolean(ARight)?1:0);
			}
			catch (Exception varException)
			{
				Elrevia.Delphi.Units.System.ExceptObject = varException is RuntimeWrappedException ? ((RuntimeWrappedException)varException).WrappedException : varException;
				Result = op_I32LessThanEqual(ALeft, ARight);
				Elrevia.Delphi.Units.System.ExceptObject = null;
			}
			break;
		case TSimpleType.stI32:
			Result = op_I32LessThanEqual(ALeft, ARight);
			break;
		case TSimpleType.stU32:
			Result = op_U32LessThanEqual(ALeft, ARight);
			break;
		case TSimpleType.stI64:
			Result = op_I64LessThanEqual(ALeft, ARight);
			break;
		case TSimpleType.stU64:
			Result = op_U64LessThanEqual(ALeft, ARight);
			break;
		case TSimpleType.stDec:
			Result = op_DecLessThanEqual(ALeft, ARight);
			break;
		case TSimpleType.stDtm:
			try
			{
				Result = ToDateTime(ALeft) <= ToDateTime(ARight);
			}
			catch (Exception varException)
			{
				Elrevia.Delphi.Units.System.ExceptObject = varException is RuntimeWrappedException ? ((RuntimeWrappedException)varException).WrappedException : varException;
				Result = op_DblLessThanEqual(ALeft, ARight);
				Elrevia.Delphi.Units.System.ExceptObject = null;
			}
			break;
		case TSimpleType.stDbl:
		case TSimpleType.stStr:
			Result = op_DblLessThanEqual(ALeft, ARight);
			break;
		case TSimpleType.stObj:
			if (FindUnifiedCompare(ALeft, ARight, out varRel))
			{
				// Either vrEqual or vrLessThan satisfies less-or-equal.
				Result = (varRel==TVariantRelationship.vrEqual) || (varRel==TVariantRelationship.vrLessThan);
				break;
			}
			if (FindBinaryMethodInvoke(ALeft, ARight, new string[] { "op_LessThanOrEqual" }, out Result) == false)
			{
				try
				{
					// The double comparison is tried first; if it throws, the answer is rebuilt
					// from op_LessThan and op_Equality, and only if that also throws is the
					// failure reported as LessThanOrEqual with a false result.
					Result = op_DblLessThanEqual(ALeft, ARight);
				}
				catch (Exception varException)
				{
					Elrevia.Delphi.Units.System.ExceptObject = varException is RuntimeWrappedException ? ((RuntimeWrappedException)varException).WrappedException : varException;
					try
					{
						// The || stops once op_LessThan is true, so op_Equality runs only for
						// pairs that are not less.
						Result = op_LessThan(ALeft, ARight) || op_Equality(ALeft, ARight);
					}
					catch (Exception varException1)
					{
						Elrevia.Delphi.Units.System.ExceptObject = varException1;
						UnhandledOperationException(varException1, "LessThanOrEqual", ALeft, ARight);
						Result = false;
						Elrevia.Delphi.Units.System.ExceptObject = null;
					}
					// ExceptObject is cleared again whichever inner path was taken.
					Elrevia.Delphi.Units.System.ExceptObject = null;
				}
			}
			break;
		}

		return Result;
    }


    /// <summary>Greater than</summary>
    [TMethod(TMethodKind.mkOperatorOverload)]
    public static bool op_GreaterThan([In] [Variant] object ALeft, [In] [Variant] object ARight)
    {
		bool Result = false;
		TSimpleType CommonType;
		int LeftType;
		int RightType;
		TVariantRelationship varRel;

		CommonType = FindSimpleType(ALeft, ARight, out LeftType, out RightType);

		switch (CommonType)
		{
		case TSimpleType.stErr:
			VarInvalidOpError("GreaterThan", LeftType, RightType);
			Result = false;
			break;
		case TSimpleType.stEmp:
			// A non-zero left against a code-0 right is greater; every other empty-classed pair
			// gives false.
			if ((LeftType != 0) && (RightType == 0))
				Result = true;
			else
				Result = false;
			break;
		case TSimpleType.stNul:
			Result = false;
			if (NullMagnitudeRule != TNullCompareRule.ncrError)
			{
				if (NullMagnitudeRule == TNullCompareRule.ncrLoose)
				{
					// Under ncrLoose a left with another code above a code-1 right gives true; two
					// code-1 operands give false.
					if ((LeftType != 1) && (RightType == 1))
						Result = true;
				}
			}
			else
			{
				VarInvalidNullOpError("GreaterThan");
			}
			break;
		case TSimpleType.stBoo:
			try
			{
				// With booleans as 0 and 1, only true > false yields true.
				Result = (ToBoolean(ALeft)?1:0) > (ToBoolean(ARight)?1:0);
			}
			catch (Exception varException)
			{
				Elrevia.Delphi.Units.System.ExceptObject = varException is RuntimeWrappedException ? ((RuntimeWrappedException)varException).WrappedException : varException;
				Result = op_I32GreaterThan(ALeft, ARight);
				Elrevia.Delphi.Units.System.ExceptObject = null;
			}
			break;
		case TSimpleType.stI32:
			Result = op_I32GreaterThan(ALeft, ARight);
			break;
		case TSimpleType.stU32:
			Result = op_U32GreaterThan(ALeft, ARight);
			break;
		case TSimpleType.stI64:
			Result = op_I64GreaterThan(ALeft, ARight);
			break;
		case TSimpleType.stU64:
			Result = op_U64GreaterThan(ALeft, ARight);
			break;
		case TSimpleType.stDec:
			Result = op_DecGreaterThan(ALeft, ARight);
			break;
		case TSimpleType.stDtm:
			try
			{
				// Date-time pairs compare as DateTime values, with op_DblGreaterThan as the
				// fallback when a conversion throws.
				Result = ToDateTime(ALeft) > ToDateTime(ARight);
			}
			catch (Exception varException)
			{
				Elrevia.Delphi.Units.System.ExceptObject = varException is RuntimeWrappedException ? ((RuntimeWrappedException)varException).WrappedException : varException;
				Result = op_DblGreaterThan(ALeft, ARight);
				Elrevia.Delphi.Units.System.ExceptObject = null;
			}
			break;
		case TSimpleType.stDbl:
		case TSimpleType.stStr:
			Result = op_DblGreaterThan(ALeft, ARight);
			break;
		case TSimpleType.stObj:
			if (FindUnifiedCompare(ALeft, ARight, out varRel))
			{
				// Only vrGreaterThan gives true.
				Result = (varRel == TVariantRelationship.vrGreaterThan);
				break;
			}
			if (FindBinaryMethodInvoke(ALeft, ARight, new string[] { "op_GreaterThan" }, out Result) == false)
			{
				// As in op_LessThan, the op_DblGreaterThan fallback has no catch here, so anything
				// it throws reaches the caller.
				Result = op_DblGreaterThan(ALeft, ARight);
			}
			break;
		}

		return Result;
    }

    /// <summary>Greater than or equal</summary>
    [TMethod(TMethodKind.mkOperatorOverload)]
    public static bool op_GreaterThanOrEqual([In] [Variant] object ALeft, [In] [Variant] object ARight)
    {
		bool Result = false;
		TSimpleType CommonType;
		int LeftType;
		int RightType;
		TVariantRelationship varRel;

		CommonType = FindSimpleType(ALeft, ARight, out LeftType, out RightType);

		switch (CommonType)
		{
		case TSimpleType.stErr:
			VarInvalidOpError("GreaterThanOrEqual", LeftType, RightType);
			Result = false;
			break;
		case TSimpleType.stEmp:
			// True exactly when the right code is 0: non-zero against 0 and 0 against 0 give true,
			// while 0 against non-zero gives false.
			Result = (RightType == 0);
			break;
		case TSimpleType.stNul:
			Result = false;
			if (NullMagnitudeRule != TNullCompareRule.ncrError)
			{
				if (NullMagnitudeRule == TNullCompareRule.ncrLoose)
				{
					// Under ncrLoose the result is true exactly when the right code is 1.
					Result = (RightType == 1);
				}
			}
			else
			{
				VarInvalidNullOpError("GreaterThanOrEqual");
			}
			break;
		case TSimpleType.stBoo:
			try
			{
				// With booleans as 0 and 1, false >= true is the only pair that gives false.
				Result = (ToBoolean(ALeft)?1:0) >= (ToBoolean(ARight)?1:0);
			}
			catch (Exception varException)
			{
				Elrevia.Delphi.Units.System.ExceptObject = varException is RuntimeWrappedException ? ((RuntimeWrappedException)varException).WrappedException : varException;
				Result = op_I32GreaterThanEqual(ALeft, ARight);
				Elrevia.Delphi.Units.System.ExceptObject = null;
			}
			break;
		case TSimpleType.stI32:
			Result = op_I32GreaterThanEqual(ALeft, ARight);
			break;
		case TSimpleType.stU32:
			Result = op_U32GreaterThanEqual(ALeft, ARight);
			break;
		case TSimpleType.stI64:
			Result = op_I64GreaterThanEqual(ALeft, ARight);
			break;
		case TSimpleType.stU64:
			Result = op_U64GreaterThanEqual(ALeft, ARight);
			break;
		case TSimpleType.stDec:
			Result = op_DecGreaterThanEqual(ALeft, ARight);
			break;
		case TSimpleType.stDtm:
			try
			{
				Result = ToDateTime(ALeft) >= ToDateTime(ARight);
			}
			catch (Exception varException)
			{
				Elrevia.Delphi.Units.System.ExceptObject = varException is RuntimeWrappedException ? ((RuntimeWrappedException)varException).WrappedException : varException;
				Result = op_DblGreaterThanEqual(ALeft, ARight);
				Elrevia.Delphi.Units.System.ExceptObject = null;
			}
			break;
		case TSimpleType.stDbl:
		case TSimpleType.stStr:
			Result = op_DblGreaterThanEqual(ALeft, ARight);
			break;
		case TSimpleType.stObj:
			if (FindUnifiedCompare(ALeft, ARight, out varRel))
			{
				// Either vrEqual or vrGreaterThan satisfies greater-or-equal.
				Result = (varRel==TVariantRelationship.vrEqual) || (varRel==TVariantRelationship.vrGreaterThan);
				break;
			}
			if (FindBinaryMethodInvoke(ALeft, ARight, new string[] { "op_GreaterThanOrEqual" }, out Result) == false)
			{
				try
				{
					// The double comparison is tried first; on failure the answer is rebuilt from
					// op_GreaterThan and op_Equality.
					Result = op_DblGreaterThanEqual(ALeft, ARight);
				}
				catch (Exception varException)
				{
					Elrevia.Delphi.Units.System.ExceptObject = varException is RuntimeWrappedException ? ((RuntimeWrappedException)varException).WrappedException : varException;
					try
					{
						// The || stops once op_GreaterThan is true, so op_Equality runs only for
						// pairs that are not greater.
						Result = op_GreaterThan(ALeft, ARight) || op_Equality(ALeft, ARight);
					}
					catch (Exception varException1)
					{
						Elrevia.Delphi.Units.System.ExceptObject = varException1;
						// Reached only when both the double comparison and the rebuilt comparison
						// throw; the second failure is the one reported.
						UnhandledOperationException(varException1, "GreaterThanOrEqual", ALeft, ARight);
						Result = false;
						Elrevia.Delphi.Units.System.ExceptObject = null;
					}
					Elrevia.Delphi.Units.System.ExceptObject = null;
				}
			}
			break;
		}

		return Result;
    }

    /// <summary>Implicit convert DBNull to Variant</summary>
    [TMethod(TMethodKind.mkOperatorOverload)]
    [return: Variant]
    public static object op_Implicit([In] System.DBNull AValue)
    {
		// The DBNull instance becomes the Variant value unchanged.
		return AValue;
    }

    /// <summary>Implicit convert short to Variant</summary>
    [TMethod(TMethodKind.mkOperatorOverload)]
    [return: Variant]
    public static object op_Implicit([In] short AValue)
    {
		// Boxing the short keeps its Int16 type inside the returned object.
		return AValue;
    }
}

} // namespace Elrevia.Vcl
