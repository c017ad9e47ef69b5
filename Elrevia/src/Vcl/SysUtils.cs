using System;
using Sys = System;
using Elrevia.Delphi.Units;
using Elrevia.Delphi;
using Elrevia.Vcl.Units;
using Elrevia.Vcl;
namespace Elrevia.Vcl
{
	/// <summary>
	/// Enumeration defining the return values for the CompareNull function.
	/// </summary>
	public enum TNullCompareRule : byte
	{
		/// <summary>
		/// errEmptyFirst = Null == Anything; errEmptySecond = Anything == Null;
		/// </summary>
		ncrError,
		/// <summary>
		/// errAlwaysFalse for all of =, &lt;, and &gt;
		/// </summary>
		ncrStrict,
		/// <summary>
		/// errAlwaysTrue for = and errAlwaysFalse for &lt; and &gt;
		/// </summary>
		ncrLoose,
	}
	/// <summary>
	/// Enumeration defining variant relations.
	/// </summary>
	public enum TVariantRelationship : byte { vrEqual, vrLessThan, vrGreaterThan, vrNotEqual, }
	/// <summary>
	/// Enumeration defining floating point formats.
	/// </summary>
	public enum TFloatFormat : byte { ffGeneral, ffExponent, ffFixed, ffNumber, ffCurrency, }
	/// <summary>
	/// Enumeration defining locale options.
	/// </summary>
	public enum TLocaleOptions : byte { loInvariantLocale, loUserLocale, }
	/// <summary>
	/// The values must stay 1 shifted by the ReplaceFlag ordinal; default(TReplaceFlags) is the
	/// empty set, so only the first match is replaced and case counts.
	/// </summary>
	[Serializable()]
	[Flags()]
	[TSetElementType(typeof(ReplaceFlag))]
	public enum TReplaceFlags : byte { rfReplaceAll = 0x01, rfIgnoreCase = 0x02, }
	/// <summary>
	/// Soundex length range runs from 1 to Int32.MaxValue.
	/// </summary>
	[TUInt32Subrange(1u, 2147483647u, typeof(uint))]
	[TSubrange()]
	public enum TSoundexLength : uint { MinValue = 1u, MaxValue = 2147483647u }
}
