/*
 * Checks the SysUtils helpers for strings, numbers, booleans, Format, floats, dates, file names,
 * OS errors and culture against fixed expected text. Some tests change static settings, such as
 * date formats, separators taken from the culture, or a registry value read by a child process.
 * They put these back in finally, because later tests read the same globals. The invariant culture
 * is passed to the float, currency and date-text calls that take one, so their output does not
 * depend on the machine.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using Elrevia.Delphi;
using Elrevia.Vcl;
using Elrevia.Vcl.Units;
using Microsoft.Win32;
using Xunit;

// The library keeps its settings in static globals, and the registry is shared: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	public class SysUtilsTests
	{
		private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

		[Fact]
		public void StringsCompareQuoteAndReplace()
		{
			Assert.Equal("ABC", SysUtils.UpperCase("abc", TLocaleOptions.loInvariantLocale));
			Assert.True(SysUtils.CompareText("abc", "ABD") < 0);
			Assert.True(SysUtils.SameText("Hello", "hELLO", TLocaleOptions.loInvariantLocale));
			// WideCompareText ignores case, so a and A compare equal.
			Assert.Equal(0, SysUtils.WideCompareText("a", "A"));
			Assert.Equal("'a''b'", SysUtils.QuotedStr("a'b", '\''));
			int p = 1;
			// p is 1-based and starts on the opening quote; the doubled quote becomes one, and p
			// ends at 7, the x just past the closing quote in 'a''b'x.
			Assert.Equal("a'b", SysUtils.DequotedStr("'a''b'x", '\'', ref p));
			Assert.Equal(7, p);
			// Positions are 1-based, so in a/b\c the backslash is character 4.
			Assert.Equal(4, SysUtils.LastDelimiter("/\\", "a/b\\c"));
		}

		[Theory]
		[InlineData("_a1", false, true)]
		[InlineData("1a", false, false)]
		[InlineData("a.b", true, true)]
		[InlineData("a.b", false, false)]
		[InlineData("", false, false)]
		public void IsValidIdentRules(string ident, bool allowDots, bool expected)
		{
			Assert.Equal(expected, SysUtils.IsValidIdent(ident, allowDots));
		}

		[Fact]
		public void StringReplaceFirstAllAndIgnoreCase()
		{
			// Default flags replace only the first case-sensitive match, so aAa becomes xAa;
			// rfReplaceAll also reaches the last a, and rfIgnoreCase the A as well.
			Assert.Equal("Foo", SysUtils.StringReplace("Foo.dll", ".dll", "", default(TReplaceFlags)));
			Assert.Equal("xAa", SysUtils.StringReplace("aAa", "a", "x", default(TReplaceFlags)));
			Assert.Equal("xAx", SysUtils.StringReplace("aAa", "a", "x", TReplaceFlags.rfReplaceAll));
			Assert.Equal("xxx", SysUtils.StringReplace("aAa", "a", "x", TReplaceFlags.rfReplaceAll | TReplaceFlags.rfIgnoreCase));
		}

		[Fact]
		public void NumbersAndBooleans()
		{
			Assert.Equal("-5", SysUtils.IntToStr(-5));
			Assert.Equal(7, SysUtils.StrToIntDef("12x", 7));
			int i;
			// A leading $ reads the rest as hex, so 1F is 31.
			Assert.True(SysUtils.TryStrToInt("$1F", out i));
			Assert.Equal(31, i);
			uint u;
			Assert.True(SysUtils.TryStrToLongWord("4294967295", out u));
			long l;
			Assert.True(SysUtils.TryStrToInt64("-9223372036854775808", out l));
			Assert.Equal(long.MinValue, l);
			ulong ul;
			Assert.True(SysUtils.TryStrToUInt64("18446744073709551615", out ul));
			double d;
			Assert.True(SysUtils.TryStrToFloat("1.5", out d, Inv));
			Assert.Equal(1.5, d);
			Currency c;
			// Currency keeps four decimals, so 12.34567 rounds to 12.3457.
			Assert.True(SysUtils.TryStrToCurr("12.34567", out c, Inv));
			Assert.Equal(12.3457m, (decimal)c);
			Assert.True(SysUtils.StrToBool("true", false));
			Assert.False(SysUtils.StrToBool("0", false));
			// With the second argument false, true is written as -1, and with it true, as a word.
			Assert.Equal("-1", SysUtils.BoolToStr(true, false));
			Assert.Equal("False", SysUtils.BoolToStr(false, true));
		}

		[Fact]
		public void IntegerParsingRejectsOverflowSignAndJunk()
		{
			int i;
			// 2147483648 is one past Int32.MaxValue and is refused, while its negative fits
			// exactly.
			Assert.False(SysUtils.TryStrToInt("2147483648", out i));
			Assert.True(SysUtils.TryStrToInt("-2147483648", out i));
			Assert.Equal(int.MinValue, i);
			Assert.False(SysUtils.TryStrToInt("", out i));
			// Empty text and a trailing space are both refused, not trimmed.
			Assert.False(SysUtils.TryStrToInt("1 ", out i));
			ulong ul;
			Assert.False(SysUtils.TryStrToUInt64("-1", out ul));
			uint u;
			Assert.False(SysUtils.TryStrToLongWord("-5", out u));
			Currency c;
			Assert.False(SysUtils.TryStrToCurr("1e30", out c, Inv));
		}

		[Fact]
		public void BooleanWordsAndInvalidBoolean()
		{
			bool b;
			Assert.False(SysUtils.TryStrToBool("yes", out b, false));
			Assert.False(SysUtils.TryStrToBool("1", out b, true));
			// With the third argument true, the single letter F reads as false, yet 1 is refused;
			// with it false, yes is refused.
			Assert.True(SysUtils.TryStrToBool("F", out b, true));
			Assert.False(b);
			var e = Assert.Throws<EConvertError>(() => SysUtils.StrToBool("maybe", false));
			Assert.Equal("'maybe' is not a valid boolean value", e.Message);
		}

		[Fact]
		public void FormatPascalSpecs()
		{
			// %5d pads 7 on the left to width 5, and %-3s pads ab on the right to width 3.
			Assert.Equal("42-x|    7|ab |", SysUtils.Format("%d-%s|%5d|%-3s|", 42, "x", 7, "ab"));
			// The index before the colon picks the argument, so the second argument prints first.
			Assert.Equal("b a", SysUtils.Format("%1:s %0:s", "a", "b"));
			// %x gives upper-case hex, %% a literal percent, and %* takes the width 4 from the
			// argument list before the value 7.
			Assert.Equal("FF 100% '   7'", SysUtils.Format("%x 100%% '%*d'", 255, 4, 7));
			string r = null;
			SysUtils.FmtStr(ref r, "<%s>", "z");
			Assert.Equal("<z>", r);
			StringBuilder sb = new StringBuilder();
			// FormatBuf returns the count of characters written, and 12 is two.
			Assert.Equal(2u, SysUtils.FormatBuf(ref sb, "%d", 2, new object[] { 12 }));
		}

		[Theory]
		[InlineData("%z")]
		[InlineData("%5")]
		public void FormatInvalidSpecRaises(string format)
		{
			// An unknown conversion letter and a spec that ends before its letter both raise with
			// the same message.
			var e = Assert.Throws<FormatException>(() => SysUtils.Format(format, 1));
			Assert.Equal("The format string is not valid", e.Message);
		}

		[Fact]
		public void FloatAndCurrencyText()
		{
			Assert.Equal("1234.57", SysUtils.FloatToStrF(1234.5678, TFloatFormat.ffFixed, 15, 2, Inv));
			Assert.Equal("1,234.57", SysUtils.FloatToStrF(1234.5678, TFloatFormat.ffNumber, 15, 2, Inv));
			// ffExponent rounds to 4 significant digits, 1.235, and prints the exponent with at
			// least 2 digits.
			Assert.Equal("1.235E+03", SysUtils.FloatToStrF(1234.5678, TFloatFormat.ffExponent, 4, 2, Inv));
			Assert.Equal("0.5", SysUtils.FloatToStrF(0.5, TFloatFormat.ffGeneral, 15, 0, Inv));
			// The invariant culture shows negative currency in brackets with the generic currency
			// sign.
			Assert.Equal("(\u00a41,234.57)", SysUtils.FloatToStrF(-1234.5678, TFloatFormat.ffCurrency, 15, 2, Inv));
			Assert.Equal("12.50", SysUtils.CurrToStrF((Currency)12.5, TFloatFormat.ffFixed, 2, Inv));
			// ffGeneral drops the trailing zero that ffFixed keeps.
			Assert.Equal("12.5", SysUtils.CurrToStrF((Currency)12.5, TFloatFormat.ffGeneral, 0, Inv));
			// The last argument picks the layout: 2 puts the symbol first with a space, and 8 puts
			// the sign first and the symbol last after a space.
			Assert.Equal("$ 5", SysUtils.AddCurrencySymbol("5", "$", 2));
			Assert.Equal("-5 $", SysUtils.AddNegCurrencySymbol("5", "$", 8));
			// NaN has no fixed form and raises OverflowException.
			Assert.Throws<OverflowException>(() => SysUtils.FloatToStrF(double.NaN, TFloatFormat.ffFixed, 15, 2, Inv));
		}

		[Fact]
		public void DatesFormatBothWays()
		{
			TDateTime dt = (TDateTime)new DateTime(2024, 3, 5, 14, 7, 9);
			string s = null;
			// In these patterns mm is the month and nn the minutes.
			SysUtils.DateTimeToString(ref s, "yyyy-mm-dd hh:nn:ss", dt, Inv);
			Assert.Equal("2024-03-05 14:07:09", s);
			SysUtils.DateTimeToString(ref s, "hh:nn am/pm", dt, Inv);
			// am/pm turns hh into a 12-hour value, so 14 reads 02.
			Assert.Equal("02:07 PM", s);
			Assert.Equal("G", SysUtils.ConvertDelphiDateTimeFormat("c"));
			// The mapping turns mm into nn, fff into zzz and tt into ampm, and keeps HH and ss.
			Assert.Equal("HH:nn:ss.zzz ampm", SysUtils.ConvertClrDateTimeFormat("HH:mm:ss.fff tt"));
			string shortDate = SysUtils.ShortDateFormat, longTime = SysUtils.LongTimeFormat, sep = SysUtils.DateSeparator;
			try
			{
				SysUtils.ShortDateFormat = "yyyy/mm/dd";
				SysUtils.LongTimeFormat = "hh:nn:ss";
				SysUtils.DateSeparator = "-";
				// The / in ShortDateFormat prints as DateSeparator, and a value with no time part
				// prints the date alone.
				Assert.Equal("2024-03-05", SysUtils.DateTimeToStr((TDateTime)new DateTime(2024, 3, 5)));
				// A time part adds LongTimeFormat after the date, and StartsWith allows for
				// whatever follows it.
				Assert.StartsWith("2024-03-05 14:07:09", SysUtils.DateTimeToStr(dt));
			}
			finally
			{
				SysUtils.ShortDateFormat = shortDate;
				SysUtils.LongTimeFormat = longTime;
				SysUtils.DateSeparator = sep;
			}
		}

		[Fact]
		public void FileNames()
		{
			Assert.Equal("/a/b/", SysUtils.ExtractFilePath("/a/b/c.txt"));
			Assert.Equal("c.txt", SysUtils.ExtractFileName("/a/b/c.txt"));
			Assert.Equal(".txt", SysUtils.ExtractFileExt("/a/b/c.txt"));
			// The index is 1-based, so 3 is the trailing slash and 4 is past the end.
			Assert.True(SysUtils.IsPathDelimiter("/a/", 3));
			Assert.False(SysUtils.IsPathDelimiter("/a/", 4));
			Assert.Equal("/a/", SysUtils.IncludeTrailingPathDelimiter("/a"));
			Assert.Equal("/a/", SysUtils.IncludeTrailingPathDelimiter("/a/"));
		}

		[Fact]
		public void OSErrorsCarryCodeAndMessage()
		{
			string text = SysUtils.SysErrorMessage(2);
			Assert.NotEqual("", text);
			// The text carries no trailing period or newline, since it is built into the longer
			// message checked below.
			Assert.False(text.EndsWith(".") || text.EndsWith("\n"));
			var e = Assert.Throws<EOSError>(() => SysUtils.RaiseLastOSError(2));
			Assert.Equal(2u, e.ErrorCode);
			Assert.Equal("The operating system reported error 2: " + text, e.Message);
			// With no code given, the call still raises EOSError.
			Assert.Throws<EOSError>(() => SysUtils.RaiseLastOSError());
		}

		[Fact]
		public void FormatSettingsFollowTheCulture()
		{
			CultureInfo saved = Thread.CurrentThread.CurrentCulture;
			try
			{
				Thread.CurrentThread.CurrentCulture = new CultureInfo("fr-FR");
				// GetFormatSettings copies the thread's current culture into the global
				// separators; the finally calls it again after restoring the culture, so later
				// tests see the old values.
				SysUtils.GetFormatSettings();
				Assert.Equal(",", SysUtils.DecimalSeparator);
				Assert.Equal("1,5", SysUtils.Format("%.1f", 1.5));
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = saved;
				SysUtils.GetFormatSettings();
			}
		}

		[Fact]
		public void LocaleOverrideFromRegistrySetsUICulture()
		{
			string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Example.exe");
			RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Elrevia\Locales");
			try
			{
				key.SetValue(exe, "de-DE");
				// Flush makes the value visible to the separate mono process started next.
				key.Flush();
				var start = new ProcessStartInfo("mono", "\"" + exe + "\"") { UseShellExecute = false, RedirectStandardOutput = true };
				using (Process process = Process.Start(start))
				{
					// Output is read to the end before waiting, so a full pipe cannot keep the
					// child from exiting.
					string output = process.StandardOutput.ReadToEnd();
					Assert.True(process.WaitForExit(60000));
					Assert.Contains("UI culture: de-DE", output);
					// The example's output shows an Int32 sum past the maximum widening to Int64.
					Assert.Contains("2147483647 + 1 = 2147483648 (Int64)", output);
				}
			}
			finally
			{
				// The shared key stays, and only this test's value is removed.
				key.DeleteValue(exe, false);
				key.Close();
			}
		}
	}
}
