/*
 * Runs the built RegGac.exe under mono, first with install and then with uninstall arguments. It
 * checks the batch file each run leaves in the output folder, and the key the install adds under
 * the local machine hive. Run finds that file by comparing the temp*.bat list with a snapshot
 * taken before the run. Each call must therefore get the list as it stood just before that run.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
	public class RegGacTests
	{
		private static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;
		private const string Key = @"SOFTWARE\Microsoft\.NETFramework\AssemblyFolders\Foo.dll";

		// RegGac.exe run as a user runs it, for an install and then an uninstall.
		[Fact]
		public void InstallThenUninstallAssembly()
		{
			// A new GUID in the folder name keeps the assembly path unique for each run.
			string LFolder = Path.Combine(Path.GetTempPath(), "ElreviaRegGac" + Guid.NewGuid().ToString("N"));
			string LAssembly = Path.Combine(LFolder, "Foo.dll");
			string[] LBefore = Directory.GetFiles(Dir, "temp*.bat");
			Directory.CreateDirectory(LFolder);
			try
			{
				string LInstall = Run("-install \"" + LAssembly + "\" -gac -regasm", LBefore);
				Assert.Contains("regasm.exe\" \"" + LAssembly + "\" /codebase", LInstall);
				Assert.Contains("gacutil.exe\" /i \"" + LAssembly + "\" /f", LInstall);
				// The key's default value is the assembly's folder with a trailing separator.
				using (RegistryKey LKey = Registry.LocalMachine.OpenSubKey(Key))
					Assert.Equal(LFolder + Path.DirectorySeparatorChar, LKey.GetValue(""));
				string LUninstall = Run("-uninstall \"" + LAssembly + "\" -gac -regasm", Directory.GetFiles(Dir, "temp*.bat"));
				Assert.Contains("regasm.exe\" \"" + LAssembly + "\" /unregister", LUninstall);
				Assert.Contains("gacutil.exe\" /uf \"Foo\"", LUninstall);
				Assert.Null(Registry.LocalMachine.OpenSubKey(Key));
			}
			finally
			{
				// Only batch files that appeared during this test are removed, and files already
				// in the snapshot stay.
				foreach (string LBat in Directory.GetFiles(Dir, "temp*.bat").Except(LBefore))
					File.Delete(LBat);
				Directory.Delete(LFolder, true);
			}
		}

		// Runs the program and gives the text of the one batch file it wrote.
		private static string Run(string AArguments, string[] ABefore)
		{
			ProcessStartInfo LStart = new ProcessStartInfo("mono", "\"" + Path.Combine(Dir, "RegGac.exe") + "\" " + AArguments) { UseShellExecute = false };
			using (Process LProcess = Process.Start(LStart))
			{
				Assert.True(LProcess.WaitForExit(60000));
				Assert.Equal(0, LProcess.ExitCode);
			}
			// Single fails the test if the run wrote no batch file or more than one.
			return File.ReadAllText(Directory.GetFiles(Dir, "temp*.bat").Except(ABefore).Single());
		}
	}
}
