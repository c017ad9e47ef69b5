/*
 * Plain enums whose member order gives each flag's bit position in the matching [Flags] enums. For
 * example, ComponentStateFlag.csFixups is 7, and TComponentState.csFixups is 0x0080, that is 1
 * shifted left by 7.
 */
using Sys = System;
using Elrevia.Delphi.Units;
using Elrevia.Vcl.Units;
using Elrevia.Delphi;
using Elrevia.Vcl;
using System.Runtime.CompilerServices;
namespace Elrevia.Vcl
{
	public enum ReplaceFlag : byte { rfReplaceAll, rfIgnoreCase }
	public enum StringsDefinedFlag : byte { sdDelimiter, sdQuoteChar, sdNameValueSeparator, sdLineBreak, sdStrictDelimiter }
	public enum ComponentStateFlag : byte { csLoading, csReading, csWriting, csDestroying, csDesigning, csAncestor, csUpdating, csFixups, csFreeNotification, csInline, csDesignInstance, csNotificationSent }
	public enum ComponentStyleBit : byte { csInheritable, csCheckPropAvail, csSubComponent, csTransient, }
}
