/*
 * Declares indexed attribute access for design collections and an owner lookup for collection
 * items. It also declares method-property and unit-name access that returns a bool with out
 * parameters, and Begin/End pairs for read and write locking.
 */
using System;
using Sys = System;
using Elrevia.Delphi.Units;
using Elrevia.Vcl.Units;
using System.Runtime.InteropServices;
namespace Elrevia.Vcl
{
	public interface IDesignCollection
	{
		int GetAttrCount();
		string GetAttr(int Index);
		string GetItemAttr(int Index, int ItemIndex);
	}
	public interface IDesignCollectionItem
	{
		Sys.MarshalByRefObject GetOwner();
	}
	public interface IProxyTypInfoSupport
	{
		bool GetMethodProp(object AInstance, Sys.Reflection.MemberInfo APropInfo, out Elrevia.Delphi.TMethod AMethod);
		bool SetMethodProp(object AInstance, Sys.Reflection.MemberInfo APropInfo, [In()]Elrevia.Delphi.TMethod AMethod);
		bool GetUnitName(Sys.Type ATypeInfo, out string AUnitName);
	}
	[Guid("7B108C52-1D8F-4CDB-9CDF-57E071193D3F")]
	public interface IReadWriteSync
	{
		void BeginRead();
		void EndRead();
		bool BeginWrite();
		void EndWrite();
	}
}
