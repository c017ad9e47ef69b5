namespace Elrevia.Vcl
{
	/// <summary>
	/// System locale record.
	/// </summary>
	public struct TSysLocale
	{
		public int DefaultLCID;
		public int PriLangID;
		public int SubLangID;
		public bool FarEast;
		public bool MiddleEast;
	}
	/// <summary>
	/// Lock for the custom variant type table.
	/// </summary>
	public class TMultiReadExclusiveWriteSynchronizer { }
	public class TFiler { }
	public class TReader : TFiler { }
	public class TWriter : TFiler { }
	public class TList { }
	public class TStream { }
	public class TBasicAction { }
}
