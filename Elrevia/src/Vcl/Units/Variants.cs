using static Elrevia.Vcl.TSimpleType;

namespace Elrevia.Vcl.Units
{
	/// <summary>
	/// Unit holder for Variants: the tables that classify a variant and pick the type an
	/// operation on two variants is carried out in.
	/// </summary>
	public sealed class Variants
	{
		/// <summary>
		/// TypeCode to variant type; codes with no variant type (17, 19, 20) give 13, Unknown.
		/// </summary>
		public static readonly int[] CTypeCodeToVarTypeArray = { 0, 12, 1, 11, 22, 16, 17, 2, 18, 3, 19, 20, 21, 4, 5, 14, 23, 13, 8, 13, 13 };

		/// <summary>
		/// Variant type 0..23 to simple type: small integers share stI32, Currency goes with
		/// decimal, chars with strings, and Error, Unknown and 15 allow no operation.
		/// </summary>
		public static readonly TSimpleType[] CVarTypeToSimpleTypeArray = {
			stEmp, stNul, stI32, stI32, stDbl, stDbl, stDec, stDtm, stStr, stObj, stErr, stBoo,
			stObj, stErr, stDec, stErr, stI32, stI32, stI32, stU32, stI64, stU64, stStr, stDtm };

		/// <summary>
		/// The simple type two operands are brought to, indexed by left then right. Error wins,
		/// then Null, then Empty; an object keeps its own type so its operator methods are used;
		/// a date with a number stays a date; a string with a number is worked out numerically;
		/// integers widen to the smallest type holding both, and to decimal when signed meets
		/// unsigned 64-bit.
		/// </summary>
		public static readonly TSimpleType[,] CCoercionMatrix = {
			//        Err    Emp    Nul    Boo    I32    U32    I64    U64    Dec    Dtm    Dbl    Str    Obj
			/*Err*/ { stErr, stErr, stErr, stErr, stErr, stErr, stErr, stErr, stErr, stErr, stErr, stErr, stErr },
			/*Emp*/ { stErr, stEmp, stNul, stEmp, stEmp, stEmp, stEmp, stEmp, stEmp, stEmp, stEmp, stEmp, stEmp },
			/*Nul*/ { stErr, stNul, stNul, stNul, stNul, stNul, stNul, stNul, stNul, stNul, stNul, stNul, stNul },
			/*Boo*/ { stErr, stEmp, stNul, stBoo, stI32, stU32, stI64, stU64, stDec, stDtm, stDbl, stBoo, stObj },
			/*I32*/ { stErr, stEmp, stNul, stI32, stI32, stI64, stI64, stDec, stDec, stDtm, stDbl, stStr, stObj },
			/*U32*/ { stErr, stEmp, stNul, stU32, stI64, stU32, stI64, stU64, stDec, stDtm, stDbl, stStr, stObj },
			/*I64*/ { stErr, stEmp, stNul, stI64, stI64, stI64, stI64, stDec, stDec, stDtm, stDbl, stStr, stObj },
			/*U64*/ { stErr, stEmp, stNul, stU64, stDec, stU64, stDec, stU64, stDec, stDtm, stDbl, stStr, stObj },
			/*Dec*/ { stErr, stEmp, stNul, stDec, stDec, stDec, stDec, stDec, stDec, stDtm, stDbl, stStr, stObj },
			/*Dtm*/ { stErr, stEmp, stNul, stDtm, stDtm, stDtm, stDtm, stDtm, stDtm, stDtm, stDtm, stDtm, stObj },
			/*Dbl*/ { stErr, stEmp, stNul, stDbl, stDbl, stDbl, stDbl, stDbl, stDbl, stDtm, stDbl, stStr, stObj },
			/*Str*/ { stErr, stEmp, stNul, stBoo, stStr, stStr, stStr, stStr, stStr, stDtm, stStr, stStr, stObj },
			/*Obj*/ { stErr, stEmp, stNul, stObj, stObj, stObj, stObj, stObj, stObj, stObj, stObj, stObj, stObj },
		};
	}
}
