/*
 * Exercises TRegistry on the current user hive: opening and creating keys by absolute and relative
 * path, typed values, read errors, listing and moving keys, hive files, remote connect and the
 * class-information helpers. xUnit builds a new instance for each test, so each test gets its own
 * TRegistry. Dispose frees it and removes the whole test subtree, so one test's keys are gone
 * before the next test runs.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Elrevia.Delphi;
using Elrevia.Vcl;
using Elrevia.Vcl.Units;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
	public class RegistryTests : IDisposable
	{
		// Absolute paths under HKEY_CURRENT_USER; the stand-in keeps them in Mono's registry files.
		private const string Root = @"\Software\ElreviaTests\Registry";
		private readonly TRegistry Reg = new TRegistry();

		public void Dispose()
		{
			Reg.Free();
			// Substring(1) drops the leading backslash because this API takes a path relative to
			// the hive, and false stops a missing tree from throwing.
			Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(Root.Substring(1), false);
		}

		[Fact]
		public void KeysOpenCreateAndClose()
		{
			// A new TRegistry starts on the current user hive with the default access value.
			Assert.Equal(THandleHelper.op_Implicit(0x80000001u), Reg.RootKey);
			Assert.Equal(983103u, Reg.Access);
			Assert.True(Reg.CreateKey(Root + @"\a"));
			Assert.True(Reg.KeyExists(Root + @"\a"));
			Assert.False(Reg.KeyExists(Root + @"\missing"));
			// A leading backslash names a path from the root key; without one, OpenKey goes below
			// the key already open, so "a" lands on Root\a.
			Assert.True(Reg.OpenKey(Root, false));
			Assert.True(Reg.OpenKey("a", false));
			// CurrentPath is kept without the leading backslash.
			Assert.Equal(@"Software\ElreviaTests\Registry\a", Reg.CurrentPath);
			// With the create flag false a missing key is refused, and with it true the same call
			// creates and opens the key.
			Assert.False(Reg.OpenKey("b", false));
			Assert.True(Reg.OpenKey("b", true));
			Assert.Equal(@"Software\ElreviaTests\Registry\a\b", Reg.CurrentPath);
			Reg.LazyWrite = false;
			Reg.CloseKey();
			// CloseKey clears both the path and the handle.
			Assert.Equal("", Reg.CurrentPath);
			Assert.Equal(IntPtr.Zero, Reg.CurrentKey);
			Assert.True(Reg.OpenKeyReadOnly(Root + @"\a\b"));
			// The read-only open switches Access to a narrower value, which stays set after the
			// call.
			Assert.Equal(131097u, Reg.Access);
		}

		[Fact]
		public void ValuesWriteAndReadBack()
		{
			// 45000.75 is a day count whose .75 fraction is the time of day; the check below shows
			// that the date and time writers each round-trip the whole value.
			TDateTime LDate = (TDateTime)45000.75;
			TRegDataInfo LInfo = default(TRegDataInfo);
			byte[] LBytes = new byte[3];
			Assert.True(Reg.OpenKey(Root, true));
			Reg.WriteString("s", "héllo");
			Reg.WriteExpandString("e", "%HOME%/x");
			Reg.WriteInteger("i", -7);
			Reg.WriteBool("b", true);
			Reg.WriteFloat("f", 1.25);
			Reg.WriteDate("d", LDate);
			Reg.WriteTime("t", LDate);
			Reg.WriteDateTime("dt", LDate);
			Reg.WriteCurrency("c", (Currency)12.3456m);
			// Only the first 3 of the 4 bytes are written, and a read into a 3-byte buffer reports
			// 3.
			Reg.WriteBinaryData("bin", new byte[] { 1, 2, 3, 4 }, 3);
			Assert.Equal("héllo", Reg.ReadString("s"));
			Assert.Equal("%HOME%/x", Reg.ReadString("e"));
			Assert.Equal(-7, Reg.ReadInteger("i"));
			Assert.True(Reg.ReadBool("b"));
			Assert.Equal(1.25, Reg.ReadFloat("f"));
			Assert.True(LDate == Reg.ReadDate("d") && LDate == Reg.ReadTime("t") && LDate == Reg.ReadDateTime("dt"));
			Assert.Equal(12.3456m, (decimal)Reg.ReadCurrency("c"));
			Assert.Equal(3, Reg.ReadBinaryData("bin", LBytes, 3));
			Assert.Equal(new byte[] { 1, 2, 3 }, LBytes);
			Assert.True(Reg.GetDataInfo("i", ref LInfo));
			Assert.Equal(TRegDataType.rdInteger, LInfo.RegData);
			// An integer value takes 4 bytes.
			Assert.Equal(4u, LInfo.DataSize);
			Assert.Equal(TRegDataType.rdExpandString, Reg.GetDataType("e"));
			// A string's size is its platform byte count plus one more system character, the room
			// for a terminating character.
			Assert.Equal(Elrevia.Delphi.Units.System.PlatformBytesOf("héllo").Length + Marshal.SystemDefaultCharSize, Reg.GetDataSize("s"));
			Assert.True(Reg.ValueExists("bin"));
			Assert.False(Reg.ValueExists("none"));
			// A missing value gives -1 for size and rdUnknown for type rather than raising.
			Assert.Equal(-1, Reg.GetDataSize("none"));
			Assert.Equal(TRegDataType.rdUnknown, Reg.GetDataType("none"));
		}

		// Type mismatches and missing values, and the refusals of MoveKey and of a read-only key.
		[Fact]
		public void ReadErrorsAndRefusals()
		{
			Assert.True(Reg.OpenKey(Root, true));
			Reg.WriteString("word", "ab");
			Reg.WriteInteger("number", 1);
			// Reading a value as the wrong type raises, and the message names the value.
			Assert.Contains("word", Assert.Throws<ERegistryException>(() => Reg.ReadInteger("word")).Message);
			Assert.Throws<ERegistryException>(() => Reg.ReadString("number"));
			Assert.Throws<ERegistryException>(() => Reg.ReadFloat("number"));
			// A missing value raises for ReadInteger, but ReadString gives an empty string.
			Assert.Contains("none", Assert.Throws<ERegistryException>(() => Reg.ReadInteger("none")).Message);
			Assert.Equal("", Reg.ReadString("none"));
			Assert.True(Reg.CreateKey("from") && Reg.CreateKey("to"));
			Assert.True(Reg.OpenKey("from", false));
			Reg.WriteInteger("kept", 2);
			// At this point "from" is the open current key, and the asserts below show that the
			// move leaves "from" in place and puts no "kept" value in "to".
			Reg.MoveKey(Root + @"\from", Root + @"\to", true);
			Assert.True(Reg.KeyExists(Root + @"\from"));
			Assert.True(Reg.OpenKeyReadOnly(Root + @"\to"));
			Assert.False(Reg.ValueExists("kept"));
			// Writing to a key opened read-only raises and leaves nothing behind.
			Assert.Throws<ERegistryException>(() => Reg.WriteInteger("kept", 3));
			Assert.False(Reg.ValueExists("kept"));
		}

		[Fact]
		public void ListRenameMoveAndDelete()
		{
			TStringList LNames = new TStringList();
			TRegKeyInfo LInfo = default(TRegKeyInfo);
			Assert.True(Reg.CreateKey(Root + @"\l\b") && Reg.CreateKey(Root + @"\l\a\deep"));
			Assert.True(Reg.OpenKey(Root + @"\l", false));
			Reg.WriteString("v1", "x");
			Reg.WriteInteger("v2", 2);
			Reg.GetKeyNames(LNames);
			// Subkey names come back as a then b, although b was created first.
			Assert.Equal(new[] { "a", "b" }, new[] { LNames[0], LNames[1] });
			Assert.True(Reg.HasSubKeys() && Reg.GetKeyInfo(ref LInfo));
			// Only direct children count, so deep, which sits under a, is not one of the two
			// subkeys.
			Assert.Equal(new uint[] { 2, 2 }, new[] { LInfo.NumSubKeys, LInfo.NumValues });
			// LNames is reused, and the count of 2 shows that GetValueNames replaces the key names
			// instead of adding to them.
			Reg.GetValueNames(LNames);
			Assert.Equal(2, LNames.Count);
			Reg.RenameValue("v1", "v3");
			Assert.True(!Reg.ValueExists("v1") && Reg.ReadString("v3") == "x");
			Assert.True(Reg.DeleteValue("v2"));
			Assert.False(Reg.ValueExists("v2"));
			// Relative names move a sibling under the open key, and its subtree moves with it.
			Reg.MoveKey("a", "c", true);
			Assert.True(Reg.KeyExists(@"c\deep") && !Reg.KeyExists("a"));
			Reg.CloseKey();
			// DeleteKey removes the whole tree, including b and c\deep.
			Assert.True(Reg.DeleteKey(Root + @"\l"));
			Assert.False(Reg.KeyExists(Root + @"\l"));
			Assert.True(Reg.CreateKey(Root + @"\ro\Child") && Reg.OpenKeyReadOnly(Root + @"\ro"));
			// A child can be deleted through a key opened read-only.
			Assert.True(Reg.DeleteKey("Child"));
			Reg.CloseKey();
			Assert.True(Reg.DeleteKey(Root + @"\ro"));
			Assert.False(Reg.KeyExists(Root + @"\ro"));
		}

		[Fact]
		public void HiveFilesAndConnect()
		{
			// GetTempFileName creates an empty file, which SaveKey then fills.
			string LFile = Path.GetTempFileName(), LBackup = LFile + ".bak", LBad = LFile + ".txt";
			try
			{
				Assert.True(Reg.OpenKey(Root + @"\h\sub", true));
				Reg.WriteInteger("n", 3);
				Assert.True(Reg.OpenKey(Root + @"\h", false));
				Reg.WriteString("s", "v");
				// SaveKey writes the h subtree, with its value s and its child sub, to the file.
				Assert.True(Reg.SaveKey(Root + @"\h", LFile));
				Assert.True(Reg.OpenKey(Root + @"\r", true));
				Reg.WriteString("old", "gone");
				// RestoreKey replaces the contents of r with the file, so old goes and s and sub
				// appear; r, opened on the line above, reads them at once.
				Assert.True(Reg.RestoreKey(Root + @"\r", LFile));
				Assert.True(Reg.ReadString("s") == "v" && !Reg.ValueExists("old"));
				Assert.True(Reg.OpenKey("sub", false) && Reg.ReadInteger("n") == 3);
				Reg.CloseKey();
				// LoadKey mounts the file as a key, and the write below goes into the file itself,
				// which is why r later reads "changed".
				Assert.True(Reg.LoadKey(Root + @"\loaded", LFile));
				Assert.True(Reg.OpenKey(Root + @"\loaded", false));
				Reg.WriteString("s", "changed");
				Reg.CloseKey();
				Assert.True(Reg.UnLoadKey(Root + @"\loaded"));
				Assert.False(Reg.KeyExists(Root + @"\loaded"));
				// ReplaceKey puts the file's contents in place of r and writes a backup file at
				// the given path.
				Assert.True(Reg.ReplaceKey(Root + @"\r", LFile, LBackup));
				Assert.True(Reg.OpenKey(Root + @"\r", false) && Reg.ReadString("s") == "changed");
				Assert.True(File.Exists(LBackup));
				File.WriteAllText(LBad, "hello world");
				// A file that is not a hive, or one that does not exist, makes these calls return
				// false without raising; the next lines check that nothing changed.
				Assert.False(Reg.RestoreKey(Root + @"\r", LBad) || Reg.ReplaceKey(Root + @"\r", LBad, LBackup));
				Assert.False(Reg.LoadKey(Root + @"\bad", LBad) || Reg.LoadKey(Root + @"\bad", LBad + ".missing"));
				Assert.False(Reg.KeyExists(Root + @"\bad"));
				Assert.True(Reg.OpenKey(Root + @"\r", false) && Reg.ReadString("s") == "changed" && Reg.KeyExists("sub"));
				// An unknown host fails, while the local machine name succeeds and gives RootKey a
				// new handle through which the same data is still reached.
				Assert.False(Reg.RegistryConnect(@"\\no-such-host"));
				Assert.True(Reg.RegistryConnect(@"\\" + Environment.MachineName));
				Assert.NotEqual(THandleHelper.op_Implicit(0x80000001u), Reg.RootKey);
				Assert.True(Reg.OpenKey(Root + @"\r", false) && Reg.ReadString("s") == "changed");
			}
			finally
			{
				File.Delete(LFile);
				File.Delete(LBackup);
				File.Delete(LBad);
			}
		}

		/// <summary>
		/// Adds a DefaultHandler that Dispatch reaches, and marks the message so the test can tell
		/// it was called.
		/// </summary>
		private class THandledRegistry : TRegistry
		{
			public void DefaultHandler(ref object Message) { Message = "handled " + Message; }
		}

		[Fact]
		public void ClassInformation()
		{
			// The metaclass object stands for TRegistry itself: CreateInstance builds an instance,
			// and ClassType gives the same metaclass back.
			TRegistry.RegistryClass LClass = TRegistry.RegistryClass.Default;
			object LReg = LClass.CreateInstance(), LMessage = 5;
			Assert.Same(LClass, ((TRegistry)LReg).ClassType());
			Assert.Equal("TRegistry", TRegistry.ClassName(LClass));
			// Class name matching ignores case.
			Assert.True(TRegistry.ClassNameIs(LClass, "tregistry"));
			Assert.Equal(typeof(TRegistry), TRegistry.ClassInfo(LClass));
			TClass LParent = TRegistry.ClassParent(LClass);
			// The parent of TRegistry maps to object, and inheritance is checked in one direction
			// only.
			Assert.Equal(typeof(object), TObjectHelper.ClassInfo(LParent));
			Assert.True(TRegistry.InheritsFrom(LClass, LParent) && !TObjectHelper.InheritsFrom(LParent, LClass));
			// Method lookup ignores case, and MethodName gives back the declared spelling.
			Assert.Equal("OpenKey", TRegistry.MethodName(LClass, TRegistry.MethodAddress(LClass, "openkey")));
			Assert.Null(TRegistry.MethodAddress(LClass, "NoSuchMethod"));
			// FieldAddress yields a reflection FieldInfo, found without regard to case.
			Assert.Equal("FCurrentPath", ((FieldInfo)((TRegistry)LReg).FieldAddress("fcurrentpath")).Name);
			((TRegistry)LReg).Dispatch(ref LMessage);
			Assert.Equal(5, LMessage);
			new THandledRegistry().Dispatch(ref LMessage);
			Assert.Equal("handled 5", LMessage);
			TRegistry LOpen = (TRegistry)LReg;
			Assert.True(LOpen.OpenKey(Root, true));
			// LOpen still refers to the same object, and after FreeAndNil clears LReg its key
			// handle is zero, so freeing the object closed its key.
			SysUtils.FreeAndNil(ref LReg);
			Assert.True(LReg == null && LOpen.CurrentKey == IntPtr.Zero);
		}
	}
}
