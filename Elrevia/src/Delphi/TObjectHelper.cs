using System;
using System.Reflection;

namespace Elrevia.Delphi
{
	/// <summary>
	/// The TObject methods, worked out by reflection on the object's real class.
	/// </summary>
	public static class TObjectHelper
	{
		private const BindingFlags AllMembers = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.IgnoreCase;

		private static Type TypeOf(TClass AClass)
		{
			return Type.GetTypeFromHandle(AClass.FInstanceTypeHandle);
		}

		/// <summary>
		/// The class reference of AType: the Default of its nested class reference type when it
		/// declares one (TRegistry.RegistryClass), else a plain TClass; null past the root class.
		/// </summary>
		private static TClass ClassOf(Type AType)
		{
			if (AType == null)
				return null;
			foreach (Type LNested in AType.GetNestedTypes())
			{
				FieldInfo LDefault = LNested.IsSubclassOf(typeof(TClass)) ? LNested.GetField("Default", BindingFlags.Public | BindingFlags.Static) : null;
				TClass LClass = (LDefault != null) ? LDefault.GetValue(null) as TClass : null;
				if (LClass != null && TypeOf(LClass) == AType)
					return LClass;
			}
			return new TClass { FInstanceTypeHandle = AType.TypeHandle };
		}

		/// <summary>
		/// Disposes the object when it is IDisposable; null is allowed.
		/// </summary>
		public static void Free(object Self)
		{
			IDisposable LDisposable = Self as IDisposable;
			if (LDisposable != null)
				LDisposable.Dispose();
		}

		public static TClass ClassType(object Self)
		{
			return ClassOf(Self.GetType());
		}

		/// <summary>
		/// The short class name ("TRegistry") while TraditionalClassNames is set, else the full
		/// name with its namespace.
		/// </summary>
		public static string ClassName(TClass Self)
		{
			return Elrevia.Delphi.Units.System.TraditionalClassNames ? TypeOf(Self).Name : TypeOf(Self).FullName;
		}

		public static bool ClassNameIs(TClass Self, string Name)
		{
			return string.Equals(ClassName(Self), Name, StringComparison.OrdinalIgnoreCase);
		}

		public static TClass ClassParent(TClass Self)
		{
			return ClassOf(TypeOf(Self).BaseType);
		}

		public static Type ClassInfo(TClass Self)
		{
			return TypeOf(Self);
		}

		public static bool InheritsFrom(TClass Self, TClass AClass)
		{
			return AClass != null && TypeOf(AClass).IsAssignableFrom(TypeOf(Self));
		}

		/// <summary>
		/// The method named AName (any case), or null when the class has none.
		/// </summary>
		public static MemberInfo MethodAddress(TClass Self, string AName)
		{
			MemberInfo[] LMethods = TypeOf(Self).GetMember(AName, MemberTypes.Method, AllMembers);
			return (LMethods.Length > 0) ? LMethods[0] : null;
		}

		/// <summary>
		/// The name of ACode when it is a method of the class, else "".
		/// </summary>
		public static string MethodName(TClass Self, MemberInfo ACode)
		{
			return (ACode is MethodInfo && ACode.DeclaringType.IsAssignableFrom(TypeOf(Self))) ? ACode.Name : "";
		}

		/// <summary>
		/// The field named AName (any case) as a FieldInfo, or null when the class has none.
		/// </summary>
		public static object FieldAddress(object Self, string AName)
		{
			for (Type LType = Self.GetType(); LType != null; LType = LType.BaseType)
			{
				FieldInfo LField = LType.GetField(AName, AllMembers | BindingFlags.DeclaredOnly);
				if (LField != null)
					return LField;
			}
			return null;
		}

		/// <summary>
		/// No class here declares message methods, so the message goes to the object's
		/// DefaultHandler(ref object) when its class has one; TObject's own does nothing.
		/// </summary>
		public static void Dispatch(object Self, ref object Message)
		{
			MethodInfo LHandler = Self.GetType().GetMethod("DefaultHandler", AllMembers, null, new Type[] { typeof(object).MakeByRefType() }, null);
			object[] LArgs = new object[] { Message };
			if (LHandler != null)
				LHandler.Invoke(Self, LArgs);
			Message = LArgs[0];
		}
	}
}
