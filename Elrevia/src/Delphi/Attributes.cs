using System;
namespace Elrevia.Delphi
{
	/// <summary>
	/// Marks a method with its Pascal method kind, given either as flag bits or as a TMethodKind.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class TMethodAttribute : Attribute
	{
		public readonly uint Kind;
		public TMethodAttribute(uint AKind) { Kind = AKind; }
		public TMethodAttribute(Elrevia.Vcl.TMethodKind AKind) { Kind = (uint)AKind; }
	}
	/// <summary>
	/// Marks an object parameter or result as a Variant.
	/// </summary>
	public sealed class VariantAttribute : Attribute { }
	/// <summary>
	/// Marks an IntPtr as a Win32 handle.
	/// </summary>
	public sealed class THandleAttribute : Attribute { }
	/// <summary>
	/// Marks a double that stands for a Pascal extended float.
	/// </summary>
	public sealed class ExtendedAttribute : Attribute { }
	/// <summary>
	/// Marks a string that holds a component name.
	/// </summary>
	public sealed class TComponentNameAttribute : Attribute { }
	/// <summary>
	/// Marks an enum as a Pascal subrange.
	/// </summary>
	public sealed class TSubrangeAttribute : Attribute { }
	/// <summary>
	/// Names the Pascal type that a parameter or result stands for.
	/// </summary>
	public sealed class TAliasTypeAttribute : Attribute
	{
		public readonly Type AliasType;
		public TAliasTypeAttribute(Type AAliasType) { AliasType = AAliasType; }
	}
	/// <summary>
	/// Names the element enum of a flags set.
	/// </summary>
	public sealed class TSetElementTypeAttribute : Attribute
	{
		public readonly Type ElementType;
		public TSetElementTypeAttribute(Type AElementType) { ElementType = AElementType; }
	}
	/// <summary>
	/// Names the type a class helper extends.
	/// </summary>
	public sealed class TClassHelperAttribute : Attribute
	{
		public readonly Type HelpedType;
		public TClassHelperAttribute(Type AHelpedType) { HelpedType = AHelpedType; }
	}
	/// <summary>
	/// Names the Pascal unit a class belongs to.
	/// </summary>
	public sealed class TUnitNameAttribute : Attribute
	{
		public readonly string UnitName;
		public TUnitNameAttribute(string AUnitName) { UnitName = AUnitName; }
	}
	/// <summary>
	/// Bounds of a subrange whose ordinals fit in Int32.
	/// </summary>
	public sealed class TInt32SubrangeAttribute : Attribute
	{
		public readonly int MinValue, MaxValue;
		public readonly Type BaseType;
		public TInt32SubrangeAttribute(int AMinValue, int AMaxValue, Type ABaseType) { MinValue = AMinValue; MaxValue = AMaxValue; BaseType = ABaseType; }
	}
	/// <summary>
	/// Bounds of a subrange whose ordinals fit in UInt32.
	/// </summary>
	public sealed class TUInt32SubrangeAttribute : Attribute
	{
		public readonly uint MinValue, MaxValue;
		public readonly Type BaseType;
		public TUInt32SubrangeAttribute(uint AMinValue, uint AMaxValue, Type ABaseType) { MinValue = AMinValue; MaxValue = AMaxValue; BaseType = ABaseType; }
	}
}
