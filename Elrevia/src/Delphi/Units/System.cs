using Elrevia.Delphi;
using Elrevia.Vcl;
using Elrevia.Vcl.Units;

namespace Elrevia.Delphi.Units
{
	/// <summary>
	/// The System unit: runtime globals and the compiler's helper routines.
	/// </summary>
	public sealed class System
	{
		/// <summary>
		/// The exception being handled, set in a catch block and cleared after it.
		/// </summary>
		public static object ExceptObject;

		public static bool IsConsole;
		public static bool TraditionalClassNames;
		/// <summary>
		/// Called once, before the first resource string is loaded, to set the UI culture.
		/// </summary>
		public static TVCLInitLocaleOverride VCLInitLocaleOverride;

		private static global::System.Resources.ResourceManager FResources;

		/// <summary>
		/// Loads the resource string AId ("Unit:Name") of the unit AUnit in the current UI culture.
		/// </summary>
		public static string LoadResString(global::System.Type AUnit, string AId)
		{
			if (FResources == null)
			{
				if (VCLInitLocaleOverride != null)
					VCLInitLocaleOverride();
				FResources = new global::System.Resources.ResourceManager("Elrevia.Resources", AUnit.Assembly);
			}
			return FResources.GetString(AId, global::System.Threading.Thread.CurrentThread.CurrentUICulture);
		}

		/// <summary>
		/// Creates the range check error, for the caller to throw.
		/// </summary>
		public static object CreateRangeError()
		{
			return new ERangeError(LoadResString(typeof(SysConst), "Elrevia.Vcl.SysConst:SRangeError"));
		}

		public static long Trunc(double X) { return checked((long)global::System.Math.Truncate(X)); }

		/// <summary>
		/// Val for Integer, LongWord, Int64 and UInt64: Code is 0 on success, else the one-based
		/// position of the first character that could not be read.
		/// </summary>
		public static int ValLong(string S, ref int Code)
		{
			bool LNegative;
			ulong LValue = ValDigits(S, ref Code, out LNegative, int.MaxValue, 1UL + int.MaxValue);
			return unchecked((int)(LNegative ? 0 - LValue : LValue));
		}

		public static uint ValLongWord(string S, ref int Code)
		{
			bool LNegative;
			return (uint)ValDigits(S, ref Code, out LNegative, uint.MaxValue, 0);
		}

		public static long ValInt64(string S, ref int Code)
		{
			bool LNegative;
			ulong LValue = ValDigits(S, ref Code, out LNegative, long.MaxValue, 1UL + long.MaxValue);
			return unchecked((long)(LNegative ? 0 - LValue : LValue));
		}

		public static ulong ValUInt64(string S, ref int Code)
		{
			bool LNegative;
			return ValDigits(S, ref Code, out LNegative, ulong.MaxValue, 0);
		}

		/// <summary>
		/// Reads leading blanks, a sign, a '$' or "0x" hex prefix and the digits; a value past the
		/// limit of its sign stops the scan like a bad character.
		/// </summary>
		private static ulong ValDigits(string S, ref int Code, out bool ANegative, ulong APositiveMax, ulong ANegativeMax)
		{
			int LLength = (S != null) ? S.Length : 0;
			int LIndex = 0;
			uint LBase = 10;
			ulong LValue = 0;
			ANegative = false;
			while (LIndex < LLength && S[LIndex] == ' ') LIndex++;
			if (LIndex < LLength && (S[LIndex] == '-' || S[LIndex] == '+'))
			{
				ANegative = S[LIndex] == '-';
				LIndex++;
			}
			if (LIndex < LLength && S[LIndex] == '$')
			{
				LBase = 16;
				LIndex++;
			}
			else if (LIndex + 1 < LLength && S[LIndex] == '0' && (S[LIndex + 1] == 'x' || S[LIndex + 1] == 'X'))
			{
				LBase = 16;
				LIndex += 2;
			}
			int LStart = LIndex;
			ulong LMax = ANegative ? ANegativeMax : APositiveMax;
			for (; LIndex < LLength; LIndex++)
			{
				int LDigit = global::System.Uri.IsHexDigit(S[LIndex]) ? global::System.Uri.FromHex(S[LIndex]) : 99;
				if (LDigit >= LBase || (ulong)LDigit > LMax || LValue > (LMax - (ulong)LDigit) / LBase)
					break;
				LValue = LValue * LBase + (ulong)LDigit;
			}
			Code = (LIndex < LLength || LIndex == LStart) ? LIndex + 1 : 0;
			return (Code == 0) ? LValue : 0;
		}

		/// <summary>
		/// Compares two strings ordinally; null equals "".
		/// </summary>
		public static int CompareStrings(string S1, string S2)
		{
			return string.CompareOrdinal(S1 ?? "", S2 ?? "");
		}

		/// <summary>
		/// Copy: Count characters from the one-based Index, clamped to the string.
		/// </summary>
		public static string Copy(string S, int Index, int Count)
		{
			int LLength = (S != null) ? S.Length : 0;
			if (Index < 1) Index = 1;
			if (Index > LLength || Count <= 0) return "";
			if (Count > LLength - Index + 1) Count = LLength - Index + 1;
			return S.Substring(Index - 1, Count);
		}

		/// <summary>
		/// Delete: removes Count characters from the one-based Index, clamped to the string.
		/// </summary>
		public static void Delete(ref string S, int Index, int Count)
		{
			int LLength = (S != null) ? S.Length : 0;
			if (Index < 1 || Index > LLength || Count <= 0) return;
			if (Count > LLength - Index + 1) Count = LLength - Index + 1;
			S = S.Remove(Index - 1, Count);
		}

		public static string CharToString(char Ch) { return new string(Ch, 1); }

		public static byte[] BytesOf(string S) { return global::System.Text.Encoding.Default.GetBytes(S ?? ""); }

		public static string StringOf(byte[] Bytes) { return (Bytes != null) ? global::System.Text.Encoding.Default.GetString(Bytes) : ""; }

		/// <summary>
		/// 0 is the program's path and n the n-th argument; "" past the last.
		/// </summary>
		public static string ParamStr(int Index)
		{
			string[] LArgs = global::System.Environment.GetCommandLineArgs();
			return (Index >= 0 && Index < LArgs.Length) ? LArgs[Index] : "";
		}

		/// <summary>
		/// One-based position of Substr in S, 0 when it does not occur.
		/// </summary>
		public static int Pos(string Substr, string S)
		{
			if (string.IsNullOrEmpty(Substr) || string.IsNullOrEmpty(S)) return 0;
			return S.IndexOf(Substr, global::System.StringComparison.Ordinal) + 1;
		}

		public static string StringOfChar(char Ch, int Count) { return (Count > 0) ? new string(Ch, Count) : ""; }

		public static char UpCase(char Ch) { return (Ch >= 'a' && Ch <= 'z') ? (char)(Ch - 32) : Ch; }

		public static int GetLastError() { return global::System.Runtime.InteropServices.Marshal.GetLastWin32Error(); }

		/// <summary>
		/// Registry text in the platform's character size: UTF-16 when it is 2 bytes, else ANSI.
		/// </summary>
		public static string PlatformStringOf(byte[] Value)
		{
			if (Value == null) return "";
			return PlatformEncoding.GetString(Value);
		}

		public static byte[] PlatformBytesOf(string Value)
		{
			if (Value == null) return null;
			return PlatformEncoding.GetBytes(Value);
		}

		private static global::System.Text.Encoding PlatformEncoding
		{
			get { return global::System.Runtime.InteropServices.Marshal.SystemDefaultCharSize == 2 ? global::System.Text.Encoding.Unicode : global::System.Text.Encoding.Default; }
		}
	}
}
