/*
 * [Flags] set whose bit values match the StringsDefinedFlag positions: sdStrictDelimiter is index
 * 4 and value 16.
 */
using System;
using Sys = System;
using Elrevia.Delphi.Units;
using Elrevia.Vcl.Units;
using Elrevia.Delphi;
using Elrevia.Vcl;
namespace Elrevia.Vcl
{
	[Serializable()]
	[Flags()]
	[TSetElementType(typeof(StringsDefinedFlag))]
	public enum TStringsDefined : byte
	{
		sdDelimiter = 1, sdQuoteChar = 2, sdNameValueSeparator = 4
		, sdLineBreak = 8, sdStrictDelimiter = 16
	}
}
