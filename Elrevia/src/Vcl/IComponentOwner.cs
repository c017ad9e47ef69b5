/*
 * Declares persistent-object operations: assigning from or to another object, finding its owner
 * and name path, defining filer properties and reaching the root designer.
 */
using System;
using Elrevia.Vcl.Units;
using Elrevia.Delphi;
using System.Runtime.InteropServices;
namespace Elrevia.Vcl
{
	[ComVisible(false), CLSCompliant(false)]
	public interface IComponentOwner
	{
		IDesignerNotify GetRootDesigner();
		string GetNamePath();
		void Assign(MarshalByRefObject Source);
		MarshalByRefObject GetOwner();
		void DefineProperties(TFiler Filer);
		void AssignTo(MarshalByRefObject Dest);
	}
}
