using System;
using Sys = System;
using Elrevia.Delphi.Units;
using Elrevia.Vcl.Units;
using Elrevia.Delphi;
using Elrevia.Vcl;
namespace Elrevia.Vcl
{
	/// <summary>
	/// Enumeration defining type kinds.
	/// </summary>
	[Serializable()]
	[TSetElementType(typeof(TTypeKind))]
	[Flags()]
	public enum TTypeKinds : uint
	{
		/// <summary>
		/// Unused.
		/// </summary>
		tkUnknown = 0x00001,
		/// <summary>
		/// Integer and Int64 types.
		/// </summary>
		tkInteger = 0x00002,
		/// <summary>
		/// Unused.
		/// </summary>
		tkChar = 0x00004,
		/// <summary>
		/// Enumerated types.
		/// </summary>
		tkEnumeration = 0x00008,
		/// <summary>
		/// Real and single types.
		/// </summary>
		tkFloat = 0x00010,
		/// <summary>
		/// Unused.
		/// </summary>
		tkString = 0x00020,
		/// <summary>
		/// Set types.
		/// </summary>
		tkSet = 0x00040,
		/// <summary>
		/// Class types.
		/// </summary>
		tkClass = 0x00080,
		/// <summary>
		/// Method type.
		/// </summary>
		tkMethod = 0x00100,
		/// <summary>
		/// Wide character type.
		/// </summary>
		tkWChar = 0x00200,
		/// <summary>
		/// Unused.
		/// </summary>
		tkLString = 0x00400,
		/// <summary>
		/// Unused.
		/// </summary>
		tkWString = 0x00800,
		/// <summary>
		/// Variant type.
		/// </summary>
		tkVariant = 0x01000,
		/// <summary>
		/// Unused.
		/// </summary>
		tkArray = 0x02000,
		/// <summary>
		/// Record type.
		/// </summary>
		tkRecord = 0x04000,
		/// <summary>
		/// Interface type.
		/// </summary>
		tkInterface = 0x08000,
		/// <summary>
		/// Int64 type.
		/// </summary>
		tkInt64 = 0x10000,
		/// <summary>
		/// Dynamic array type.
		/// </summary>
		tkDynArray = 0x20000,
	}
	/// <summary>
	/// Enumeration defining Type information type kinds.
	/// </summary>
	public enum TTypeKind : byte
	{
		/// <summary>
		/// Undefined field.
		/// </summary>
		tkUnknown,
		/// <summary>
		/// Integer types (e.g. ordinal values "1").
		/// </summary>
		tkInteger,
		/// <summary>
		/// Character type kind.
		/// </summary>
		tkChar,
		/// <summary>
		/// Enumeration types (e.g. "enum").
		/// </summary>
		tkEnumeration,
		/// <summary>
		/// Float types (e.g. "3.141592").
		/// </summary>
		tkFloat,
		/// <summary>
		/// String type kind.
		/// </summary>
		tkString,
		/// <summary>
		/// Set types (e.g. set of "1,2,3").
		/// </summary>
		tkSet,
		/// <summary>
		/// Class types.
		/// </summary>
		tkClass,
		/// <summary>
		/// Method types.
		/// </summary>
		tkMethod,
		/// <summary>
		/// Wide character types.
		/// </summary>
		tkWChar,
		/// <summary>
		/// Long string types.
		/// </summary>
		tkLString,
		/// <summary>
		/// Wide string types.
		/// </summary>
		tkWString,
		/// <summary>
		/// Variant types.
		/// </summary>
		tkVariant,
		/// <summary>
		/// Static array type kind.
		/// </summary>
		tkArray,
		/// <summary>
		/// Record types.
		/// </summary>
		tkRecord,
		/// <summary>
		/// Interface types.
		/// </summary>
		tkInterface,
		/// <summary>
		/// 64-bit integer type kind.
		/// </summary>
		tkInt64,
		/// <summary>
		/// Dynamic array types.
		/// </summary>
		tkDynArray,
	}
}
