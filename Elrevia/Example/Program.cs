/*
 * Exercises the library from a console: variant addition, SysUtils formatting, quoting and
 * string-to-bool conversion, then a registry run counter. The TRegistry is released in a finally
 * block, so its handles are closed even when a registry call throws.
 */
using System;
using System.Globalization;
using Elrevia.Vcl;
using Elrevia.Vcl.Units;

namespace Example
{
	/// <summary>
	/// A short caller of the library: variants, SysUtils and the registry class.
	/// </summary>
	internal class Program
	{
		private static void Main(string[] args)
		{
			object LSum = VariantHelper.op_Addition(int.MaxValue, 1);
			Console.WriteLine("2147483647 + 1 = " + LSum + " (" + LSum.GetType().Name + ")");
			Console.WriteLine("'12' + 3 = " + VariantHelper.op_Addition("12", 3));
			Console.WriteLine(SysUtils.Format("%s: %d items, %5.2f each", "Basket", 3, 1.5));
			Console.WriteLine(SysUtils.QuotedStr("it's", '\''));
			try
			{
				SysUtils.StrToBool("maybe", false);
			}
			catch (EConvertError E)
			{
				Console.WriteLine("StrToBool: " + E.Message);
			}
			Console.WriteLine("UI culture: " + CultureInfo.CurrentUICulture.Name);
			TRegistry LRegistry = new TRegistry();
			try
			{
				LRegistry.OpenKey(@"Software\Elrevia\Example", true);
				// The first run writes 1, and a later run reads the stored count and writes it
				// plus one; if the count is 2, it writes 3.
				LRegistry.WriteInteger("Runs", LRegistry.ValueExists("Runs") ? LRegistry.ReadInteger("Runs") + 1 : 1);
				Console.WriteLine(@"HKEY_CURRENT_USER\Software\Elrevia\Example Runs = " + LRegistry.ReadInteger("Runs"));
				LRegistry.CloseKey();
			}
			finally
			{
				LRegistry.Free();
			}
		}
	}
}
