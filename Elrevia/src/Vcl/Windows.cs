using System;
using Sys = System;
using Elrevia.Delphi.Units;
using Elrevia.Vcl.Units;
using Elrevia.Delphi;
using Elrevia.Vcl;
namespace Elrevia.Vcl
{
	/// <summary>
	/// Windows procedure prototype
	/// </summary>
	[return: THandle()]
	public delegate IntPtr TFNWndProc([THandle()]IntPtr hWnd, uint Msg, [THandle()]IntPtr wParam, [THandle()]IntPtr lParam);
}
