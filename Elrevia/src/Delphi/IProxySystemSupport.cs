/*
 * Declares a method-lookup hook that returns a bool and passes back, through ACode, the member
 * found for AName in AClass.
 */
using Sys = System;
using Elrevia.Delphi.Units;
using Elrevia.Delphi;
using Elrevia.Vcl.Units;
using Elrevia.Vcl;
namespace Elrevia.Delphi
{
	public interface IProxySystemSupport
	{
		bool GetMethodAddress([TAliasType(typeof(TClass))]TClass AClass, [Sys.Runtime.InteropServices.In()]string AName, out Sys.Reflection.MemberInfo ACode);
	}
}
