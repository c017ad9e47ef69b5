using System;
using Sys = System;
using Elrevia.Delphi.Units;
using Elrevia.Vcl.Units;
using Elrevia.Delphi;
using Elrevia.Vcl;
namespace Elrevia.Vcl
{
	/// <summary>
	/// Enumeration defining variant types.
	/// </summary>
	public enum TValueType : byte
	{
		/// <summary>
		/// Null type.
		/// </summary>
		vaNull,
		/// <summary>
		/// List type.
		/// </summary>
		vaList,
		/// <summary>
		/// 8-bit signed integer type.
		/// </summary>
		vaInt8,
		/// <summary>
		/// 16-bit signed integer type.
		/// </summary>
		vaInt16,
		/// <summary>
		/// 32-bit signed integer type.
		/// </summary>
		vaInt32,
		/// <summary>
		/// Extended floating point type.
		/// </summary>
		vaExtended,
		/// <summary>
		/// Short string type.
		/// </summary>
		vaString,
		/// <summary>
		/// Ident type.
		/// </summary>
		vaIdent,
		/// <summary>
		/// Bool false type.
		/// </summary>
		vaFalse,
		/// <summary>
		/// Bool true type.
		/// </summary>
		vaTrue,
		/// <summary>
		/// Undefined type.
		/// <remarks>Used internally by the streaming subsystem.</remarks>
		/// </summary>
		vaBinary,
		/// <summary>
		/// Undefined type.
		/// <remarks>Used internally by the streaming subsystem.</remarks>
		/// </summary>
		vaSet,
		/// <summary>
		/// 32-bit long string type.
		/// </summary>
		vaLString,
		/// <summary>
		/// Null pointer type.
		/// </summary>
		vaNil,
		/// <summary>
		/// Collection type.
		/// </summary>
		vaCollection,
		/// <summary>
		/// Single floating point type.
		/// </summary>
		vaSingle,
		/// <summary>
		/// Currency mark type.
		/// </summary>
		vaCurrency,
		/// <summary>
		/// Date time type.
		/// </summary>
		vaDate,
		/// <summary>
		/// 16-bit wide string.
		/// </summary>
		vaWString,
		/// <summary>
		/// 64-bit signed integer type.
		/// </summary>
		vaInt64,
		/// <summary>
		/// Unicode UTF-8 string.
		/// </summary>
		vaUTF8String,
		/// <summary>
		/// 64-bit floating point type.
		/// </summary>
		vaDouble,
	}
}
