using System;
namespace Elrevia.Delphi
{
	/// <summary>
	/// Class reference (TClass): FInstanceTypeHandle names the class it stands for.
	/// </summary>
	public class TClass
	{
		protected internal RuntimeTypeHandle FInstanceTypeHandle;
		public TClass() { }
	}
	/// <summary>
	/// Base of the class helpers; FInstance is the instance the helper wraps.
	/// </summary>
	public class TClassHelperBase
	{
		protected object FInstance;
	}
	/// <summary>
	/// Method pointer value.
	/// </summary>
	public struct TMethod
	{
	}
	/// <summary>
	/// Byte string in the ANSI code page.
	/// </summary>
	public struct AnsiString
	{
		public byte[] Data;
	}
	/// <summary>
	/// Boolean mapping representing boolean as integer (32-bit)
	/// </summary>
	[TSubrange()]
	[TInt32Subrange(Int32.MinValue, Int32.MaxValue, typeof(LongBool))]
	public enum LongBool : Int32 { MinValue = 0, MaxValue = -1 }
	public static class ExceptionHelper
	{
		/// <summary>
		/// The HRESULT that the exception carries.
		/// </summary>
		public static int HResult(Exception E)
		{
			return E.HResult;
		}
	}
}
