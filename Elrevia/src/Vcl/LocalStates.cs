/*
 * Declares internal holder structs that group state such as writers, filers, lists, instances,
 * property info and lookup roots. Every struct uses automatic layout, so the runtime may reorder
 * its fields; none can be marshaled to native code or relied on for field order. None has methods
 * or keeps invariants of its own.
 */
using System;
using Sys = System;
using Elrevia.Delphi;
using Elrevia.Vcl.Units;
using Elrevia.Vcl;
using System.Runtime.InteropServices;
namespace Elrevia.Vcl
{
	[StructLayout(LayoutKind.Auto)]
	internal struct GroupClassHolder
	{
		public TClass AGroupClass;
	}
	[StructLayout(LayoutKind.Auto)]
	internal struct ValueHolder
	{
		public object Value;
	}
	[StructLayout(LayoutKind.Auto)]
	internal struct InterfaceComponentHolder
	{
		public object Intf;
		public Sys.ComponentModel.Component Value;
	}
	[StructLayout(LayoutKind.Auto)]
	internal struct FinishedListPair
	{
		public TList FinishedList;
		public TList NotFinishedList;
	}
	[StructLayout(LayoutKind.Auto)]
	internal struct WriterHolder
	{
		public TWriter Writer;
	}
	[StructLayout(LayoutKind.Auto)]
	internal struct FilerHolder
	{
		public TFiler Filer;
	}
	[StructLayout(LayoutKind.Auto)]
	internal struct PropertyPathInfo
	{
		public Sys.MarshalByRefObject AInstance;
		public string PropPath;
	}
	[StructLayout(LayoutKind.Auto)]
	internal struct PropertyInstanceInfo
	{
		public Sys.MarshalByRefObject Instance;
		public Sys.Reflection.MemberInfo PropInfo;
	}
	[StructLayout(LayoutKind.Auto)]
	internal struct StringHolder
	{
		public string S;
	}
	/// <summary>
	/// Groups the fields for writing one component: the component, its class and name strings, its
	/// filer flags, a sub-component array and a separate Result slot.
	/// </summary>
	[StructLayout(LayoutKind.Auto)]
	internal struct ComponentWriteState
	{
		public Sys.ComponentModel.Component[] SubComponents;
		public TFilerFlags Flags;
		public Sys.ComponentModel.Component Component;
		public string CompClass;
		public Sys.ComponentModel.Component Result;
		public string CompName;
	}
	[StructLayout(LayoutKind.Auto)]
	internal struct PropertyLookupState
	{
		public Sys.Reflection.MemberInfo PropInfo;
		public Sys.Type PropType;
		public Sys.MarshalByRefObject Instance;
		public bool AncestorValid;
	}
	/// <summary>
	/// Gathers an instance and its property info with the ancestor, root and lookup-root
	/// components, the writer and its method-name callback. AncestorValid is a plain bool that is
	/// set apart from Ancestor.
	/// </summary>
	[StructLayout(LayoutKind.Auto)]
	internal struct ComponentLookupState
	{
		public object Instance;
		public Sys.Reflection.MemberInfo PropInfo;
		public bool AncestorValid;
		public Sys.MarshalByRefObject Ancestor;
		public Sys.ComponentModel.Component RootAncestor;
		public Sys.ComponentModel.Component Root;
		public TFindMethodNameEvent OnFindMethodName;
		public TWriter Writer;
		public Sys.ComponentModel.Component LookupRoot;
	}
}
