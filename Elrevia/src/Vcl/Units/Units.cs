namespace Elrevia.Vcl.Units
{
	/// <summary>
	/// Resource unit of the runtime's messages; its strings are loaded through System.LoadResString.
	/// </summary>
	public sealed class SysConst { }
	/// <summary>
	/// Resource unit of the class library's messages; its strings are loaded through System.LoadResString.
	/// </summary>
	public sealed class RTLConsts { }
	/// <summary>
	/// Unit holder for Classes.
	/// </summary>
	public sealed class Classes { }
	public sealed class StrUtils
	{
		/// <summary>
		/// The characters of S as an array; null gives an empty array.
		/// </summary>
		public static char[] CharArrayOf(string S)
		{
			return (S != null) ? S.ToCharArray() : new char[0];
		}
	}
}
