using System;
using Sys = System;
namespace Elrevia.Delphi
{
	/// <summary>
	/// Callback used to notify that an instance is being freed.
	/// </summary>
	public delegate void TVCLFreeNotify(object AInstance);
	public delegate string TVCLGetClassName(Sys.Type AType, string ASuggestedName);
	/// <summary>
	/// Hook that replaces the default locale initialization.
	/// </summary>
	public delegate void TVCLInitLocaleOverride();
	/// <summary>
	/// Boolean mapping representing boolean as smallint (16-bit)
	/// </summary>
	[TSubrange()]
	[TInt32Subrange(Int32.MinValue, Int32.MaxValue, typeof(WordBool))]
	public enum WordBool : Int16 { MinValue = 0, MaxValue = -1 }
}
