using System;
namespace Elrevia.Delphi
{
	/// <summary>
	/// Boolean mapping representing boolean as shortint (8-bit)
	/// </summary>
	[TSubrange()]
	[TInt32Subrange(Int32.MinValue, Int32.MaxValue, typeof(ByteBool))]
	public enum ByteBool : SByte { MinValue = 0, MaxValue = -1 }
}
