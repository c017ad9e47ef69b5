using System;
using Sys = System;
using Elrevia.Delphi.Units;
using Elrevia.Vcl.Units;
using Elrevia.Delphi;
using Elrevia.Vcl;
using System.ComponentModel;
namespace Elrevia.Vcl
{
	/// <summary>
	/// Called for each component read from a stream.
	/// </summary>
	public delegate void TReadComponentsProc(Sys.ComponentModel.Component Component);
	/// <summary>
	/// Sort compare event.
	/// </summary>
	public delegate int TListSortCompare(object Item1, object Item2);
	/// <summary>
	/// Setting Handled to true suppresses the read error.
	/// </summary>
	public delegate void TReaderError(TReader Reader, string Message, ref bool Handled);
	/// <summary>
	/// Reader and writer callbacks used by DefineProperties.
	/// </summary>
	public delegate void TReaderProc(TReader Reader);
	/// <summary>
	/// The handler may change the name assigned to a component being read.
	/// </summary>
	public delegate void TSetNameEvent(TReader Reader, Sys.ComponentModel.Component Component, ref string Name);
	/// <summary>
	/// The handler may rewrite a component reference name.
	/// </summary>
	public delegate void TReferenceNameEvent(TReader Reader, ref string Name);
	/// <summary>
	/// Reader and writer callbacks used by DefineProperties.
	/// </summary>
	public delegate void TWriterProc(TWriter Writer);
	/// <summary>
	/// Lets the handler supply the ancestor used to write only differences.
	/// </summary>
	public delegate void TFindAncestorEvent(TWriter Writer, Sys.ComponentModel.Component Component, string Name, ref Sys.ComponentModel.Component Ancestor, ref Sys.ComponentModel.Component RootAncestor);
	/// <summary>
	/// Called when an inherited component is missing; the handler may supply one.
	/// </summary>
	public delegate void TAncestorNotFoundEvent(TReader Reader, string ComponentName, [TAliasType(typeof(TClass))]TClass ComponentClass, ref Sys.ComponentModel.Component Component);
	/// <summary>
	/// The handler may create the component itself instead of the default construction.
	/// </summary>
	public delegate void TCreateComponentEvent(TReader Reader, [TAliasType(typeof(TClass))]TClass ComponentClass, ref Sys.ComponentModel.Component Component);
	/// <summary>
	/// The handler may resolve the class for a streamed class name.
	/// </summary>
	public delegate void TFindComponentClassEvent(TReader Reader, string ClassName, [TAliasType(typeof(TClass))]ref TClass ComponentClass);
	/// <summary>
	/// The handler may supply the instance for a name.
	/// </summary>
	public delegate void TFindComponentInstanceEvent(TReader Reader, string Name, ref object Instance);
	/// <summary>
	/// Returns null when no global component matches.
	/// </summary>
	public delegate Sys.ComponentModel.Component TFindGlobalComponent(string Name);
	/// <summary>
	/// Called once for each child component.
	/// </summary>
	public delegate void TGetChildProc(Sys.ComponentModel.Component Child);
	/// <summary>
	/// Sender is the object raising the event.
	/// </summary>
	public delegate void TNotifyEvent(object Sender);
	/// <summary>
	/// Compares the items at two indexes: negative, zero or positive.
	/// </summary>
	public delegate int TStringListSortCompare(TStringList List, int Index1, int Index2);
	/// <summary>
	/// Enumeration defining component operations.
	/// </summary>
	public enum TOperation : byte { opInsert, opRemove, }
	/// <summary>
	/// Enumeration defining duplicate handling in sorted lists.
	/// </summary>
	public enum TDuplicates : byte { dupIgnore, dupAccept, dupError, }
	/// <summary>
	/// Enumeration defining list assign operations.
	/// </summary>
	public enum TListAssignOp : byte { laCopy, laAnd, laOr, laXor, laSrcUnique, laDestUnique, }
	/// <summary>
	/// Enumeration defining list notifications.
	/// </summary>
	public enum TListNotification : byte { lnAdded, lnExtracted, lnDeleted, }
	/// <summary>
	/// Enumeration defining collection notifications.
	/// </summary>
	public enum TCollectionNotification : byte { cnAdded, cnExtracting, cnDeleting, }
	[Serializable()]
	[TSetElementType(typeof(ComponentStateFlag))]
	[Flags()]
	public enum TComponentState : ushort
	{
		/// <summary>
		/// TComponent is being loaded; for internal use.
		/// </summary>
		csLoading = 0x0001,
		/// <summary>
		/// TComponent is being read; for internal use.
		/// </summary>
		csReading = 0x0002,
		/// <summary>
		/// TComponent is being written; for internal use.
		/// </summary>
		csWriting = 0x0004,
		/// <summary>
		/// TComponent is being destroyed; for internal use.
		/// </summary>
		csDestroying = 0x0008,
		/// <summary>
		/// Set while the component is in design mode.
		/// </summary>
		csDesigning = 0x0010,
		/// <summary>
		/// TComponent is the ancestor of an object being declared.
		/// </summary>
		csAncestor = 0x0020,
		/// <summary>
		/// An update is in progress.
		/// </summary>
		csUpdating = 0x0040,
		/// <summary>
		/// Set while references are waiting to be fixed up after loading.
		/// </summary>
		csFixups = 0x0080,
		/// <summary>
		/// Set once free notifications have been requested.
		/// </summary>
		csFreeNotification = 0x0100,
		/// <summary>
		/// An inherited component being read into an inline instance of a descendent; for internal use.
		/// </summary>
		csInline = 0x0200,
		/// <summary>
		/// Marks an instance created by the designer.
		/// </summary>
		csDesignInstance = 0x0400,
		/// <summary>
		/// Set once notification has been sent, so it is not sent twice.
		/// </summary>
		csNotificationSent = 0x0800,
	}
	/// <summary>
	/// Enumeration of filer flag bits.
	/// </summary>
	public enum TFilerFlag : byte { ffInherited, ffChildPos, ffInline, }
	/// <summary>
	/// Enumeration of filer flags.
	/// </summary>
	[Serializable()]
	[TSetElementType(typeof(TFilerFlag))]
	[Flags()]
	public enum TFilerFlags : byte { ffInherited = 0x01, ffChildPos = 0x02, ffInline = 0x04, }
	/// <summary>
	/// Enumeration of parameter flag bits.
	/// </summary>
	public enum TParamFlag : byte { pfVar, pfConst, pfArray, pfAddress, pfReference, pfOut, }
	/// <summary>
	/// Enumeration defining parameter flags.
	/// </summary>
	[Serializable()]
	[TSetElementType(typeof(TParamFlag))]
	[Flags()]
	public enum TParamFlags : byte { pfVar = 0x01, pfConst = 0x02, pfArray = 0x04, pfAddress = 0x08, pfReference = 0x10, pfOut = 0x20, }
	/// <summary>
	/// Component Style Indicator.
	/// </summary>
	[Serializable()]
	[TSetElementType(typeof(ComponentStyleBit))]
	[Flags()]
	public enum TComponentStyle : byte
	{
		/// <summary>
		/// Each value is 1 shifted by the ComponentStyleBit ordinal.
		/// </summary>
		csInheritable = 0x01,
		/// <summary>
		/// Undocumented.
		/// </summary>
		csCheckPropAvail = 0x02,
		/// <summary>
		/// Marks a component owned by another and streamed with it.
		/// </summary>
		csSubComponent = 0x04,
		/// <summary>
		/// A transient component is not streamed.
		/// </summary>
		csTransient = 0x08,
	}
}
