using System;
using Sys = System;
using Elrevia.Delphi.Units;
using Elrevia.Vcl.Units;
using Elrevia.Delphi;
using Elrevia.Vcl;
namespace Elrevia.Vcl
{
	/// <summary>
	/// All four are ref, so the handler may replace each of them.
	/// </summary>
	public delegate void TGetLookupInfoEvent(ref Sys.MarshalByRefObject Ancestor, ref Sys.ComponentModel.Component Root, ref Sys.ComponentModel.Component LookupRoot, ref Sys.ComponentModel.Component RootAncestor);
	/// <summary>
	/// Called for each class enumerated.
	/// </summary>
	public delegate void TGetClass([TAliasType(typeof(TClass))]TClass AClass);
	/// <summary>
	/// Enumeration defining floating point types.
	/// </summary>
	public enum TFloatType : byte
	{
		/// <summary>
		/// 4-byte single float.
		/// </summary>
		ftSingle,
		/// <summary>
		/// 8-byte double float.
		/// </summary>
		ftDouble,
		/// <summary>
		/// 10-byte extended float.
		/// </summary>
		ftExtended,
		/// <summary>
		/// 8-byte Comp float.
		/// </summary>
		ftComp,
		/// <summary>
		/// 8-byte currency float.
		/// </summary>
		ftCurr,
	}
	/// <summary>
	/// Enumeration defining ordinal types.
	/// </summary>
	public enum TOrdType : byte { otSByte, otUByte, otSWord, otUWord, otSLong, otULong, }
	/// <summary>
	/// Converts between an int and its identifier; returns false when there is no mapping, leaving
	/// the ref value unchanged.
	/// </summary>
	public delegate bool TIntToIdent(int Int, ref string Ident);
	/// <summary>
	/// Converts between an int and its identifier; returns false when there is no mapping, leaving
	/// the ref value unchanged.
	/// </summary>
	public delegate bool TIdentToInt(string Ident, ref int Int);
	/// <summary>
	/// Setting Error to false means the handler resolved the method.
	/// </summary>
	public delegate void TFindMethodInstanceEvent(TReader Reader, string MethodName, ref Elrevia.Delphi.TMethod Method, ref bool Error);
	/// <summary>
	/// Setting Error to false means the handler resolved the method.
	/// </summary>
	public delegate void TFindMethodEvent(TReader Reader, string MethodName, ref Sys.Reflection.MemberInfo Address, ref bool Error);
	/// <summary>
	/// Enumeration defining method kinds.
	/// </summary>
	public enum TMethodKind : byte { mkProcedure, mkFunction, mkConstructor, mkDestructor, mkClassProcedure, mkClassFunction, mkClassConstructor, mkOperatorOverload, mkSafeProcedure, mkSafeFunction }
	/// <summary>
	/// The handler may supply the name to write for a method pointer.
	/// </summary>
	public delegate void TFindMethodNameEvent(TWriter Writer, Elrevia.Delphi.TMethod Method, ref string MethodName);
	/// <summary>
	/// Callback given a stream to read or write.
	/// </summary>
	public delegate void TStreamProc(TStream Stream);
	/// <summary>
	/// Returns true when the name is not taken by another global component.
	/// </summary>
	public delegate bool TIsUniqueGlobalComponentName(string Name);
	/// <summary>
	/// Enumeration defining simplified type identifiers.
	/// </summary>
	public enum TSimpleType : byte
	{
		/// <summary>
		/// Undefined type.
		/// <remarks>Used internally by the streaming subsystem.</remarks>
		/// </summary>
		stErr,
		/// <summary>
		/// Undefined type.
		/// <remarks>Used internally by the streaming subsystem.</remarks>
		/// </summary>
		stEmp,
		/// <summary>
		/// Undefined type.
		/// <remarks>Used internally by the streaming subsystem.</remarks>
		/// </summary>
		stNul,
		/// <summary>
		/// Undefined type.
		/// <remarks>Used internally by the streaming subsystem.</remarks>
		/// </summary>
		stBoo,
		/// <summary>
		/// Undefined type.
		/// <remarks>Used internally by the streaming subsystem.</remarks>
		/// </summary>
		stI32,
		/// <summary>
		/// Undefined type.
		/// <remarks>Used internally by the streaming subsystem.</remarks>
		/// </summary>
		stU32,
		/// <summary>
		/// Undefined type.
		/// <remarks>Used internally by the streaming subsystem.</remarks>
		/// </summary>
		stI64,
		/// <summary>
		/// Undefined type.
		/// <remarks>Used internally by the streaming subsystem.</remarks>
		/// </summary>
		stU64,
		/// <summary>
		/// Undefined type.
		/// <remarks>Used internally by the streaming subsystem.</remarks>
		/// </summary>
		stDec,
		/// <summary>
		/// Undefined type.
		/// <remarks>Used internally by the streaming subsystem.</remarks>
		/// </summary>
		stDtm,
		/// <summary>
		/// Undefined type.
		/// <remarks>Used internally by the streaming subsystem.</remarks>
		/// </summary>
		stDbl,
		/// <summary>
		/// Undefined type.
		/// <remarks>Used internally by the streaming subsystem.</remarks>
		/// </summary>
		stStr,
		/// <summary>
		/// Undefined type.
		/// <remarks>Used internally by the streaming subsystem.</remarks>
		/// </summary>
		stObj,
	}
	/// <summary>
	/// Enumeration defining caching data bit indexes.
	/// </summary>
	public enum TCachedDataBit : byte { ciMinValue, ciMaxValue, ciParams, }
	/// <summary>
	/// Enumeration defining caching data bits type.
	/// </summary>
	[Serializable()]
	[TSetElementType(typeof(TCachedDataBit))]
	[Flags()]
	public enum TCachedDataBits : byte
	{
		/// <summary>
		/// Cached MinValue property.
		/// </summary>
		ciMinValue = 0x01,
		/// <summary>
		/// Cached MaxValue property.
		/// </summary>
		ciMaxValue = 0x02,
		/// <summary>
		/// Cached TypeData:ParamList property.
		/// </summary>
		ciParams = 0x04,
	}
}
