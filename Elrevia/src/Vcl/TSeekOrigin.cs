using Sys = System;
using Elrevia.Delphi.Units;
using Elrevia.Vcl.Units;
using Elrevia.Delphi;
using Elrevia.Vcl;
namespace Elrevia.Vcl
{
	/// <summary>
	/// Stream seek origins.
	/// </summary>
	public enum TSeekOrigin : byte
	{
		/// <summary>
		/// Seek from the beginning of the stream.
		/// </summary>
		soBeginning,
		/// <summary>
		/// Seek from the current position.
		/// </summary>
		soCurrent,
		/// <summary>
		/// Seek from the end of the stream.
		/// </summary>
		soEnd,
	}
}
