using Sys = System;
using Elrevia.Delphi.Units;
using Elrevia.Delphi;
using Elrevia.Vcl.Units;
using Elrevia.Vcl;
namespace Elrevia.Vcl
{
	/// <summary>
	/// Returns true when AText matches AOther.
	/// </summary>
	public delegate bool TCompareTextProc(string AText, string AOther);
	/// <summary>
	/// Enumeration defining the boolean conversion rules for the BooleanToString function.
	/// </summary>
	public enum TBooleanToStringRule : byte
	{
		/// <summary>
		/// ToString(true) = 'True'; ToString(false) = 'False';
		/// </summary>
		bsrAsIs,
		/// <summary>
		/// ToString(true) = 'true'; ToString(false) = 'false';
		/// </summary>
		bsrLower,
		/// <summary>
		/// ToString(true) = 'TRUE'; ToString(false) = 'FALSE';
		/// </summary>
		bsrUpper,
	}
}
