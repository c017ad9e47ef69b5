/*
 * Declares the overridable component lifecycle as an interface. It covers naming and rename
 * validation, parent and child-order management, and updating and executing actions. It also
 * covers reading and writing state through TReader and TWriter, insert and container validation,
 * update and load notifications, and child enumeration through a TGetChildProc callback. The
 * interface is hidden from COM and excluded from CLS compliance checks.
 */
using System;
using Sys = System;
using Elrevia.Delphi.Units;
using Elrevia.Vcl.Units;
using Elrevia.Delphi;
using Elrevia.Vcl;
using System.Runtime.InteropServices;
namespace Elrevia.Vcl
{
	[ComVisible(false), CLSCompliant(false)]
	public interface IComponentBehavior
	{
		void set_Name([In()][TComponentName()]string NewName);
		bool UpdateAction(TBasicAction Action);
		void SetParentComponent(Sys.ComponentModel.Component Value);
		bool HasParent();
		Sys.ComponentModel.Component GetParentComponent();
		bool ExecuteAction(TBasicAction Action);
		void WriteState(TWriter Writer);
		void ValidateInsert(Sys.ComponentModel.Component AComponent);
		void ValidateContainer(Sys.ComponentModel.Component AComponent);
		void ValidateRename(Sys.ComponentModel.Component AComponent, [In()]string CurName, [In()]string NewName);
		void Updated();
		void Updating();
		void SetChildOrder(Sys.ComponentModel.Component Child, int Order);
		void SetName([In()][TComponentName()]string NewName);
		void ReadState(TReader Reader);
		void PaletteCreated();
		void Notification(Sys.ComponentModel.Component AComponent, TOperation Operation);
		void Loaded();
		Sys.ComponentModel.Component GetChildParent();
		Sys.ComponentModel.Component GetChildOwner();
		void GetChildren(TGetChildProc Proc, Sys.ComponentModel.Component Root);
	}
}
