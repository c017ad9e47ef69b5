namespace Elrevia.Vcl
{
	/// <summary>
	/// Enumeration defining registry data types.
	/// </summary>
	public enum TRegDataType : byte { rdUnknown, rdString, rdExpandString, rdInteger, rdBinary }
}
