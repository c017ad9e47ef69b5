/*
 * Exception classes of the library, all derived from EVclException, each with a constructor that
 * takes only the message text. EVclException.CreateFmt builds one of them by reflection from a
 * class reference. Each nested MetaClass stores the type handle of its outer exception class, and
 * its static Instance is a ready reference to pass to CreateFmt. Any class used with CreateFmt
 * needs a public constructor that takes one string.
 */
using System;
using Elrevia.Delphi;

namespace Elrevia.Vcl
{
	/// <summary>
	/// Base of the library's exceptions.
	/// </summary>
	public class EVclException : Exception
	{
		public EVclException(string Msg) : base(Msg) { }

		/// <summary>
		/// Creates, without raising it, an exception of the class AClass stands for, with the
		/// message Msg formatted with Args.
		/// </summary>
		public static EVclException CreateFmt(TClass AClass, string Msg, object[] Args)
		{
			// Activator chooses the constructor by the single string argument. A class with no
			// such constructor raises MissingMethodException. A class not derived from
			// EVclException fails the cast with InvalidCastException.
			return (EVclException)Activator.CreateInstance(Type.GetTypeFromHandle(AClass.FInstanceTypeHandle), Elrevia.Vcl.Units.SysUtils.Format(Msg, Args));
		}
	}
	public class EConvertError : EVclException { public EConvertError(string Msg) : base(Msg) { } }
	public class ERangeError : EVclException { public ERangeError(string Msg) : base(Msg) { } }
	/// <summary>
	/// An operating system error; ErrorCode is the Win32 error code.
	/// </summary>
	public class EOSError : EVclException
	{
		public uint ErrorCode;
		public EOSError(string Msg) : base(Msg) { }
		public class MetaClass : TClass
		{
			public static MetaClass Instance = new MetaClass();
			public MetaClass() { FInstanceTypeHandle = typeof(EOSError).TypeHandle; }
		}
	}
	public class EVariantError : EVclException { public EVariantError(string Msg) : base(Msg) { } }
	public class EVariantTypeCastError : EVariantError { public EVariantTypeCastError(string Msg) : base(Msg) { } }
	public class EVariantTypeCastOverflowError : EVariantError { public EVariantTypeCastOverflowError(string Msg) : base(Msg) { } }
	public class EVariantInvalidOpError : EVariantError
	{
		public EVariantInvalidOpError(string Msg) : base(Msg) { }
		public class MetaClass : TClass
		{
			public static MetaClass Instance = new MetaClass();
			public MetaClass() { FInstanceTypeHandle = typeof(EVariantInvalidOpError).TypeHandle; }
		}
	}
	public class EVariantInvalidNullOpError : EVariantInvalidOpError
	{
		public EVariantInvalidNullOpError(string Msg) : base(Msg) { }
		/// <summary>
		/// The new modifier is needed because EVariantInvalidOpError.MetaClass is inherited as a
		/// member. Hiding it makes EVariantInvalidNullOpError.MetaClass name this class's own
		/// handle and not the parent's.
		/// </summary>
		public new class MetaClass : TClass
		{
			public static MetaClass Instance = new MetaClass();
			public MetaClass() { FInstanceTypeHandle = typeof(EVariantInvalidNullOpError).TypeHandle; }
		}
	}
	public class ERegistryException : EVclException
	{
		public ERegistryException(string Msg) : base(Msg) { }
		public class MetaClass : TClass
		{
			public static MetaClass Instance = new MetaClass();
			public MetaClass() { FInstanceTypeHandle = typeof(ERegistryException).TypeHandle; }
		}
	}
}
