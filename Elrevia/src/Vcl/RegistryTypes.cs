using System;
using System.Collections.Generic;
using Elrevia.Delphi;

namespace Elrevia.Vcl
{
	public static class THandleHelper
	{
		/// <summary>
		/// Sign-extends through int, as the HKEY constants are on 64-bit: 0x80000001 becomes
		/// 0xFFFFFFFF80000001.
		/// </summary>
		public static IntPtr op_Implicit(uint Value)
		{
			return new IntPtr(unchecked((int)Value));
		}

		public static bool op_Equality(IntPtr Left, long Right)
		{
			return Left.ToInt64() == Right;
		}

		public static bool op_Inequality(IntPtr Left, long Right)
		{
			return Left.ToInt64() != Right;
		}
	}

	/// <summary>
	/// Owns the current key handle of a TRegistry and closes it when finalized.
	/// </summary>
	public class TRegKeyHandle
	{
		public IntPtr Handle { get; set; }
		public bool LazyWrite { get; set; }

		~TRegKeyHandle()
		{
			if (Handle != IntPtr.Zero)
				Elrevia.Vcl.Units.Windows.RegCloseKey(Handle);
		}
	}

	/// <summary>
	/// Key information from RegQueryInfoKey.
	/// </summary>
	public struct TRegKeyInfo
	{
		public uint NumSubKeys;
		public uint MaxSubKeyLen;
		public uint NumValues;
		public uint MaxValueLen;
		public uint MaxDataLen;
		public System.Runtime.InteropServices.ComTypes.FILETIME FileTime;
	}

	/// <summary>
	/// Type and size of a registry value.
	/// </summary>
	public struct TRegDataInfo
	{
		public TRegDataType RegData;
		public uint DataSize;
	}

	/// <summary>
	/// List of strings.
	/// </summary>
	public class TStrings
	{
		protected List<string> FStrings = new List<string>();

		public int Count { get { return FStrings.Count; } }
		public string this[int Index] { get { return FStrings[Index]; } }

		public int Add(string S)
		{
			FStrings.Add(S);
			return FStrings.Count - 1;
		}

		public void Clear()
		{
			FStrings.Clear();
		}

		/// <summary>
		/// Writes one line per string.
		/// </summary>
		public void SaveToFile(string FileName)
		{
			System.IO.File.WriteAllLines(FileName, FStrings);
		}
	}

	public class TStringList : TStrings
	{
	}
}
