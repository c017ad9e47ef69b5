/*
 * Supplies Delphi-style runtime helpers on top of .NET: process-wide locale and format fields,
 * case-insensitive comparison, quoting, number and Boolean parsing, a translator from Delphi "%"
 * format strings to .NET composite formatting, float and currency formatting, two-way conversion
 * between Delphi and CLR date-time patterns, OS error messages, path helpers and startup. The
 * static constructor fills fixed tables, forces dependent units' static constructors to run, then
 * calls InitializeRuntime. That call reads platform data, path characters and the current thread
 * culture into the public fields. Most formatting and parsing entry points clone the current
 * culture's NumberFormatInfo and overwrite it from those fields through AdjustFormatProvider. Date
 * formatting likewise builds a DateTimeFormatInfo from the Delphi-style date fields, so assigning
 * those fields changes later output.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Text;
using System.Threading;
using Elrevia.Delphi;
using Elrevia.Delphi.Units;
using Microsoft.Win32;
using DelphiSystem = Elrevia.Delphi.Units.System;

namespace Elrevia.Vcl.Units
{
	public sealed class SysUtils
	{
		/// <summary>
		/// Passed to Windows.GetSystemMetrics by InitSysLocale to fill SysLocale.FarEast when the
		/// platform check does not force it.
		/// </summary>
		private const int SM_DBCSENABLED = 42;

		/// <summary>
		/// Passed to Windows.GetSystemMetrics by InitSysLocale to fill SysLocale.MiddleEast when
		/// the platform check does not force it.
		/// </summary>
		private const int SM_MIDEASTENABLED = 74;

		/// <summary>
		/// Set by GetFormatSettings from the culture's CurrencySymbol; AdjustFormatProvider copies
		/// it into a provider only when asked to adjust currency fields.
		/// </summary>
		public static string CurrencyString;

		/// <summary>
		/// Narrowed to a byte from CurrencyPositivePattern; AddCurrencySymbol handles only the
		/// values 0 to 3.
		/// </summary>
		public static byte CurrencyFormat;

		/// <summary>
		/// Narrowed to a byte from CurrencyNegativePattern; AddNegCurrencySymbol handles only the
		/// values 0 to 15.
		/// </summary>
		public static byte NegCurrFormat;

		/// <summary>
		/// Group separator that AdjustFormatProvider writes into both the currency and number
		/// settings of a cloned provider.
		/// </summary>
		public static string ThousandSeparator;

		/// <summary>
		/// Decimal separator applied to cloned providers, and appended directly by FloatToStrF when
		/// it pads a result that has no decimal places.
		/// </summary>
		public static string DecimalSeparator;

		/// <summary>
		/// Set by GetFormatSettings from CurrencyDecimalDigits, narrowed to a byte.
		/// </summary>
		public static byte CurrencyDecimals;

		public static string DateSeparator;

		/// <summary>
		/// Holds a Delphi-style pattern produced by ConvertClrDateTimeFormat; DateTimeToString
		/// converts it back with ConvertDelphiDateTimeFormat before .NET uses it.
		/// </summary>
		public static string ShortDateFormat;

		public static string LongDateFormat;

		public static string TimeSeparator;

		public static string TimeAMString;

		public static string TimePMString;

		public static string ShortTimeFormat;

		public static string LongTimeFormat;

		/// <summary>
		/// Zero-based, twelve entries; DateTimeToString copies them into a 13-entry array because
		/// .NET month-name arrays require thirteen elements.
		/// </summary>
		public static string[] ShortMonthNames = new string[12];

		public static string[] LongMonthNames = new string[12];

		/// <summary>
		/// Zero-based, seven entries, in the order of the culture's AbbreviatedDayNames.
		/// </summary>
		public static string[] ShortDayNames = new string[7];

		public static string[] LongDayNames = new string[7];

		/// <summary>
		/// Filled by InitSysLocale from the current culture's LCID and from the platform version
		/// fields.
		/// </summary>
		public static TSysLocale SysLocale;

		public static ushort TwoDigitYearCenturyWindow;

		public static string ListSeparator;

		/// <summary>
		/// Stays null until a caller assigns it or VerifyBoolStrArray fills defaults; BoolToStr
		/// returns its first entry.
		/// </summary>
		public static string[] TrueBoolStrs;

		public static string[] FalseBoolStrs;

		/// <summary>
		/// Index 0 holds the month lengths of a common year and index 1 those of a leap year;
		/// months are zero-based, so MonthDays[1][1] is 29.
		/// </summary>
		public static readonly ushort[][] MonthDays;

		public static string HexDisplayPrefix;

		public static char PathDelim;

		public static char DriveDelim;

		public static char PathSep;

		public static string EmptyStr;

		public static string EmptyWideStr;

		public static int Win32Platform;

		public static int Win32MajorVersion;

		public static int Win32MinorVersion;

		public static int Win32BuildNumber;

		public static string Win32CSDVersion;

		/// <summary>
		/// Index 0 is the text for false ("0") and index 1 for true ("-1"); BoolToStr picks the
		/// entry with B ? 1 : 0.
		/// </summary>
		internal static readonly string[] BoolNumericStrs;

		/// <summary>
		/// Both fields hold the number of milliseconds in a day: 24 * 60 * 60 * 1000 = 86,400,000.
		/// </summary>
		internal static readonly float FMSecsPerDay;

		internal static readonly int IMSecsPerDay;

		internal static readonly FileAccess[] FileAccessModes;

		/// <summary>
		/// Indexes 0 and 1 both map to FileShare.None; indexes 2 to 4 map to Read, Write and
		/// ReadWrite.
		/// </summary>
		internal static readonly FileShare[] FileShareModes;

		/// <summary>
		/// Indexed 0, 1, 2 for Begin, Current and End, matching the order of the SeekOrigin values.
		/// </summary>
		internal static readonly SeekOrigin[] SeekOriginModes;

		/// <summary>
		/// Null until InitLocaleOverride runs; once it is non-null, later calls to
		/// InitLocaleOverride do nothing.
		/// </summary>
		internal static CultureInfo OverrideUICulture;

		static SysUtils()
		{
			// All tables are filled before the dependent units are initialised and before
			// InitializeRuntime runs, so code reached from that call already sees them.
			SysUtils.TwoDigitYearCenturyWindow = 50;
			ushort[][] monthDays = new ushort[2][];
			ushort[] normalYear = new ushort[12];
			normalYear[0]  = 31;
			normalYear[1]  = 28;
			normalYear[2]  = 31;
			normalYear[3]  = 30;
			normalYear[4]  = 31;
			normalYear[5]  = 30;
			normalYear[6]  = 31;
			normalYear[7]  = 31;
			normalYear[8]  = 30;
			normalYear[9]  = 31;
			normalYear[10] = 30;
			normalYear[11] = 31;
			monthDays[0] = normalYear;
			ushort[] leapYear = new ushort[12];
			leapYear[0]  = 31;
			leapYear[1]  = 29;
			leapYear[2]  = 31;
			leapYear[3]  = 30;
			leapYear[4]  = 31;
			leapYear[5]  = 30;
			leapYear[6]  = 31;
			leapYear[7]  = 31;
			leapYear[8]  = 30;
			leapYear[9]  = 31;
			leapYear[10] = 30;
			leapYear[11] = 31;
			monthDays[1] = leapYear;
			SysUtils.MonthDays   = monthDays;
			SysUtils.HexDisplayPrefix = "$";
			SysUtils.EmptyStr     = "";
			SysUtils.EmptyWideStr = "";
			SysUtils.Win32Platform  = 0;
			SysUtils.Win32MajorVersion = 0;
			SysUtils.Win32MinorVersion = 0;
			SysUtils.Win32BuildNumber   = 0;
			SysUtils.Win32CSDVersion    = "";
			SysUtils.BoolNumericStrs            = new string[2];
			SysUtils.BoolNumericStrs[0]         = "0";
			SysUtils.BoolNumericStrs[1]         = "-1";
			SysUtils.FMSecsPerDay = 86400000f;
			SysUtils.IMSecsPerDay = 86400000;
			SysUtils.FileAccessModes = new FileAccess[3];
			FileAccess[] accessModes = SysUtils.FileAccessModes;
			accessModes[0] = FileAccess.Read;
			accessModes[1] = FileAccess.Write;
			accessModes[2] = FileAccess.ReadWrite;
			SysUtils.FileShareModes = new FileShare[5];
			FileShare[] shareModes = SysUtils.FileShareModes;
			shareModes[0] = FileShare.None;
			shareModes[1] = FileShare.None;
			shareModes[2] = FileShare.Read;
			shareModes[3] = FileShare.Write;
			shareModes[4] = FileShare.ReadWrite;
			SysUtils.SeekOriginModes = new SeekOrigin[3];
			SeekOrigin[] seekOrigins = SysUtils.SeekOriginModes;
			seekOrigins[0] = SeekOrigin.Begin;
			seekOrigins[1] = SeekOrigin.Current;
			seekOrigins[2] = SeekOrigin.End;
			SysUtils.OverrideUICulture = null;
			// RunClassConstructor runs each type's static constructor if it has not run yet, so
			// DelphiSystem, Windows, Math, StrUtils and SysConst are ready before
			// InitializeRuntime assigns DelphiSystem fields, calls Windows functions and loads
			// SysConst resources.
			RuntimeHelpers.RunClassConstructor(typeof(DelphiSystem).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Windows).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Math).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(StrUtils).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(SysConst).TypeHandle);
			SysUtils.InitializeRuntime();
		}

		internal static void ConvertErrorFmt([In] string ResString, [In] params object[] Args)
		{
			// Never returns normally; the message is built with this unit's Delphi-style Format,
			// so ResString uses "%s" placeholders rather than "{0}".
			throw new EConvertError(SysUtils.Format(ResString, Args));
		}

		public static string UpperCase([In] string S, TLocaleOptions LocaleOptions)
		{
			string result;
			// When CompareStrings reports S equal to null, the result is an empty string and
			// ToUpper is never called on it.
			if(DelphiSystem.CompareStrings(S, null) != 0)
			{
				if(LocaleOptions == TLocaleOptions.loUserLocale)
				{
					// loUserLocale upper-cases with the current culture; any other option
					// upper-cases with the invariant culture.
					result = S.ToUpper();
				}
				else
				{
					result = S.ToUpper(CultureInfo.InvariantCulture);
				}
			}
			else
			{
				result = "";
			}
			return result;
		}

		internal static int InternalCompareText([In] string S1, [In] string S2, CultureInfo ACultureInfo)
		{
			int index;
			int result;
			// A null string counts as length 0, so null compares equal to an empty string.
			int S1Length = (S1 != null) ? S1.Length : 0;
			int S2Length = (S2 != null) ? S2.Length : 0;
			// Walks S1 with a 1-based index; the first pair of characters that still differ after
			// upper-casing decides the result.
			for(index = 1; index <= S1Length; index++)
			{
				if(index > S2Length)
				{
					// S2 ran out first, so S1 is longer with an equal prefix; for "ab" against "a"
					// the result is 1.
					return 1;
				}
				// The result is the difference of the upper-cased character codes, not just its
				// sign; "abc" against "ABD" yields 'C' - 'D' = -1.
				result = char.ToUpper(S1[index - 1], ACultureInfo) - char.ToUpper(S2[index - 1], ACultureInfo);

				if(result != 0)
				{
					return result;
				}
			}
			// Reached only when S1 is a prefix of S2 (or equal to it); "a" against "ab" gives 1 -
			// 2 = -1, and equal strings give 0.
			return S1Length - S2Length;
		}

		public static int CompareText([In] string S1, [In] string S2)
		{
			return SysUtils.InternalCompareText(S1, S2, CultureInfo.CurrentCulture);
		}

		public static int CompareText(
			[In] string S1, [In] string S2, TLocaleOptions LocaleOptions)
		{
			int result;
			if(LocaleOptions == TLocaleOptions.loUserLocale)
			{
				result = SysUtils.InternalCompareText(S1, S2, CultureInfo.CurrentCulture);
			}
			else
			{
				result = SysUtils.InternalCompareText(S1, S2, CultureInfo.InvariantCulture);
			}
			return result;
		}

		public static bool SameText([In] string S1, [In] string S2,
			TLocaleOptions LocaleOptions)
		{
			return SysUtils.CompareText(S1, S2, LocaleOptions) == 0;
		}

		public static int WideCompareText([In] string S1, [In] string S2)
		{
			// Uses string.Compare with ignoreCase, which compares with the current culture;
			// MatchesAnyWideText relies on a result of 0 meaning a match.
			return string.Compare(S1, S2, true);
		}

		public static string QuotedStr([In] string S, char QuoteChar)
		{
			int index;
			// A null S yields an empty builder, so the result is just two quote characters.
			StringBuilder builder = new StringBuilder(S);
			// Scans from the end so that inserting a quote shifts only characters already visited;
			// the index of the next character to check stays valid.
			index = builder.Length - 1;
			if(index >= 0)
			{
				do
				{
					if(builder[index] == QuoteChar)
					{
						// Inserting at index doubles the quote in place; for it's with QuoteChar '
						// the loop produces it''s and the final result is 'it''s'.
						builder.Insert(index, QuoteChar);
					}
					--index;
				}
				while(index != -1);
			}
			builder.Insert(0, QuoteChar);
			builder.Append(QuoteChar);
			return builder.ToString();
		}

		public static string DequotedStr([In] string S, char QuoteChar, ref int p)
		{
			int length;
			int start;
			bool done;
			StringBuilder builder;
			string result;
			// p is a 1-based position that must point at the opening quote; an empty S or any
			// other character there returns "" and leaves p unchanged.
			if(DelphiSystem.CompareStrings(S, "") == 0 || S[p - 1] != QuoteChar)
			{
				result = "";
			}
			else
			{
				builder = new StringBuilder();
				length = (S != null) ? S.Length : 0;
				done = false;
				// Steps past the opening quote; start marks the first character of the run not yet
				// copied.
				p = p + 1;
				start = p;
				while(p <= length && !done)
				{
					if(S[p - 1] == QuoteChar)
					{
						// A quote that is last or not followed by another quote closes the string;
						// the run before it is copied and the loop stops.
						if(p == length || S[p + 1 - 1] != QuoteChar)
						{
							builder.Append(DelphiSystem.Copy(S, start, p - start));
							done = true;
						}
						else
						{
							// A doubled quote: p moves onto the second quote, so the copied run
							// ends with a single quote, and the next run starts after the pair.
							p = p + 1;
							builder.Append(DelphiSystem.Copy(S, start, p - start));
							start = p + 1;
						}
					}
					// After the closing quote this leaves p one past it. Example: S = 'a''b' with
					// p = 1 returns a'b and p = 7.
					p = p + 1;
				}
				result = builder.ToString();
			}
			return result;
		}

		public static void FreeAndNil(ref object Obj)
		{
			// Frees first, then clears the caller's reference.
			TObjectHelper.Free(Obj);
			Obj = null;
		}

		public static bool IsValidIdent(
			[In]         string  Ident,
			[DefaultParameterValue(false)] bool    AllowDots)
		{
			bool result = false;
			int length = (Ident != null) ? Ident.Length : 0;
			if(length != 0)
			{
				char first = Ident[0];
				// The first character must be an ASCII letter ('A' is 65, 'Z' 90, 'a' 97, 'z' 122)
				// or underscore (95); empty or null identifiers stay false.
				if(first >= 65 && (first < 91 || first == 95 || first >= 97 && first < 123))
				{
					result = true;
					// Index runs 1-based from the second character and stops at the first
					// character that fails.
					for(int index = 2; index <= length && result; index++)
					{
						char ch = Ident[index - 1];
						if(AllowDots)
						{
							// With AllowDots, '.' (46) is also accepted, so "a.b" passes here but
							// fails in the other branch; digits ('0' is 48 to '9' at 57) are
							// allowed after the first character.
							if(ch != 46 && (ch < 48
							|| ch >= 58 && (ch < 65 || ch >= 91 && ch != 95 && (ch < 97 || ch >= 123))))
							{
								result = false;
							}
						}
						else
						{
							if(ch < 48 || ch >= 58 && (ch < 65 ||  ch >= 91 && ch != 95 && (ch < 97 || ch >= 123)))
							{
								result = false;
							}
						}
					}
				}
			}
		    return result;
		}

		public static string IntToStr(int Value)
		{
			// Convert.ToString formats with the current culture.
			return Convert.ToString(Value);
		}

		public static int StrToIntDef([In] string S, int Default)
		{
			int result;
			// Any failure reported by TryStrToInt, including null or empty input as judged by
			// ValLong, yields Default.
			if(!SysUtils.TryStrToInt(S, out result))
			{
				result = Default;
			}
			return result;
		}

		public static bool TryStrToInt([In] string S, out int Value)
		{
			int errorCode = 0;
			// ValLong reports failure through errorCode; a nonzero code means the text was not a
			// valid integer, and Value keeps whatever ValLong returned.
			Value = DelphiSystem.ValLong(S, ref errorCode);
			return errorCode == 0;
		}

		public static bool TryStrToLongWord([In] string S, out uint Value)
		{
			int errorCode = 0;
			Value = DelphiSystem.ValLongWord(S, ref errorCode);
			return errorCode == 0;
		}

		public static bool TryStrToInt64([In] string S, out long Value)
		{
			int errorCode = 0;
			Value = DelphiSystem.ValInt64(S, ref errorCode);
			return errorCode == 0;
		}

		public static bool TryStrToUInt64([In] string S, out ulong Value)
		{
			int errorCode = 0;
			Value = DelphiSystem.ValUInt64(S, ref errorCode);
			return errorCode == 0;
		}

		public static string StringReplace(
			[In]         string  S,
			[In]         string  OldPattern,
			[In]         string  NewPattern,
			TReplaceFlags Flags       )
		{
			int position;
			StringBuilder builder;
			string searchStr;
			string remaining;
			string result;
			string pattern;
			// With rfIgnoreCase the search runs on upper-cased copies, while text is still copied
			// from the original S, so unmatched text keeps its casing.
			if((Flags & TReplaceFlags.rfIgnoreCase) != 0)
			{
				string upperStr;
				if(DelphiSystem.CompareStrings(S, null) != 0)
				{
					upperStr = S.ToUpper();
				}
				else
				{
					upperStr = "";
				}
				searchStr = upperStr;
				string upperPattern;
				if(DelphiSystem.CompareStrings(OldPattern, null) != 0)
				{
					upperPattern = OldPattern.ToUpper();
				}
				else
				{
					upperPattern = "";
				}
				pattern = upperPattern;
			}
			else
			{
				searchStr = S;
				pattern = OldPattern;
			}
			// remaining tracks the unprocessed part of the original S and searchStr the matching
			// part of the text being searched; both advance by the pattern length after each
			// match.
			remaining = S;
			builder = new StringBuilder();
			// An empty or exhausted search string ends the loop; an empty S therefore yields "".
			while(DelphiSystem.CompareStrings(searchStr, "") != 0)
			{
				// Pos is 1-based and returns 0 when the pattern does not occur, in which case the
				// rest of the input is copied unchanged.
				position = DelphiSystem.Pos(pattern, searchStr);
				if(position == 0)
				{
					builder.Append(remaining);
					break;
				}
				// Copies position - 1 characters, the text before the match. Example: "aXbX", "x"
				// to "-", ignoring case and replacing all, gives "a-b-".
				builder.Append(remaining, 0, position - 1);
				builder.Append(NewPattern);
				remaining = DelphiSystem.Copy(remaining, position + ((OldPattern != null) ? OldPattern.Length : 0), int.MaxValue);
				// Without rfReplaceAll, only the first match is replaced and the tail is appended
				// as is.
				if((Flags & TReplaceFlags.rfReplaceAll) == 0)
				{
					builder.Append(remaining);
					break;
				}
				searchStr = DelphiSystem.Copy(searchStr, position + ((pattern != null) ? pattern.Length : 0), int.MaxValue);
			}
			result = builder.ToString();
			return result;
		}

		internal static void VerifyBoolStrArray()
		{
			// Only an array that is null or empty is replaced; an array the caller has already
			// filled is left untouched.
			if((((SysUtils.TrueBoolStrs != null) ? SysUtils.TrueBoolStrs.Length : 0) == 0))
			{
				string[] oldStrs = SysUtils.TrueBoolStrs;
				SysUtils.TrueBoolStrs = new string[2];
				string[] newStrs = SysUtils.TrueBoolStrs;
				if(oldStrs != null)
				{
					int count;
					if((count = oldStrs.Length) > 2) count = 2;
					if(count > 0) Array.Copy(oldStrs, newStrs, count);
				}
				// The defaults are the full word and its first letter, so "True" and "T" are
				// accepted, and "False" and "F" for the false array.
				SysUtils.TrueBoolStrs[0] = "True";
				SysUtils.TrueBoolStrs[1] = DelphiSystem.CharToString("True"[0]);
			}
			if((((SysUtils.FalseBoolStrs != null) ? SysUtils.FalseBoolStrs.Length : 0) == 0))
			{
				string[] oldStrs = SysUtils.FalseBoolStrs;
				SysUtils.FalseBoolStrs = new string[2];
				string[] newStrs = SysUtils.FalseBoolStrs;
				if(oldStrs != null)
				{
					int count;
					if((count = oldStrs.Length) > 2) count = 2;
					if(count > 0) Array.Copy(oldStrs, newStrs, count);
				}
				SysUtils.FalseBoolStrs[0] = "False";
				SysUtils.FalseBoolStrs[1] = DelphiSystem.CharToString("False"[0]);
			}
		}

		public static bool StrToBool(
			[In]         string  S,
			[DefaultParameterValue(false)] bool    StrOnlyTest)
		{
			bool result;
			if(!SysUtils.TryStrToBool(S, out result, StrOnlyTest))
			{
				// LoadResString fetches the SInvalidBoolean message, and ConvertErrorFmt throws
				// EConvertError with S inserted.
				SysUtils.ConvertErrorFmt(DelphiSystem.LoadResString(typeof(SysConst),
								"Elrevia.Vcl.SysConst:SInvalidBoolean"),
									new object[] { S });
			}
			return result;
		}

		internal static bool MatchesAnyWideText([In] ref StringHolder Holder, [In] params string[] Strs)
		{
			bool result = false;
			// A null array counts as empty, so nothing matches and the result is false.
			int count = (Strs != null) ? Strs.Length : 0;
			for(int index = 0; index < count; index++)
			{
				// The first case-insensitive match ends the search.
				if(WideCompareText(Holder.S, Strs[index]) == 0)
				{
					result = true;
					break;
				}
			}
		    return result;
		}

		public static bool TryStrToBool(
			[In]         string  S,
			out bool    Value,
			[DefaultParameterValue(false)] bool    StrOnlyTest)
		{
			StringHolder holder;
			holder.S = S;
			bool result;
			// Unless StrOnlyTest is set, numeric text is tried first: any nonzero number is true,
			// so "1.5" and "-1" give true and "0" gives false.
			if(!StrOnlyTest)
			{
				double number;
				result = SysUtils.TryStrToFloat(holder.S, out number);
				if(result)
				{
					Value = !(number == 0);
					return result;
				}
			}
			// The default word lists are installed lazily here, so callers can replace
			// TrueBoolStrs or FalseBoolStrs before the first conversion.
			SysUtils.VerifyBoolStrArray();
			// True strings are checked before false strings, so text present in both arrays
			// converts to true.
			result = SysUtils.MatchesAnyWideText(ref holder, SysUtils.TrueBoolStrs);
			if(result)
			{
				Value = true;
			}
			else
			{
				result = SysUtils.MatchesAnyWideText(ref holder, SysUtils.FalseBoolStrs);
				// When neither list matches, the method returns false and Value is false.
				Value = false;
			}
			return result;
		}

		public static string BoolToStr(
			bool    B,
			[DefaultParameterValue(false)] bool    UseBoolStrs)
		{
			string result;
			if(UseBoolStrs)
			{
				// Only the first entry of each array is used for output; later entries serve only
				// as extra accepted input for TryStrToBool.
				SysUtils.VerifyBoolStrArray();
				if(B)
				{
					result = SysUtils.TrueBoolStrs [0];
				}
				else
				{
					result = SysUtils.FalseBoolStrs[0];
				}
			}
			else
			{
				// Numeric mode gives "-1" for true and "0" for false.
				result = SysUtils.BoolNumericStrs[B ? 1 : 0];
			}
			return result;
		}

		public static string Format(
			[In] string  Format,
			[In] params object[] Args  )
		{
			string Result = default;
			SysUtils.FmtStr(ref Result, Format, Args);
			return Result;
		}

		public static void FmtStr(ref string      Result, [In] string Format,
			[In]        params object[] Args)
		{
			// The builder starts at twice the format's length as a capacity guess; null format
			// text counts as length 0.
			StringBuilder builder = new StringBuilder((((Format != null) ? Format.Length : 0) << 1));
			SysUtils.FormatBuf(ref builder, Format, (uint)((Format != null) ? Format.Length : 0), Args);
			Result = builder.ToString();
		}

		internal static void AdjustFormatProvider(NumberFormatInfo AFormat,
			bool AdjustCurrencyFormat)
		{
			// Mutates AFormat in place, so it must be writable; every caller shown passes a clone,
			// because the current culture's NumberFormat can be read-only.
			if(DelphiSystem.CompareStrings(AFormat.CurrencyDecimalSeparator, SysUtils.DecimalSeparator) != 0)
			{
				AFormat.CurrencyDecimalSeparator = SysUtils.DecimalSeparator;
			}
			if(DelphiSystem.CompareStrings(AFormat.CurrencyGroupSeparator, SysUtils.ThousandSeparator) != 0)
			{
				AFormat.CurrencyGroupSeparator = SysUtils.ThousandSeparator;
			}
			if(DelphiSystem.CompareStrings(AFormat.NumberDecimalSeparator, SysUtils.DecimalSeparator) != 0)
			{
				AFormat.NumberDecimalSeparator = SysUtils.DecimalSeparator;
			}
			if(DelphiSystem.CompareStrings(AFormat.NumberGroupSeparator, SysUtils.ThousandSeparator) != 0)
			{
				AFormat.NumberGroupSeparator = SysUtils.ThousandSeparator;
			}
			// Parsing callers pass false, so only the separators change; formatting callers pass
			// true to also apply the symbol and the positive and negative patterns.
			if(AdjustCurrencyFormat)
			{
				if(DelphiSystem.CompareStrings(AFormat.CurrencySymbol, SysUtils.CurrencyString) != 0)
				{
					AFormat.CurrencySymbol = SysUtils.CurrencyString;
				}
				if(AFormat.CurrencyPositivePattern != SysUtils.CurrencyFormat)
				{
					// .NET accepts only 0 to 3 here and 0 to 15 for the negative pattern, so the
					// global byte fields must stay within those ranges.
					AFormat.CurrencyPositivePattern = SysUtils.CurrencyFormat;
				}
				if(AFormat.CurrencyNegativePattern != SysUtils.NegCurrFormat)
				{
					AFormat.CurrencyNegativePattern = SysUtils.NegCurrFormat;
				}
			}
		}

		public static uint FormatBuf(
			ref StringBuilder Buffer,
			[In]         string         Format,
			uint FmtLen,
			[In]         params object[] Args  )
		{
			// Formats with the current culture, adjusted with the global separators and currency
			// fields.
			NumberFormatInfo format = (Thread.CurrentThread.CurrentCulture.NumberFormat.Clone() as
					NumberFormatInfo);
			SysUtils.AdjustFormatProvider(format, true);
			return SysUtils.FormatBuf(ref Buffer, Format, FmtLen, Args, format);
		}

		internal static void ThrowInvalidFormat()
		{
			// LoadResString supplies the SInvalidFormatString message text.
			throw new FormatException(DelphiSystem.LoadResString(typeof(DelphiSystem),
					"Elrevia.Delphi.System:SInvalidFormatString"));
		}

		/// <summary>
		/// Converts each Delphi specifier %[index:][-][width][.precision]type into a .NET composite
		/// item such as {0,-5:d} and formats one argument with it; other characters are copied.
		/// Returns the buffer's final length.
		/// </summary>
		public static uint FormatBuf(
			ref StringBuilder Buffer,
			[In]         string         Format,
			uint       FmtLen,
			[In]         object[]  Args,
			IFormatProvider Provider)
		{
			uint index = 1;
			StringBuilder spec;
			uint length;
			uint argIndex = 0;
			// The length comes from Format itself; index is 1-based throughout, hence the index -
			// 1 subscripts.
			length = (uint)((Format != null) ? Format.Length : 0);
			spec = new StringBuilder();
			if(index <= length)
			{
				do
				{
					if(Format[(int) (index - 1)] == '%')
					{
						++index;
						// A lone '%' at the very end stops formatting without adding anything.
						if(index > length)
						{
							break;
						}
						// "%%" produces one literal '%'.
						if(Format[(int) (index - 1)] == '%')
						{
							Buffer.Append(Format[(int) (index - 1)]);
							++index;
							continue;
						}
						spec.Length = 0;
						// spec starts as "{0," so that any digits read next become the alignment
						// (width) of the item.
						spec.Append("{0,");
						if(Format[(int) (index - 1)] == '-')
						{
							spec.Append('-');
							++index;
						}
						// '*' takes the width from the next argument and consumes it.
						if(Format[(int) (index - 1)] == '*')
						{
							spec.Append(Args[(int) argIndex]);
							++argIndex;
							++index;
						}
						else
						{
							// The digit loops stop at index < length, so the last character of the
							// format is never taken as a digit; it must be the type letter.
							for(; index < length && char.IsDigit(Format[(int) (index - 1)]);
								index++)
							{
								spec.Append(Format[(int) (index - 1)]);
							}
						}
						if(index > length)
						{
							SysUtils.ThrowInvalidFormat();
						}
						uint precisionStart;
						int precisionLength;
						string indexText;
						// A ':' means the digits just read were an argument index, not a width:
						// they are parsed into argIndex, spec is cut back to "{0," and the width
						// is read again.
						if(Format[(int) (index - 1)] == ':')
						{
							++index;
							if(spec.Length > 3)
							{
								// Example: "%2:-5d" reads "2", sets argIndex to 2, then builds
								// "{0,-5" and finally "{0,-5:d}" applied to Args[2].
								indexText = spec.ToString(3, (spec.Length - 3));
								argIndex = (uint)int.Parse(indexText);
								spec.Length = 3;
							}
							else
							{
								argIndex = 0;
							}
							if(Format[(int) (index - 1)] == '-')
							{
								spec.Append('-');
								++index;
							}
							if(Format[(int) (index - 1)] == '*')
							{
								spec.Append(Args[(int) argIndex]);
								++argIndex;
								++index;
							}
							else
							{
								for(; index < length && char.IsDigit(Format[(int) (index -
									1)]); index++)
								{
									spec.Append(Format[(int) (index - 1)]);
								}
							}
						}
						// No width was given, so the trailing comma is dropped and the item starts
						// "{0".
						if(spec.Length == 3)
						{
							spec.Length = 2;
						}
						if(index > length)
						{
							SysUtils.ThrowInvalidFormat();
						}
						if(Format[(int) (index - 1)] == '.')
						{
							++index;
							if(Format[(int) (index - 1)] == '*')
							{
								// ".*" takes the precision from the next argument; precisionLength
								// -1 marks that the number itself is appended later.
								precisionStart = Convert.ToUInt32(Args[(int) argIndex]);
								precisionLength = -1;
								++argIndex;
								++index;
							}
							else
							{
								// precisionStart becomes the 0-based position of the first
								// precision digit. For "%.3f", it points at '3' and
								// precisionLength = 1, giving "{0:f3}".
								precisionStart = index - 1;
								for(; index < length && char.IsDigit(Format[(int) (index - 1)]);
									index++)
								{
								}
								precisionLength =(int) (index - precisionStart) - 1;
							}
						}
						else
						{
							// Without '.', a precisionLength of 0 means no precision digits follow
							// the format letter.
							precisionStart = 0;
							precisionLength =
							 0;
						}
						spec.Append(':');
						switch(Format[(int) (index - 1)])
						{
						// Signed and unsigned integers both map to the .NET 'd' format.
						case 'D':
						case 'U':
						case 'd':
						case 'u':
							spec.Append('d');
							break;
						case 'E':
						case 'F':
						case 'G':
						case 'N':
						case 'e':
						case 'f':
						case 'g':
						case 'n':
							spec.Append(Format[(int) (index - 1)]);
							break;
						case 'X':
						case 'x':
							// Hexadecimal output is always upper-case, whatever the case of the
							// Delphi letter.
							spec.Append('X');
							break;
						case 'M':
						case 'm':
							// 'M' and 'm' map to the .NET currency format 'c', which uses the
							// provider's currency symbol and patterns.
							spec.Append('c');
							break;
						case 'P':
						case 'p':
							// 'P' and 'p' format the argument as upper-case hexadecimal, like 'X'.
							spec.Append('X');
							break;
						case 'S':
						case 's':
							// Strings add no format letter, leaving the item as "{0:}".
							break;
						// Any type character not handled above, including the listed letters and
						// punctuation, throws FormatException through ThrowInvalidFormat.
						default:
						case 'T':
						case 'H':
						case 'J':
						case 'K':
						case 'L':
						case 'O':
						case 'Q':
						case 'R':
						case 'V':
						case 'W':
						case 'Y':
						case '\\':
						case ']':
						case '^':
						case '_':
						case '`':
						case 'j':
						case 'k':
						case 'l':
						case 'o':
						case 'q':
						case 't':
						case 'v':
						case 'w':
						case 'a':
						case 'b':
						case 'c':
						case 'h':
						case '[':
							SysUtils.ThrowInvalidFormat();
							break;
						}
						if(precisionLength > 0)
						{
							spec.Append(Format, (int) precisionStart, precisionLength);
						}
						else if(precisionLength < 0)
						{
							spec.Append(precisionStart);
						}
						spec.Append('}');
						// IntPtr arguments are converted to an integer of the platform's pointer
						// width before formatting, so numeric formats such as X apply to them.
						if(!(Args[(int)argIndex] is IntPtr))
						{
							Buffer.AppendFormat(Provider, spec.ToString(),
								Args[(int)argIndex]);
						}
						else if(IntPtr.Size == 4)
						{
							Buffer.AppendFormat(Provider, spec.ToString(),
								((IntPtr)Args[(int)argIndex]).ToInt32());
						}
						else
						{
							Buffer.AppendFormat(Provider, spec.ToString(),
								((IntPtr)Args[(int)argIndex]).ToInt64());
						}
						// Moves to the next argument, so specifiers without an explicit index
						// consume arguments in order.
						++argIndex;
					}
					else
					{
						Buffer.Append(Format[(int) (index - 1)]);
					}
					++index;
				}
				while(index <= length);
			}
			return (uint)Buffer.Length;
		}

		public static bool TryStrToFloat([In] string S, out double Value)
		{
			NumberFormatInfo format = (Thread.CurrentThread.CurrentCulture.NumberFormat.Clone()
									as NumberFormatInfo);
			// Parsing adjusts only the separators, not the currency fields.
			SysUtils.AdjustFormatProvider(format, false);
			return SysUtils.TryStrToFloat(S, out Value, format);
		}

		public static bool TryStrToFloat(
			[In]         string         S,
			out double    Value,
			IFormatProvider Provider)
		{
			// NumberStyles.Float allows surrounding white space, a leading sign, a decimal point
			// and an exponent, but not group separators.
			return double.TryParse(S, NumberStyles.Float, Provider, out Value);
		}

		public static bool TryStrToCurr([In] string S, out Currency Value)
		{
			NumberFormatInfo format = (Thread.CurrentThread.CurrentCulture.NumberFormat.Clone()
									as NumberFormatInfo);
			SysUtils.AdjustFormatProvider(format, false);
			return SysUtils.TryStrToCurr(S, out Value, format);
		}

		public static bool TryStrToCurr(
			[In]         string         S,
			out Currency   Value,
			IFormatProvider Provider)
		{
			return Currency.TryParse(S, NumberStyles.Float, Provider, out Value);
		}

		public static string AddCurrencySymbol(
			[In]         string  Value,
			[In]         string  CurrSymbol,
			byte    CurrFormat)
		{
			string Result = default;
			switch(CurrFormat)
			{
			// Patterns 0 to 3 place the symbol before or after the value, without or with a space:
			// "$" and "1.00" give "$1.00", "1.00$", "$ 1.00" or "1.00 $". Any other value leaves
			// the result null.
			case 0:
				Result = SysUtils.Format("%s%s",
								new object[] { CurrSymbol, Value});
				break;
			case 1:
				Result = SysUtils.Format("%s%s",
								new object[] { Value, CurrSymbol});
				break;
			case 2:
				Result = SysUtils.Format("%s %s",
								new object[] { CurrSymbol, Value});
				break;
			case 3:
				Result = SysUtils.Format("%s %s",
								new object[] { Value, CurrSymbol});
				break;
			}
			return Result;
		}

		public static string AddCurrencySymbol(
			[In]         string         Value,
			IFormatProvider Provider)
		{
			NumberFormatInfo AFormat;
			if(Provider != null)
			{
				// Uses the provider's symbol and positive pattern when it supplies a
				// NumberFormatInfo; otherwise falls back to the global currency fields.
				AFormat = (Provider.GetFormat(typeof(NumberFormatInfo)) as
							NumberFormatInfo);
			}
			else
			{
				AFormat = null;
			}
			string result;
			if(AFormat != null)
			{
				result = SysUtils.AddCurrencySymbol(Value, AFormat.CurrencySymbol, (byte)
							AFormat.CurrencyPositivePattern);
			}
			else
			{
				result = SysUtils.AddCurrencySymbol(Value, SysUtils.CurrencyString,
						SysUtils.CurrencyFormat);
			}
			return result;
		}

		public static string AddNegCurrencySymbol(
			[In]         string  Value,
			[In]         string  CurrSymbol,
			byte    CurrFormat)
		{
			string Result = default;
			// Value is expected without a sign; each of the 16 patterns adds the minus sign or
			// parentheses itself. With "$" and "1.00", pattern 1 gives "-$1.00" and pattern 8
			// gives "-1.00 $".
			switch(CurrFormat)
			{
			case 0:
				Result = SysUtils.Format("(%s%s)",
					new object[] {

CurrSymbol, Value});
				break;
			case 1:
				Result = SysUtils.Format("-%s%s",
					new object[] {

CurrSymbol, Value});
				break;
			case 2:
				Result = SysUtils.Format("%s-%s",
					new object[] {

CurrSymbol, Value});
				break;
			case 3:
				Result = SysUtils.Format("%s%s-",
					new object[] {

CurrSymbol, Value});
				break;
			case 4:
				Result = SysUtils.Format("(%s%s)",
					new object[] {

Value, CurrSymbol});
				break;
			case 5:
				Result = SysUtils.Format("-%s%s",
					new object[] {

Value, CurrSymbol});
				break;
			case 6:
				Result = SysUtils.Format("%s-%s",
					new object[] {

Value, CurrSymbol});
				break;
			case 7:
				Result = SysUtils.Format("%s%s-",
					new object[] {

Value, CurrSymbol});
				break;
			case 8:
				Result = SysUtils.Format("-%s %s",
					new object[] {

Value, CurrSymbol});
				break;
			case 9:
				Result = SysUtils.Format("-%s %s",
					new object[] {

CurrSymbol, Value});
				break;
			case 10:
				Result = SysUtils.Format("%s %s-",
					new object[] {

Value, CurrSymbol});
				break;
			case 11:
				Result = SysUtils.Format("%s %s-",
					new object[] {

CurrSymbol, Value});
				break;
			case 12:
				Result = SysUtils.Format("%s -%s",
					new object[] {

CurrSymbol, Value});
				break;
			case 13:
				Result = SysUtils.Format("%s- %s",
					new object[] {

Value, CurrSymbol});
				break;
			case 14:
				Result = SysUtils.Format("(%s %s)",
					new object[] {

CurrSymbol, Value});
				break;
			case 15:
				Result = SysUtils.Format("(%s %s)",
					new object[] {

Value, CurrSymbol});
				break;
			}
			return Result;
		}

		public static string AddNegCurrencySymbol(
			[In]         string         Value,
			IFormatProvider Provider)
		{
			NumberFormatInfo AFormat;
			if(Provider != null)
			{
				AFormat = (Provider.GetFormat(typeof(NumberFormatInfo)) as
							NumberFormatInfo);
			}
			else
			{
				AFormat = null;
			}
			string result;
			if(AFormat != null)
			{
				// The provider's negative pattern is narrowed to a byte and selects one of the
				// cases above.
				result = SysUtils.AddNegCurrencySymbol(Value, AFormat.CurrencySymbol, (byte)
							AFormat.CurrencyNegativePattern);
			}
			else
			{
				result = SysUtils.AddNegCurrencySymbol(Value, SysUtils.CurrencyString,
						SysUtils.NegCurrFormat);
			}
			return result;
		}

		public static string FloatToStrF(
			[Extended] double    Value,
			TFloatFormat Format,
			int Precision,
			int Digits   )
		{
			// Formats with the current culture, adjusted with both the separators and the currency
			// fields.
			NumberFormatInfo format = (Thread.CurrentThread.CurrentCulture.NumberFormat.Clone()
									as NumberFormatInfo);
			SysUtils.AdjustFormatProvider(format, true);
			return SysUtils.FloatToStrF(Value, Format, Precision, Digits, format);
		}

		internal static double CheckFinite(double Value)
		{
			// Rejects NaN and infinities with OverflowException; FloatToStrF uses it on the input
			// and on the computed logarithm.
			if(double.IsNaN(Value) || double.IsInfinity(Value))
			{
				throw new OverflowException();
			}
			return Value;
		}

		public static string FloatToStrF(
			[Extended] double         Value,
			TFloatFormat       Format,
			int Precision,
			int Digits,
			IFormatProvider Provider)
		{
			int decimals;
			bool isExponent;
			double magnitude;
			string Result;
			string formatString;
			formatString = "";
			isExponent = true;
			decimals = Digits;
			// Exponent format builds "0." + (Precision - 1) zeros + "E+" + Digits zeros: Precision
			// 4 and Digits 2 give "0.000E+00", so 1234.5 becomes "1.235E+03".
			if(Format == TFloatFormat.ffExponent)
			{
				if(Digits <= 0)
				{
					Digits = 1;
				}
				formatString = "0." + DelphiSystem.StringOfChar('0', Precision - 1) + "E+" + DelphiSystem.StringOfChar('0', Digits);
			}
			else
			{
				if(Value == 0)
				{
					magnitude = 0;
				}
				else
				{
					// magnitude is the absolute base-10 logarithm, so both 12345 and 0.0001 give
					// about 4; zero bypasses the logarithm and gives 0.
					magnitude = SysUtils.CheckFinite(System.Math.Abs(System.Math.Log10(SysUtils.CheckFinite(System.Math.Abs(Value)))));
				}
				// A value with more integer digits than Precision, or very small, switches to
				// scientific "0.###E-0" form.
				if(magnitude >= Precision)
				{
					formatString = "0." + DelphiSystem.StringOfChar('#', Precision - 1) + "E-0";
				}
				else
				{
					isExponent = false;
					// Decimal places left after the integer digits: 123.456 with Precision 5 gives
					// 5 - 2 - 1 = 2.
					decimals = (int) (Precision - DelphiSystem.Trunc(magnitude) - 1L);
					if(Format == TFloatFormat.ffGeneral)
					{
						// General format uses '#' so trailing zeros are dropped, and sets Digits
						// equal to decimals so no padding follows.
						formatString = DelphiSystem.StringOfChar('#', decimals);
						Digits = decimals;
					}
					else
					{
						// Fixed, number and currency formats take the smaller of Digits and the
						// available decimals, padded with '0'.
						if(Digits < decimals)
						{
							decimals = Digits;
						}
						formatString = DelphiSystem.StringOfChar('0', decimals);
					}
					if(Format == TFloatFormat.ffNumber || Format == TFloatFormat.ffCurrency)
					{
						// Number and currency output gets group separators through the "#,0."
						// prefix.
						formatString = "#,0." + formatString;
					}
					else
					{
						formatString = "0." + formatString;
					}
				}
			}
			if(isExponent || Value >= 0 || Format != TFloatFormat.ffCurrency)
			{
				Result = Value.ToString(formatString, Provider);
			}
			else
			{
				// Negative currency values are formatted without the sign because
				// AddNegCurrencySymbol adds it according to the negative pattern.
				Result = SysUtils.CheckFinite(-Value).ToString(formatString, Provider);
			}
			if(!isExponent)
			{
				// Pads with zeros up to Digits. Example: 123.456, ffFixed, Precision 5, Digits 3
				// formats "0.00" to 123.46, then appends one "0" to give 123.460.
				if(Digits > decimals)
				{
					if(decimals == 0)
					{
						// With no decimals the pattern "0." shows no separator, so the separator
						// is appended before the zeros.
						Result = Result + SysUtils.DecimalSeparator +
								DelphiSystem.StringOfChar('0', Digits - decimals);
					}
					else
					{
						Result = Result + DelphiSystem.StringOfChar('0', Digits - decimals);
					}
				}
				if(Format == TFloatFormat.ffCurrency)
				{
					if(Value >= 0)
					{
						Result = SysUtils.AddCurrencySymbol(Result, Provider);
					}
					else
					{
						Result = SysUtils.AddNegCurrencySymbol(Result, Provider);
					}
				}
			}
			return Result;
		}

		public static string CurrToStrF(Currency   Value,
			TFloatFormat Format, int Digits)
		{
			// Same provider preparation as FloatToStrF, including the currency fields.
			NumberFormatInfo format = (Thread.CurrentThread.CurrentCulture.NumberFormat.Clone()
					as NumberFormatInfo);
			SysUtils.AdjustFormatProvider(format, true);
			return SysUtils.CurrToStrF(Value, Format, Digits, format);
		}

		public static string CurrToStrF(
			Currency         Value,
			TFloatFormat       Format,
			int Digits,
			IFormatProvider Provider)
		{
			string Result = default;
			switch(Format)
			{
			case TFloatFormat.ffExponent:
				if(Digits <= 0)
				{
					Digits = 1;
				}
				// The mantissa always has 18 fixed decimal places; Digits only sets the exponent
				// width, at least 1.
				Result = Value.ToString("0." + DelphiSystem.StringOfChar('0', 18) + "E+"
					+ DelphiSystem.StringOfChar('0', Digits), Provider);
				break;
			case TFloatFormat.ffGeneral:
				Result = Value.ToString(Value.GeneralFormatString(), Provider);
				break;
			case TFloatFormat.ffFixed:
				// Digits of 0 gives the pattern "0.", which shows no decimal separator.
				Result = Value.ToString("0." + DelphiSystem.StringOfChar('0', Digits),
						Provider);
				break;
			default:
				// Only number and currency formats reach this branch with a value; any other
				// format value returns null.
				if(Format == TFloatFormat.ffNumber || Format == TFloatFormat.ffCurrency)
				{
					Currency displayValue = Value;
					// Negative currency values are formatted as their magnitude, and
					// AddNegCurrencySymbol adds the sign.
					if(Format == TFloatFormat.ffCurrency && Value < 0)
					{
						displayValue = -Value;
					}
					Result = displayValue.ToString("#,0." + DelphiSystem.StringOfChar('0', Digits),
						Provider);
					if(Format == TFloatFormat.ffCurrency)
					{
						if(Value >= 0)
						{
							Result = SysUtils.AddCurrencySymbol(Result, Provider);
						}
						else
						{
							Result = SysUtils.AddNegCurrencySymbol(Result,
								Provider);
						}
					}
				}
		        break;
			}
			return Result;
		}

		public static string DateTimeToStr([In] TDateTime ADateTime)
		{
			string result = default;
			// A value with no time part is printed with ShortDateFormat alone, so midnight shows
			// only the date.
			if(ADateTime.Time() == (TDateTime)0)
			{
				SysUtils.DateTimeToString(ref result, SysUtils.ShortDateFormat, ADateTime);
			}
			else
			{
				SysUtils.DateTimeToString(ref result, "", ADateTime);
			}
			return result;
		}

		internal static int AddStringToFormat(StringBuilder SB, int I,
			string S)
		{
			SB.Append(S);
			// Returns the next 1-based index, so each call consumes exactly one input character,
			// whatever the length of S.
			return I + 1;
		}

		public static string ConvertDelphiDateTimeFormat([In] string Format)
		{
			int index;
			int length = ((Format != null) ? Format.Length : 0);
			char ch;
			int count;
			string Result;
			if(length == 0)
			{
				Result = "";
			}
			else if(length == 1 && (Format[0] == 'c' || Format[0] == 'C'))
			{
				Result = "G";
			}
			else
			{
				// Composite Delphi tokens expand to the current culture's own patterns, not to the
				// global Delphi format fields.
				DateTimeFormatInfo formatInfo = Thread.CurrentThread.CurrentCulture.DateTimeFormat;
				StringBuilder builder = new StringBuilder(length);
				index = 1;
				int hourPos = -1;
				int secondHourPos = -1;
				if(index <= length)
				{
					do
					{
						ch = Format[index - 1];
						switch(ch)
						{
						case 'D':
						case 'd':
							count = 0;
							for(; index + count <= length && (Format[index + count - 1] == 'd' || Format[index +
									count - 1] == 'D'); count++)
							{
							}
							// Runs of five or six 'd' become the culture's short or long date
							// pattern; runs of one to four are kept as that many 'd', which .NET
							// reads as day, padded day, short day name and long day name.
							switch(count)
							{
                            case 5:
                                builder.Append(formatInfo.ShortDatePattern);
                                break;
                            case 6:
                                builder.Append(formatInfo.LongDatePattern);
                                break;
                            default:
                                builder.Append(DelphiSystem.StringOfChar('d', count));
                                break;
							}
							index += count;
							break;
						case 'T':
						case 't':
							// "tt" becomes the long time pattern and a single 't' the short time
							// pattern.
							if(index < length && (Format[index + 1 - 1] == 't' || Format[index + 1 - 1] == 'T'))
							{
								builder.Append(formatInfo.LongTimePattern);
								index += 2;
							}
							else
							{
								builder.Append(formatInfo.ShortTimePattern);
								++index;
							}
							break;
						case 'C':
						case 'c':
							builder.Append(formatInfo.ShortDatePattern);
							index = SysUtils.AddStringToFormat(builder, index, " ");
							builder.Append(formatInfo.LongTimePattern);
							break;
						case 'H':
						case 'h':
							// Hours are written as 24-hour 'H' first; their positions are
							// remembered so that a later AM/PM token can rewrite them as 12-hour
							// 'h'.
							hourPos = builder.Length;
							index = SysUtils.AddStringToFormat(builder, index, "H");
							if(index <= length)
							{
								if((Format[index - 1] == 'h' || Format[index - 1] == 'H'))
								{
									secondHourPos = builder.Length;
									index = SysUtils.AddStringToFormat(builder, index, "H");
								}
							}
							break;
						case 'A':
						case 'a':
							// "am/pm" and "ampm" become .NET "tt" and "a/p" becomes "t"; the
							// comparisons ignore case.
							if(string.Compare(Format, index - 1, "am/pm", 0, 5, true)
								== 0)
							{
								builder.Append("tt");
								index += 5;
							}
							else if(string.Compare(Format, index - 1, "ampm", 0, 4, true)
									== 0)
							{
								builder.Append("tt");
								index += 4;
							}
							else if(string.Compare(Format, index - 1, "a/p", 0, 3, true)
							== 0)
							{
								SysUtils.AddStringToFormat(builder, index, "t");
								index += 3;
							}
							else
							{
								index = SysUtils.AddStringToFormat(builder, index, DelphiSystem.CharToString(ch));
							}
							// Rewrites only the most recent hour token. Example: "h:nn am/pm"
							// first builds "H:mm tt", then becomes "h:mm tt".
							if(hourPos != -1)
							{
								builder[hourPos] = 'h';
								if(secondHourPos != -1)
								{
									builder[secondHourPos] = 'h';
								}
								hourPos = -1;
								secondHourPos = -1;
							}
							break;
						case '\\':
							// A backslash is doubled so that .NET outputs it literally instead of
							// treating it as an escape.
							index = SysUtils.AddStringToFormat(builder, index,
								"\\\\");
							break;
						case 'E':
						case 'G':
						case 'e':
						case 'g':
							// 'e' or 'g' become the era token "gg", and a directly following
							// second letter of the same kind is consumed as part of it.
							index = SysUtils.AddStringToFormat(builder, index, "gg");
							if(index <= length && DelphiSystem.UpCase(ch) == DelphiSystem.UpCase(Format[index - 1]))
							{
								++index;
							}
							break;
						case '"':
						case '\'':
							// Quoted text, with its quotes, is copied unchanged, since .NET also
							// treats quoted text as a literal; an unclosed quote copies the rest
							// of the format.
							index = SysUtils.AddStringToFormat(builder, index, DelphiSystem.CharToString(ch));
							count = 0;
							for(; index + count <= length && Format[index + count - 1] != ch; count++)
							{
							}
							builder.Append(Format, index - 1, count);
							index += count;
							if(index <= length)
							{
								index = SysUtils.AddStringToFormat(builder, index, DelphiSystem.CharToString(ch));
							}
							break;
						case 'Z':
						case 'z':
							// Any run of 'z' becomes "fff", three-digit milliseconds.
							builder.Append("fff");
							for(; index <= length && (Format[index - 1] == 'z' || Format[index - 1] == 'Z');
								++index)
							{
							}
							break;
						case 'N':
						case 'n':
							// Delphi 'n' is minutes (.NET 'm'), and Delphi 'm' is months (.NET
							// 'M'); each character is mapped one by one.
							index = SysUtils.AddStringToFormat(builder, index, "m");
							break;
						case 'M':
						case 'm':
							index = SysUtils.AddStringToFormat(builder, index, "M");
							break;
						case 'Y':
						case 'y':
							index = SysUtils.AddStringToFormat(builder, index, "y");
							break;
						case 'S':
						case 's':
							index = SysUtils.AddStringToFormat(builder, index, "s");
							break;
						default:
							index = SysUtils.AddStringToFormat(builder, index, DelphiSystem.CharToString(ch));
							break;
						}
					}
					while(index <= length);
				}
				Result = builder.ToString();
			}
		    return Result;
		}

		public static string ConvertClrDateTimeFormat([In] string Format)
		{
			int index;
			int length = ((Format != null) ? Format.Length : 0);
			StringBuilder builder;
			DateTimeFormatInfo formatInfo;
			string Result;
			if(length == 0)
			{
				Result = "";
			}
			else if(length == 1)
			{
				// Single-character .NET standard formats map to the global Delphi format fields,
				// or to culture patterns that are converted recursively; any unknown letter gives
				// "".
				formatInfo = Thread.CurrentThread.CurrentCulture.DateTimeFormat;
				switch(Format[0])
				{
				case 'd':
					Result = SysUtils.ShortDateFormat;
					break;
				case 'D':
					Result = SysUtils.LongDateFormat;
					break;
				case 'f':
					Result = SysUtils.LongDateFormat + " " +
						SysUtils.ShortTimeFormat;
					break;
				case 'F':
				case 'U':
					Result = SysUtils.LongDateFormat + " " +
						SysUtils.LongTimeFormat;
					break;
				case 'g':
					Result = SysUtils.ShortDateFormat + " " +
						SysUtils.ShortTimeFormat;
					break;
				case 'G':
					Result ="c";
					break;
				case 'M':
				case 'm':
					Result = SysUtils.ConvertClrDateTimeFormat(formatInfo.MonthDayPattern);
					break;
				case 'R':
				case 'r':
					Result = SysUtils.ConvertClrDateTimeFormat(formatInfo.RFC1123Pattern);
					break;
				case 's':
					Result = SysUtils.ConvertClrDateTimeFormat(formatInfo.SortableDateTimePattern);
					break;
				case 't':
					Result = SysUtils.ShortTimeFormat;
					break;
				case 'T':
					Result = SysUtils.LongTimeFormat;
					break;
				case 'u':
					Result = SysUtils.ConvertClrDateTimeFormat(formatInfo.UniversalSortableDateTimePattern);
					break;
				case 'Y':
				case 'y':
					Result = SysUtils.ConvertClrDateTimeFormat(formatInfo.YearMonthPattern);
					break;
				default:
                    Result = "";
                    break;
                }
			}
			else
			{
				builder = new StringBuilder(length);
				index = 1;
				if(index <= length)
				{
					do
					{
						char ch = Format[index - 1];
						switch(ch)
						{
						// '%' is dropped, as .NET uses it only to mark a single-letter custom
						// format, and so is 'z', the time-zone offset.
						case '%':
						case 'z':
							++index;
							break;
						case '\'':
							index = SysUtils.AddStringToFormat(builder, index, "'");
							while(index <= length && Format[index - 1] != '\'')
							{
								index = SysUtils.AddStringToFormat(builder, index, DelphiSystem.CharToString(Format[index - 1]));
							}
							if(index <= length)
							{
								index = SysUtils.AddStringToFormat(builder, index, "'");
							}
							break;
						case '\\':
							if(index < length)
							{
								// An escaped character is turned into a one-character quoted
								// literal: "\h" becomes "'h'".
								builder.Append(SysUtils.QuotedStr(DelphiSystem.CharToString(Format[index + 1 - 1]), '\''));
								index += 2;
							}
							else
							{
								index = SysUtils.AddStringToFormat(builder, index, "\\");
							}
							break;
						case 'y':
							// A single 'y' followed by another character becomes "yy"; a run of
							// 'y', or a 'y' at the end, is copied as is.
							if(index < length && Format[index + 1 - 1] != 'y')
							{
								index = SysUtils.AddStringToFormat(builder, index, "yy");
							}
							else
							{
								while(index <= length && Format[index - 1] == 'y')
								{
									index = SysUtils.AddStringToFormat(builder, index, "y");
								}
							}
							break;
						case 'm':
							// .NET minutes 'm' become Delphi 'n'; all characters not handled here,
							// such as 'M', 'd', 'H' and 's', are copied unchanged.
							index = SysUtils.AddStringToFormat(builder, index, "n");
							break;
						case 'f':
							// Any run of 'f' becomes "zzz", milliseconds.
							builder.Append("zzz");
							for(; index <= length && Format[index - 1] == 'f'; ++index)
							{
							}
							break;
						case 't':
							if(index < length && Format[index + 1 - 1] == 't')
							{
								// "tt" becomes "ampm" and a single 't' becomes "a/p". Example:
								// "h:mm tt" converts to "h:nn ampm".
								builder.Append("ampm");
								index += 2;
							}
							else
							{
								index = SysUtils.AddStringToFormat(builder, index, "a/p");
							}
							break;
						default:
							index = SysUtils.AddStringToFormat(builder, index, DelphiSystem.CharToString(Format[index - 1]));
							break;
						}
					}
					while(index <= length);
				}
				Result = builder.ToString();
			}
			return Result;
		}

		public static void DateTimeToString(
			ref string      Result,
			[In]         string      Format,
			TDateTime ADateTime)
		{
			DateTimeFormatInfo formatInfo;
			string[] shortMonths = new string[13];
			string[] longMonths = new string[13];
			// Works on a clone, because the current culture's DateTimeFormatInfo may be read-only
			// and must not be changed for the rest of the process.
			formatInfo = (Thread.CurrentThread.CurrentCulture.DateTimeFormat.Clone() as
					DateTimeFormatInfo);
			formatInfo.DateSeparator = SysUtils.DateSeparator;
			// The global fields hold Delphi patterns, so each is converted to .NET syntax before
			// being assigned.
			formatInfo.ShortDatePattern = SysUtils.ConvertDelphiDateTimeFormat(
						SysUtils.ShortDateFormat);
			formatInfo.LongDatePattern = SysUtils.ConvertDelphiDateTimeFormat(
						SysUtils.LongDateFormat);
			formatInfo.TimeSeparator = SysUtils.TimeSeparator;
			formatInfo.AMDesignator = SysUtils.TimeAMString;
			formatInfo.PMDesignator = SysUtils.TimePMString;
			formatInfo.ShortTimePattern = SysUtils.ConvertDelphiDateTimeFormat(
						SysUtils.ShortTimeFormat);
			formatInfo.LongTimePattern = SysUtils.ConvertDelphiDateTimeFormat(
						SysUtils.LongTimeFormat);
			Array.Copy(SysUtils.ShortMonthNames, shortMonths, 12);
			// .NET requires 13 month names; the thirteenth is left empty for 12-month calendars.
			shortMonths[12] = "";
			Array.Copy(SysUtils.LongMonthNames, longMonths, 12);
			longMonths[12] = "";
			formatInfo.AbbreviatedMonthNames = shortMonths;
			formatInfo.MonthNames = longMonths;
			formatInfo.AbbreviatedDayNames = SysUtils.ShortDayNames;
			formatInfo.DayNames = SysUtils.LongDayNames;
			SysUtils.DateTimeToString(ref Result, Format, ADateTime, formatInfo);
		}

		public static void DateTimeToString(
			ref string      Result,
			[In]         string      Format,
			TDateTime ADateTime,
			IFormatProvider Provider)
		{
			// Format is Delphi syntax and is converted here, so callers with their own provider
			// also pass Delphi tokens.
			Result = ADateTime.ToString(SysUtils.ConvertDelphiDateTimeFormat(Format),
					Provider);
		}

		public static string SysErrorMessage(int ErrorCode)
		{
			int length;
			StringBuilder buffer = new StringBuilder(256);
			// The message text is written into a 256-character buffer; a return of 0 means no text
			// was found, so the result is "".
			length = (int)Windows.FormatMessage(0x1000 | 0x0200 | 0x2000, IntPtr.Zero, (uint) ErrorCode, 0, buffer, 256,
					IntPtr.Zero);
			// Trims trailing white space, control characters and periods: "Access is denied.\r\n"
			// becomes "Access is denied".
			while(length > 0 && (buffer[length - 1] <= ' ' || buffer[length - 1] == '.'))
			{
				--length;
			}
			buffer.Length = length;
			return buffer.ToString();
		}

		/// <summary>
		/// Throws an EOSError exception based upon the value from GetLastError().
		/// </summary>
		public static void RaiseLastOSError()
		{
			SysUtils.RaiseLastOSError(DelphiSystem.GetLastError());
		}

		public static void RaiseLastOSError(int LastError)
		{
			EOSError E;
			// A nonzero code produces the SOSError message with the code and its system text; zero
			// produces the SUnkOSError message.
			if(LastError != 0)
			{
				EOSError.MetaClass kind = EOSError.MetaClass.Instance;
				string message = DelphiSystem.LoadResString(typeof(SysConst), "Elrevia.Vcl.SysConst:SOSError");
				object[] args = new object[] {
	LastError,
	SysUtils.SysErrorMessage(LastError)

				};
				E = (EOSError.CreateFmt(kind, message, args) as EOSError);
			}
			else
			{
				E = new EOSError(DelphiSystem.LoadResString(typeof(SysConst), "Elrevia.Vcl.SysConst:SUnkOSError"));
			}
			// The code is stored unsigned, so a negative LastError wraps to a large value.
			E.ErrorCode = (uint) LastError;

			throw E;
		}

		internal static void InitSysLocale()
		{
			// English (United States)
			SysUtils.SysLocale.DefaultLCID = 1033;
			// These defaults stay in place when the culture reports an LCID of 0.
			SysUtils.SysLocale.PriLangID = 9;
			SysUtils.SysLocale.SubLangID = 1;
			uint lcid = (uint)Thread.CurrentThread.CurrentCulture.LCID;
			if(lcid != 0)
			{
				SysUtils.SysLocale.DefaultLCID = (int)lcid;
			}
			// Only the low 16 bits of the LCID form the language ID.
			ushort langId = (ushort)lcid;
			if(langId != 0)
			{
				// The low 10 bits give the primary language and the upper 6 bits the sub-language:
				// 1033 gives 1033 & 1023 = 9 and 1033 >> 10 = 1.
				SysUtils.SysLocale.PriLangID = langId & 1023;
				SysUtils.SysLocale.SubLangID = langId >> 10;
			}
			// Depends on InitPlatformId having run first; on NT with a major version above 4 both
			// flags are set without querying the system.
			if(SysUtils.Win32Platform == (int)PlatformID.Win32NT && SysUtils.Win32MajorVersion > 4)
			{
				SysUtils.SysLocale.MiddleEast = true;
				SysUtils.SysLocale.FarEast = true;
			}
			else
			{
				SysUtils.SysLocale.MiddleEast = Windows.GetSystemMetrics(SM_MIDEASTENABLED)
										!= 0;
				SysUtils.SysLocale.FarEast = Windows.GetSystemMetrics(SM_DBCSENABLED)
									!= 0;
			}
		}

		public static void GetFormatSettings()
		{
			// SysLocale is refreshed first, then the global fields are overwritten as a snapshot
			// of the current thread culture; calling this again after a culture change re-reads
			// everything.
			SysUtils.InitSysLocale();
			int index;
			DateTimeFormatInfo dateFormat;
			NumberFormatInfo numberFormat = Thread.CurrentThread.CurrentCulture.NumberFormat;
			SysUtils.CurrencyString = numberFormat.CurrencySymbol;
			SysUtils.CurrencyFormat = (byte) numberFormat.CurrencyPositivePattern;
			SysUtils.NegCurrFormat = (byte) numberFormat.CurrencyNegativePattern;
			SysUtils.ThousandSeparator = numberFormat.NumberGroupSeparator;
			SysUtils.DecimalSeparator = numberFormat.NumberDecimalSeparator;
			SysUtils.CurrencyDecimals = (byte) numberFormat.CurrencyDecimalDigits;
			dateFormat = Thread.CurrentThread.CurrentCulture.DateTimeFormat;
			SysUtils.DateSeparator = dateFormat.DateSeparator;
			// Culture patterns are stored in Delphi syntax, converted with
			// ConvertClrDateTimeFormat.
			SysUtils.ShortDateFormat = SysUtils.ConvertClrDateTimeFormat(dateFormat.ShortDatePattern);
			SysUtils.LongDateFormat = SysUtils.ConvertClrDateTimeFormat(dateFormat.LongDatePattern);
			SysUtils.TimeSeparator = dateFormat.TimeSeparator;
			SysUtils.TimeAMString = dateFormat.AMDesignator;
			SysUtils.TimePMString = dateFormat.PMDesignator;
			SysUtils.ShortTimeFormat = SysUtils.ConvertClrDateTimeFormat(dateFormat.ShortTimePattern);
			SysUtils.LongTimeFormat = SysUtils.ConvertClrDateTimeFormat(dateFormat.LongTimePattern);
			index = 0;
			// Copies only the first 12 month names, ignoring the thirteenth entry that .NET arrays
			// carry.
			do
			{
				SysUtils.ShortMonthNames[index] = dateFormat.AbbreviatedMonthNames[index];
				SysUtils.LongMonthNames [index] = dateFormat.           MonthNames[index];
				++index;
			}
			while(index != 12);
			index = 0;
			do
			{
				SysUtils.ShortDayNames[index] = dateFormat.AbbreviatedDayNames[index];
				SysUtils.LongDayNames [index] = dateFormat.           DayNames[index];
				++index;
			}
			while(index != 7);
			SysUtils.ListSeparator = Thread.CurrentThread.CurrentCulture.TextInfo.ListSeparator;
		}

		public static string ExtractFilePath([In] string FileName)
		{
			// LastDelimiter returns the 1-based position of the last path or drive delimiter.
			// Where these are '\' and ':', "C:\dir\file.txt" gives 7 and the result is "C:\dir\";
			// without a delimiter the result is empty.
			int position = SysUtils.LastDelimiter(DelphiSystem.CharToString(SysUtils.PathDelim) +
					DelphiSystem.CharToString(SysUtils.DriveDelim), FileName);
			return DelphiSystem.Copy(FileName, 1, position);
		}

		public static string ExtractFileName([In] string FileName)
		{
			return Path.GetFileName(FileName);
		}

		public static string ExtractFileExt([In] string FileName)
		{
			// Path.GetExtension keeps the leading dot, so "file.txt" gives ".txt".
			return Path.GetExtension(FileName);
		}

		public static bool IsPathDelimiter([In] string S, int Index)
		{
			bool result;
			// Index is 1-based; 0, a negative value or one past the end returns false.
			if(Index <= 0 || Index > ((S != null) ? S.Length : 0) || S[Index - 1] !=
				SysUtils.PathDelim)
			{
				result = false;
			}
			else
			{
				result = true;
			}
			return result;
		}

		public static string IncludeTrailingPathDelimiter([In] string S)
		{
			string Result = S;
			// An empty or null string has no delimiter at index 0, so the result is the delimiter
			// alone.
			if(!SysUtils.IsPathDelimiter(Result, (Result != null) ? Result.Length : 0))
			{
				Result = Result + DelphiSystem.CharToString(SysUtils.PathDelim);
			}
			return Result;
		}

		public static int LastDelimiter([In] string Delimiters, [In] string S)
		{
			int result;
			if(DelphiSystem.CompareStrings(S, null) != 0)
			{
				// Converts the 0-based LastIndexOfAny result to 1-based, so "not found" (-1)
				// becomes 0.
				result = S.LastIndexOfAny(StrUtils.CharArrayOf(Delimiters)) + 1;
			}
			else
			{
				result = 0;
			}
			return result;
		}

		/// <summary>
		/// True when a command-line argument is the switch: its name after a '-' or '/'.
		/// </summary>
		public static bool FindCmdLineSwitch([In] string Switch, bool IgnoreCase)
		{
			string[] args = Environment.GetCommandLineArgs();
			// Starts at index 1 because index 0 of GetCommandLineArgs is the program itself.
			for(int index = 1; index < args.Length; index++)
			{
				string arg = args[index];
				// Only one leading '-' or '/' is stripped and the rest must match exactly, so
				// "--x" does not match "x"; a lone "-" or "/" is ignored.
				if(arg.Length > 1 && (arg[0] == '-' || arg[0] == '/') &&
					string.Compare(arg.Substring(1), Switch, IgnoreCase, CultureInfo.InvariantCulture) == 0)
				{
					return true;
				}
			}
			return false;
		}

		internal static void InitPlatformId()
		{
			SysUtils.Win32Platform = (int) Environment.OSVersion.Platform;
			Version version = Environment.OSVersion.Version;
			SysUtils.Win32MajorVersion = version.Major;
			SysUtils.Win32MinorVersion = version.Minor;
			SysUtils.Win32BuildNumber = version.Build;
			// The service pack text is read only for the two Windows platform IDs; otherwise
			// Win32CSDVersion keeps its initial empty value.
			if(SysUtils.Win32Platform == (int)PlatformID.Win32Windows || SysUtils.Win32Platform == (int)PlatformID.Win32NT)
			{
				SysUtils.Win32CSDVersion = Environment.OSVersion.ServicePack;
			}
		}

		internal static void InitFileChars()
		{
			SysUtils.PathDelim = Path.DirectorySeparatorChar;
			SysUtils.DriveDelim = Path.VolumeSeparatorChar;
			SysUtils.PathSep = Path.PathSeparator;
		}

		internal static CultureInfo FindCultureByLanguage([In] string Lang)
		{
			if(DelphiSystem.CompareStrings(Lang, "") != 0)
			{
				CultureInfo[] cultures;
				// A three-letter code is matched against the Windows three-letter names of
				// specific cultures, ignoring case, and the first match wins.
				if(((Lang != null) ? Lang.Length : 0) == 3)
				{
					cultures = CultureInfo.GetCultures(CultureTypes.SpecificCultures);
					int count = (cultures != null) ? cultures.Length : 0;
					for(int index = 0; index < count; index++)
					{
						if(string.Compare(cultures[index].ThreeLetterWindowsLanguageName, Lang,
							true) == 0)
						{
							return cultures[index];
						}
					}
				}
				else
				{
					cultures = CultureInfo.GetCultures(CultureTypes.NeutralCultures);
					int count = (cultures != null) ? cultures.Length : 0;
					for(int index = 0; index < count; index++)
					{
						// Any other length compares only the first two characters with those of
						// each neutral culture's three-letter Windows name.
						if(string.Compare(cultures[index].ThreeLetterWindowsLanguageName, 0,
							Lang, 0, 2, true) == 0)
						{
							return cultures[index];
						}
					}
				}
			}
			return null;
		}

		internal static void InitLocaleOverride()
		{
			if(SysUtils.OverrideUICulture == null)
			{
				// Registry read access is asserted for the lookup and reverted in the finally
				// block, even when the lookup throws.
				RegistryPermission permission = new RegistryPermission(RegistryPermissionAccess.Read, "\\");
				try
				{
					permission.Assert();
					try
					{
						// The current-user Locales key takes precedence; the local-machine key is
						// used only when the user key is missing.
						RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\Elrevia\\Locales", false);
						if(key == null)
						{
							key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\Elrevia\\Locales", false);
						}
						if(key != null)
						{
							bool noEntryAssembly = Assembly.GetEntryAssembly() == null;
							string appPath;
							if(noEntryAssembly)
							{
								appPath = Process.GetCurrentProcess().MainModule.FileName;
							}
							else
							{
								appPath = Assembly.GetEntryAssembly().Location;
							}
							// The value named after the application's path is preferred, with the
							// key's default value as fallback.
							object value = key.GetValue(appPath);
							if(value == null)
							{
								value = key.GetValue(string.Empty);
							}
							string locale = value as string;
							if(locale != null && DelphiSystem.CompareStrings(locale, "") != 0)
							{
								// Only when there is no entry assembly is the text first tried as
								// a language code; otherwise, or when that finds nothing, it is
								// passed to the CultureInfo constructor.
								if(noEntryAssembly)
								{
									SysUtils.OverrideUICulture = SysUtils.FindCultureByLanguage(locale);
								}
								if(SysUtils.OverrideUICulture == null)
								{
									try
									{
										SysUtils.OverrideUICulture = new CultureInfo(locale);
									}
									catch(Exception E)
									{
										// A culture name that cannot be created is recorded in
										// ExceptObject, which is then cleared, and the lookup
										// carries on without an override.
										DelphiSystem.ExceptObject = E;
										DelphiSystem.ExceptObject = null;
									}
								}
							}
							key.Close();
						}
					}
					finally
					{
						CodeAccessPermission.RevertAssert();
					}
				}
				catch(SecurityException E)
				{
					// A missing registry permission is ignored in the same way; any other
					// exception is recorded and rethrown.
					DelphiSystem.ExceptObject = E;
					DelphiSystem.ExceptObject = null;
				}
				catch(Exception E)
				{
					DelphiSystem.ExceptObject = E;
					throw;
				}
				// Falling back to the current UI culture makes OverrideUICulture non-null, so
				// later calls skip the registry. A found culture is applied to the current thread
				// only.
				if(SysUtils.OverrideUICulture == null)
				{
					SysUtils.OverrideUICulture = Thread.CurrentThread.CurrentUICulture;
				}
				else if(!Thread.CurrentThread.CurrentUICulture.Equals(SysUtils.OverrideUICulture))
				{
					Thread.CurrentThread.CurrentUICulture = SysUtils.OverrideUICulture;
				}
			}
		}

		/// <summary>
		/// Initialize this VCL unit
		/// </summary>
		public static void InitializeRuntime()
		{
			// Registers InitLocaleOverride as the callback in DelphiSystem rather than calling it
			// here.
			DelphiSystem.TraditionalClassNames = true;
			DelphiSystem.VCLInitLocaleOverride = new TVCLInitLocaleOverride(SysUtils.InitLocaleOverride);
			// Order matters: InitPlatformId must fill the version fields before GetFormatSettings
			// calls InitSysLocale, which reads them.
			SysUtils.InitPlatformId();
			SysUtils.InitFileChars();
			SysUtils.GetFormatSettings();
		}
	}
}
