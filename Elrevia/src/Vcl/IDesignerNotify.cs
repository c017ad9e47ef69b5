/*
 * Declares designer callbacks for modification and for insert or remove notification. Because it
 * extends IServiceProvider, every implementer must also supply GetService.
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
	[Guid("B971E807-E3A6-11D1-AAB1-00C04FB16FBC")]
	public interface IDesignerNotify : Sys.IServiceProvider
	{
		void Modified();
		void Notification(Sys.MarshalByRefObject AnObject, TOperation Operation);
	}
}
