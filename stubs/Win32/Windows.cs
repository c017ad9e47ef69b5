// Stands in for the Win32 API (the advapi32 registry calls, kernel32 FormatMessage, user32
// GetSystemMetrics), which these machines lack. The registry calls work on Mono's own
// Microsoft.Win32.Registry, which keeps its keys in files.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;

namespace Elrevia.Vcl.Units
{
	public sealed class Windows
	{
		/// <summary>
		/// An open key: the hive, the path below it and whether the access mask allows writing.
		/// </summary>
		private sealed class TKey
		{
			public RegistryHive Hive;
			public string Path;
			public bool Writable;
		}

		private static readonly Dictionary<long, TKey> FKeys = new Dictionary<long, TKey>();
		private static readonly Dictionary<string, string> FLoaded = new Dictionary<string, string>();
		private static long FLastHandle = 0x1000;

		/// <summary>
		/// The predefined roots 0x80000000 (classes root) to 0x80000005 (current config), sign
		/// extended, and the handles given out by the open and create calls.
		/// </summary>
		private static TKey Find(IntPtr hKey)
		{
			long LValue = hKey.ToInt64();
			TKey LKey;
			if (LValue >= int.MinValue && LValue <= int.MinValue + 5)
				return new TKey { Hive = (RegistryHive)(int)LValue, Path = "", Writable = true };
			lock (FKeys)
				return FKeys.TryGetValue(LValue, out LKey) ? LKey : null;
		}

		private static IntPtr NewHandle(TKey AKey)
		{
			lock (FKeys)
			{
				FLastHandle += 4;
				FKeys.Add(FLastHandle, AKey);
				return new IntPtr(FLastHandle);
			}
		}

		private static string SubPath(TKey AKey, string ASubKey)
		{
			return string.IsNullOrEmpty(ASubKey) ? AKey.Path : (AKey.Path == "" ? ASubKey : AKey.Path + "\\" + ASubKey);
		}

		/// <summary>
		/// Opens the key behind hKey for the length of AWork, so every call sees the store as it is
		/// now. Mono's root keys are shared objects and stay open.
		/// </summary>
		private static int Use(IntPtr hKey, bool AWrite, Func<TKey, RegistryKey, int> AWork)
		{
			TKey LKey = Find(hKey);
			RegistryKey LReg = null;
			if (LKey == null)
				return 6;
			if (AWrite && !LKey.Writable)
				return 5;
			try
			{
				LReg = RegistryKey.OpenBaseKey(LKey.Hive, RegistryView.Default);
				if (LKey.Path != "")
					LReg = LReg.OpenSubKey(LKey.Path, LKey.Writable);
				return (LReg == null) ? 2 : AWork(LKey, LReg);
			}
			catch (Exception E) when (E is UnauthorizedAccessException || E is IOException || E is System.Security.SecurityException)
			{
				return (E is FileNotFoundException) ? 2 : (E is IOException) ? 3 : 5;
			}
			finally
			{
				if (LReg != null && LKey.Path != "")
					LReg.Close();
			}
		}

		/// <summary>
		/// A value as Win32 gives it: the type code and the bytes, strings with their terminator.
		/// </summary>
		private static byte[] ValueData(RegistryKey AKey, string AName, out uint AType)
		{
			object LValue = AKey.GetValue(AName, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
			AType = 0;
			if (LValue == null)
				return null;
			if (LValue is int)
			{
				AType = 4;
				return BitConverter.GetBytes((int)LValue);
			}
			if (LValue is byte[])
			{
				AType = 3;
				return (byte[])LValue;
			}
			AType = (AKey.GetValueKind(AName) == RegistryValueKind.ExpandString) ? 2u : 1u;
			return Elrevia.Delphi.Units.System.PlatformBytesOf(LValue + "\0");
		}

		private static void SetValue(RegistryKey AKey, string AName, uint AType, byte[] AData, int ACount)
		{
			byte[] LData = new byte[ACount];
			if (ACount > 0)
				Array.Copy(AData, LData, ACount);
			if (AType == 1 || AType == 2)
				AKey.SetValue(AName, Elrevia.Delphi.Units.System.PlatformStringOf(LData).TrimEnd('\0'), (AType == 2) ? RegistryValueKind.ExpandString : RegistryValueKind.String);
			else if (AType == 4)
				AKey.SetValue(AName, BitConverter.ToInt32(LData, 0), RegistryValueKind.DWord);
			else
				AKey.SetValue(AName, LData, RegistryValueKind.Binary);
		}

		/// <summary>
		/// The stand-in's own file format: a "[path]" line per key, then one "type base64 name"
		/// line per value.
		/// </summary>
		private static void SaveTo(RegistryKey AKey, string APath, TextWriter AFile)
		{
			uint LType;
			AFile.WriteLine("[" + APath + "]");
			foreach (string LName in AKey.GetValueNames())
			{
				byte[] LData = ValueData(AKey, LName, out LType);
				AFile.WriteLine(LType + " " + Convert.ToBase64String(LData) + " " + LName);
			}
			foreach (string LName in AKey.GetSubKeyNames())
				using (RegistryKey LSub = AKey.OpenSubKey(LName))
					SaveTo(LSub, (APath == "") ? LName : APath + "\\" + LName, AFile);
		}

		private static int SaveFile(RegistryKey AKey, string AFileName)
		{
			using (StreamWriter LFile = new StreamWriter(AFileName))
				SaveTo(AKey, "", LFile);
			return 0;
		}

		/// <summary>
		/// Replaces the values and subkeys of AParent's subkey ASubKey (AParent itself when null,
		/// created when missing) with those of the file. The file is read whole first: one not in
		/// the format gives 1009 and nothing changes.
		/// </summary>
		private static int RestoreFile(RegistryKey AParent, string ASubKey, string AFileName)
		{
			List<Tuple<string, string, uint, byte[]>> LLines = new List<Tuple<string, string, uint, byte[]>>();
			string LPath = null;
			uint LType;
			foreach (string LLine in File.ReadAllLines(AFileName))
			{
				string[] LParts = LLine.Split(new char[] { ' ' }, 3);
				if (LLine.StartsWith("[") && LLine.EndsWith("]"))
					LLines.Add(Tuple.Create(LPath = LLine.Substring(1, LLine.Length - 2), (string)null, 0u, (byte[])null));
				else if (LPath == null || LParts.Length < 3 || !uint.TryParse(LParts[0], out LType))
					return 1009;
				else
					try { LLines.Add(Tuple.Create(LPath, LParts[2], LType, Convert.FromBase64String(LParts[1]))); }
					catch (FormatException) { return 1009; }
			}
			if (LPath == null)
				return 1009;
			RegistryKey LRoot = (ASubKey == null) ? AParent : AParent.CreateSubKey(ASubKey);
			RegistryKey LKey = LRoot;
			foreach (string LName in LRoot.GetSubKeyNames())
				LRoot.DeleteSubKeyTree(LName);
			foreach (string LName in LRoot.GetValueNames())
				LRoot.DeleteValue(LName);
			foreach (Tuple<string, string, uint, byte[]> LLine in LLines)
			{
				if (LLine.Item2 == null)
				{
					if (LKey != LRoot)
						LKey.Close();
					LKey = (LLine.Item1 == "") ? LRoot : LRoot.CreateSubKey(LLine.Item1);
				}
				else
					SetValue(LKey, LLine.Item2, LLine.Item3, LLine.Item4, LLine.Item4.Length);
			}
			if (LKey != LRoot)
				LKey.Close();
			if (LRoot != AParent)
				LRoot.Close();
			return 0;
		}

		private static int NameAt(string[] ANames, uint AIndex, StringBuilder AName, ref uint ALength)
		{
			if (AIndex >= ANames.Length)
				return 259;
			if (ANames[AIndex].Length >= ALength)
				return 234;
			AName.Length = 0;
			AName.Append(ANames[AIndex]);
			ALength = (uint)ANames[AIndex].Length;
			return 0;
		}

		public static int RegCloseKey(IntPtr hKey)
		{
			if (Find(hKey) == null)
				return 6;
			lock (FKeys)
				FKeys.Remove(hKey.ToInt64());
			return 0;
		}

		public static int RegFlushKey(IntPtr hKey)
		{
			return Use(hKey, false, (K, R) => { R.Flush(); return 0; });
		}

		/// <summary>
		/// The key opens for writing when samDesired holds KEY_SET_VALUE or KEY_CREATE_SUB_KEY.
		/// </summary>
		public static int RegOpenKeyEx(IntPtr hKey, string lpSubKey, uint ulOptions, uint samDesired, out IntPtr phkResult)
		{
			TKey LKey = null;
			int LResult = Use(hKey, false, (K, R) =>
			{
				LKey = new TKey { Hive = K.Hive, Path = SubPath(K, lpSubKey), Writable = (samDesired & 6) != 0 };
				using (RegistryKey LSub = R.OpenSubKey(lpSubKey ?? ""))
					return (LSub == null) ? 2 : 0;
			});
			phkResult = (LResult == 0) ? NewHandle(LKey) : IntPtr.Zero;
			return LResult;
		}

		public static int RegCreateKeyEx(IntPtr hKey, string lpSubKey, uint Reserved, IntPtr lpClass, uint dwOptions, uint samDesired, IntPtr lpSecurityAttributes, out IntPtr phkResult, out uint lpdwDisposition)
		{
			uint LDisposition = 2;
			int LResult = Use(hKey, false, (K, R) =>
			{
				using (RegistryKey LSub = R.OpenSubKey(lpSubKey))
					if (LSub == null)
					{
						R.CreateSubKey(lpSubKey).Close();
						LDisposition = 1;
					}
				return 0;
			});
			lpdwDisposition = (LResult == 0) ? LDisposition : 0;
			phkResult = IntPtr.Zero;
			return (LResult == 0) ? RegOpenKeyEx(hKey, lpSubKey, 0, samDesired, out phkResult) : LResult;
		}

		/// <summary>
		/// Deletes one key through any open handle, whatever its access, as Win32 does; a key that
		/// still has subkeys is refused with 5.
		/// </summary>
		public static int RegDeleteKey(IntPtr hKey, string lpSubKey)
		{
			return Use(hKey, false, (K, R) =>
			{
				using (RegistryKey LSub = R.OpenSubKey(lpSubKey))
					if (LSub == null || LSub.SubKeyCount > 0)
						return (LSub == null) ? 2 : 5;
				using (RegistryKey LParent = K.Writable ? null : RegistryKey.OpenBaseKey(K.Hive, RegistryView.Default).OpenSubKey(K.Path, true))
					(LParent ?? R).DeleteSubKey(lpSubKey);
				return 0;
			});
		}

		public static int RegDeleteValue(IntPtr hKey, string lpValueName)
		{
			return Use(hKey, true, (K, R) =>
			{
				if (R.GetValue(lpValueName) == null)
					return 2;
				R.DeleteValue(lpValueName);
				return 0;
			});
		}

		public static int RegEnumKeyEx(IntPtr hKey, uint dwIndex, StringBuilder lpName, ref uint lpcName, IntPtr lpReserved, StringBuilder lpClass, IntPtr lpcClass, IntPtr lpftLastWriteTime)
		{
			string[] LNames = null;
			int LResult = Use(hKey, false, (K, R) => { LNames = R.GetSubKeyNames(); return 0; });
			if (LResult == 0)
				Array.Sort(LNames, StringComparer.OrdinalIgnoreCase);
			return (LResult == 0) ? NameAt(LNames, dwIndex, lpName, ref lpcName) : LResult;
		}

		public static int RegEnumValue(IntPtr hKey, uint dwIndex, StringBuilder lpValueName, ref uint lpcValueName, IntPtr lpReserved, IntPtr lpType, IntPtr lpData, IntPtr lpcbData)
		{
			string[] LNames = null;
			int LResult = Use(hKey, false, (K, R) => { LNames = R.GetValueNames(); return 0; });
			return (LResult == 0) ? NameAt(LNames, dwIndex, lpValueName, ref lpcValueName) : LResult;
		}

		/// <summary>
		/// Counts and longest lengths: names in characters, data in bytes. Mono's registry keeps
		/// no write times, so the file time is left zero.
		/// </summary>
		public static int RegQueryInfoKey(IntPtr hKey, IntPtr lpClass, IntPtr lpcClass, IntPtr lpReserved, ref uint lpcSubKeys, ref uint lpcMaxSubKeyLen, IntPtr lpcMaxClassLen, out uint lpcValues, out uint lpcMaxValueNameLen, out uint lpcMaxValueLen, IntPtr lpcbSecurityDescriptor, out System.Runtime.InteropServices.ComTypes.FILETIME lpftLastWriteTime)
		{
			uint[] LInfo = new uint[5];
			int LResult = Use(hKey, false, (K, R) =>
			{
				uint LType;
				foreach (string LName in R.GetSubKeyNames())
				{
					LInfo[0]++;
					LInfo[1] = Math.Max(LInfo[1], (uint)LName.Length);
				}
				foreach (string LName in R.GetValueNames())
				{
					LInfo[2]++;
					LInfo[3] = Math.Max(LInfo[3], (uint)LName.Length);
					LInfo[4] = Math.Max(LInfo[4], (uint)ValueData(R, LName, out LType).Length);
				}
				return 0;
			});
			if (LResult == 0)
			{
				lpcSubKeys = LInfo[0];
				lpcMaxSubKeyLen = LInfo[1];
			}
			lpcValues = LInfo[2];
			lpcMaxValueNameLen = LInfo[3];
			lpcMaxValueLen = LInfo[4];
			lpftLastWriteTime = default(System.Runtime.InteropServices.ComTypes.FILETIME);
			return LResult;
		}

		/// <summary>
		/// With lpData null only the type and size come back; a buffer smaller than the value
		/// gives 234 and the size needed.
		/// </summary>
		public static int RegQueryValueEx(IntPtr hKey, string lpValueName, IntPtr lpReserved, out uint lpType, byte[] lpData, ref uint lpcbData)
		{
			byte[] LData = null;
			uint LType = 0;
			int LResult = Use(hKey, false, (K, R) => ((LData = ValueData(R, lpValueName, out LType)) == null) ? 2 : 0);
			lpType = LType;
			if (LResult == 0 && lpData != null && lpcbData < LData.Length)
				LResult = 234;
			else if (LResult == 0 && lpData != null)
				Array.Copy(LData, lpData, LData.Length);
			if (LData != null)
				lpcbData = (uint)LData.Length;
			return LResult;
		}

		public static int RegQueryValueEx(IntPtr hKey, string lpValueName, IntPtr lpReserved, out uint lpType, IntPtr lpData, ref uint lpcbData)
		{
			byte[] LBuffer = (lpData == IntPtr.Zero) ? null : new byte[lpcbData];
			int LResult = RegQueryValueEx(hKey, lpValueName, lpReserved, out lpType, LBuffer, ref lpcbData);
			if (LResult == 0 && LBuffer != null)
				Marshal.Copy(LBuffer, 0, lpData, (int)lpcbData);
			return LResult;
		}

		/// <summary>
		/// Types 1 and 2 are text (a trailing terminator is dropped), 4 a 32-bit integer, any
		/// other the bytes as they are.
		/// </summary>
		public static int RegSetValueEx(IntPtr hKey, string lpValueName, int Reserved, uint dwType, byte[] lpData, uint cbData)
		{
			return Use(hKey, true, (K, R) => { SetValue(R, lpValueName, dwType, lpData, (int)cbData); return 0; });
		}

		/// <summary>
		/// Loads the file into a new subkey; RegUnLoadKey writes the subkey back to that file and
		/// removes it.
		/// </summary>
		public static int RegLoadKey(IntPtr hKey, string lpSubKey, string lpFile)
		{
			return Use(hKey, true, (K, R) =>
			{
				int LResult = RestoreFile(R, lpSubKey, lpFile);
				if (LResult == 0)
					lock (FLoaded)
						FLoaded[K.Hive + "\\" + SubPath(K, lpSubKey).ToLowerInvariant()] = lpFile;
				return LResult;
			});
		}

		public static int RegUnLoadKey(IntPtr hKey, string lpSubKey)
		{
			return Use(hKey, true, (K, R) =>
			{
				string LFile, LId = K.Hive + "\\" + SubPath(K, lpSubKey).ToLowerInvariant();
				lock (FLoaded)
					if (!FLoaded.TryGetValue(LId, out LFile))
						return 87;
				using (RegistryKey LSub = R.OpenSubKey(lpSubKey))
					SaveFile(LSub, LFile);
				R.DeleteSubKeyTree(lpSubKey);
				lock (FLoaded)
					FLoaded.Remove(LId);
				return 0;
			});
		}

		/// <summary>
		/// Saves the key to lpOldFile, then restores it from lpNewFile.
		/// </summary>
		public static int RegReplaceKey(IntPtr hKey, string lpSubKey, string lpNewFile, string lpOldFile)
		{
			IntPtr LKey;
			int LResult = RegOpenKeyEx(hKey, lpSubKey, 0, 0xF003F, out LKey);
			if (LResult == 0)
			{
				LResult = File.Exists(lpNewFile) ? RegSaveKey(LKey, lpOldFile, IntPtr.Zero) : 2;
				if (LResult == 0)
					LResult = RegRestoreKey(LKey, lpNewFile, 0);
				RegCloseKey(LKey);
			}
			return LResult;
		}

		public static int RegRestoreKey(IntPtr hKey, string lpFile, uint dwFlags)
		{
			return Use(hKey, true, (K, R) => RestoreFile(R, null, lpFile));
		}

		public static int RegSaveKey(IntPtr hKey, string lpFile, IntPtr lpSecurityAttributes)
		{
			return Use(hKey, false, (K, R) => SaveFile(R, lpFile));
		}

		/// <summary>
		/// Only this machine can be reached (no name, or its own name); any other gives 53.
		/// </summary>
		public static int RegConnectRegistry(string lpMachineName, IntPtr hKey, out IntPtr phkResult)
		{
			TKey LKey = Find(hKey);
			bool LLocal = string.IsNullOrEmpty(lpMachineName) || string.Equals(lpMachineName.TrimStart('\\'), Environment.MachineName, StringComparison.OrdinalIgnoreCase);
			phkResult = (LLocal && LKey != null) ? NewHandle(new TKey { Hive = LKey.Hive, Path = LKey.Path, Writable = LKey.Writable }) : IntPtr.Zero;
			return !LLocal ? 53 : (LKey == null) ? 6 : 0;
		}

		/// <summary>
		/// The text comes from Mono's table of Win32 error messages.
		/// </summary>
		public static int FormatMessage(int dwFlags, IntPtr lpSource, uint dwMessageId, int dwLanguageId, StringBuilder lpBuffer, int nSize, IntPtr Arguments)
		{
			string LText = new Win32Exception((int)dwMessageId).Message;
			if (LText.Length >= nSize)
				LText = LText.Substring(0, nSize - 1);
			lpBuffer.Length = 0;
			lpBuffer.Append(LText);
			return LText.Length;
		}

		/// <summary>
		/// Asked only for SM_MIDEASTENABLED and SM_DBCSENABLED; this host has neither system.
		/// </summary>
		public static int GetSystemMetrics(int nIndex)
		{
			return 0;
		}
	}
}
