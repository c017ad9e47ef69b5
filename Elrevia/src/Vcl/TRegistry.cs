/*
 * Wraps the Win32 registry API in a Delphi-style object that keeps one open current key beneath a
 * root key, and reads, writes, lists, copies and deletes keys and values through it. A key path is
 * relative to the current key unless IsRelative says otherwise; an absolute path loses its leading
 * delimiter and uses RootKey as its base, and GetBaseKey makes that choice for opens, creates,
 * deletes and replaces. The typed Read and Write methods all go through GetData and PutData, which
 * act on CurrentKey and raise ERegistryException when the API call fails. DeleteKey and the
 * private CopyValue, CopyValues and CopyKeys helpers swap the current handle with SetCurrentKey
 * and restore it in finally blocks, so that methods built around CurrentKey can work on other open
 * handles. A nested RegistryClass metaclass and the TObjectHelper wrappers give the type Delphi
 * class-reference behaviour.
 */
using System.Runtime.InteropServices;
using System;
using System.Text;
using System.Security.Permissions;
using System.ComponentModel;
using Elrevia.Delphi;
using Elrevia.Vcl;

namespace Elrevia.Vcl {
    /// <summary>
    /// One instance holds at most one open current key at a time, and it owns that handle:
    /// CloseKey, ChangeKey and Dispose release it. Callers should dispose the object or call
    /// CloseKey when they are done with it.
    /// </summary>
    [TUnitName("Elrevia.Vcl.Registry")]

    [System.Security.Permissions.RegistryPermissionAttribute(SecurityAction.LinkDemand, Unrestricted=true)]
    public class TRegistry : System.IDisposable {

        /// <summary>
        /// Holds the open handle of the current key together with the LazyWrite flag. A zero handle
        /// means that no key is open.
        /// </summary>
        internal Elrevia.Vcl.TRegKeyHandle FCurrentKey;
        /// <summary>
        /// Base key for absolute paths, and for relative paths while no current key is open. It is
        /// closed by this object only when FCloseRootKey is set.
        /// </summary>
        internal System.IntPtr FRootKey;
        /// <summary>
        /// Path of the current key as OpenKey and OpenKeyReadOnly built it. CloseKey resets it to
        /// empty.
        /// </summary>
        internal string FCurrentPath;
        /// <summary>
        /// Set only by RegistryConnect, because a handle from RegConnectRegistry must be closed by
        /// its owner. It is cleared whenever that handle is closed.
        /// </summary>
        internal Boolean FCloseRootKey;
        /// <summary>
        /// Access mask passed to RegOpenKeyEx by GetKey and OpenKey, and to RegCreateKeyEx by
        /// OpenKey. OpenKeyReadOnly overwrites it with the mask that actually succeeded.
        /// </summary>
        internal uint FAccess;
        protected internal Boolean FDisposed;

        [return: THandle]
        internal System.IntPtr GetCurrentKey() {
            // Returns zero when no key is open, which is the test used throughout the class.
            return FCurrentKey.Handle;
        }

        internal Boolean GetLazyWrite() {
            return FCurrentKey.LazyWrite;

        }

        internal void SetLazyWrite(Boolean Value) {
            // The flag lives on the key wrapper, so it survives CloseKey and ChangeKey and still
            // applies to keys opened later.
            FCurrentKey.LazyWrite = Value;
        }

        internal void SetRootKey([THandle] System.IntPtr Value) {
            // Assigning the same handle again does nothing, so the current key stays open.
            if (RootKey != Value) {
                // A root obtained through RegistryConnect is closed before it is replaced; a
                // predefined root is never closed here.
                if (FCloseRootKey) {
                    Elrevia.Vcl.Units.Windows.RegCloseKey(RootKey);
                    FCloseRootKey = false;
                }
                FRootKey = Value;
                // The current key was opened beneath the old root, so it is closed to keep
                // CurrentKey and CurrentPath consistent with the new root.
                CloseKey();
            }
        }

        protected internal void ChangeKey([THandle] System.IntPtr Value, [System.Runtime.InteropServices.In] String Path) {
            // Closes the previous handle, and flushes it if LazyWrite is off, before taking
            // ownership of Value. Because CloseKey empties FCurrentPath, Path must be computed by
            // the caller before this call.
            CloseKey();
            FCurrentKey.Handle = Value;
            FCurrentPath = Path;
        }

        [return: THandle]
        protected internal System.IntPtr GetBaseKey(Boolean Relative) {
            System.IntPtr Result;
            // Example: with a key open and Relative true the result is CurrentKey; with no key
            // open, or for an absolute path, the result is RootKey.
            if ( (THandleHelper.op_Equality(CurrentKey, 0L)) || (!Relative)) {
                Result = RootKey;
            } else {
                Result = CurrentKey;
            }
            return Result;
        }

        protected internal int GetData([System.Runtime.InteropServices.In] String Name, byte[] Buffer, uint BufSize, ref TRegDataType RegData) {
            int Result;
            uint DataType;
            // On entry BufSize is the buffer capacity, and on success it holds the number of bytes
            // written. A value larger than the buffer, or one that does not exist, makes the query
            // fail, and that failure becomes an exception.
            if (Elrevia.Vcl.Units.Windows.RegQueryValueEx(CurrentKey, Name, System.IntPtr.Zero, out DataType, Buffer, ref BufSize) != 0) {
                throw (ERegistryException) (ERegistryException.CreateFmt(ERegistryException.MetaClass.Instance, Elrevia.Delphi.Units.System.LoadResString(typeof(Elrevia.Vcl.Units.RTLConsts), "Elrevia.Vcl.RTLConsts:SRegGetDataFailed"), new object[]{ Name }));
            }
            // The returned byte count can be smaller than the buffer. Callers such as ReadFloat
            // compare it with the size they expect.
            Result = (int) (BufSize);
            // Converts the raw Win32 type code to the TRegDataType enumeration that the typed
            // readers check.
            RegData = Elrevia.Vcl.Units.Registry.DataTypeToRegData((int) DataType);
            return Result;
        }

        [return: THandle]
        protected internal System.IntPtr GetKey([System.Runtime.InteropServices.In] String Key) {
            System.IntPtr Result;
            Boolean Relative;
            String LocalKey;
            LocalKey = Key;
            // IsRelative decides both the base handle and whether the first character has to be
            // removed.
            Relative = Elrevia.Vcl.Units.Registry.IsRelative(LocalKey);
            // Absolute paths have their leading delimiter deleted before use and are opened against RootKey, whatever key
            // is current.
            if (!Relative) {
                Elrevia.Delphi.Units.System.Delete(ref LocalKey, 1, 1);
            }
            // The returned handle belongs to the caller, who must close it with RegCloseKey.
            // Callers treat a zero result as a failed open.
            Result = System.IntPtr.Zero;
            // The API return code is ignored here; success is judged only from the handle the call
            // leaves in Result.
            Elrevia.Vcl.Units.Windows.RegOpenKeyEx(GetBaseKey(Relative), LocalKey, 0, FAccess, out Result);
            return Result;

        }

        protected internal void PutData([System.Runtime.InteropServices.In] String Name, byte[] Buffer, int BufSize, TRegDataType RegData) {
            int DataType;
            // The write stores the type code derived from RegData next to the bytes, which is why
            // the readers can later reject values of the wrong kind.
            DataType = Elrevia.Vcl.Units.Registry.RegDataToDataType(RegData);
            // Writes to CurrentKey. A nonzero status raises ERegistryException with the value
            // name, so no Write method returns a failure flag.
            if (Elrevia.Vcl.Units.Windows.RegSetValueEx(CurrentKey, Name, 0, (uint) (DataType), Buffer, (uint) (BufSize)) != 0) {
                throw (ERegistryException) (ERegistryException.CreateFmt(ERegistryException.MetaClass.Instance, Elrevia.Delphi.Units.System.LoadResString(typeof(Elrevia.Vcl.Units.RTLConsts), "Elrevia.Vcl.RTLConsts:SRegSetDataFailed"), new object[]{ Name }));
            }

        }

        protected internal void SetCurrentKey([THandle] System.IntPtr Value) {
            // Swaps the handle without closing the old one and without touching CurrentPath.
            // Callers keep the old handle and restore it, usually in a finally block.
            FCurrentKey.Handle = Value;
        }


        public TRegistry() 
  : base() {
            // The key wrapper must exist before RootKey and LazyWrite are assigned, because both
            // setters go through it.
            FCurrentKey = new TRegKeyHandle();
            // The root is set through the property, so SetRootKey runs and calls CloseKey on the
            // still empty wrapper, which does nothing.
            this.RootKey = THandleHelper.op_Implicit(2147483649);
            this.FAccess = 983103;
            // With LazyWrite on, CloseKey skips RegFlushKey and leaves flushing to the system.
            this.LazyWrite = true;
        }

        public TRegistry(uint AAccess) 
  : this() {
            // Runs after the parameterless constructor, so only the access mask differs from the
            // defaults.
            FAccess = AAccess;
        }

        /// <summary>
        /// Safe to call more than once; only the first call closes the key, and the root key when
        /// RegistryConnect opened it.
        /// </summary>
        public virtual void Dispose() {
            if (!this.FDisposed) {
                // Closes the current key before the root, mirroring the order used in SetRootKey.
                CloseKey();
                if (FCloseRootKey) {
                    Elrevia.Vcl.Units.Windows.RegCloseKey(RootKey);
                    FCloseRootKey = false;
                }
                // Suppresses finalization of the key wrapper object, since its handle has just
                // been closed here.
                System.GC.SuppressFinalize(FCurrentKey);
                this.FDisposed = true;
            }

        }

        public void CloseKey() {
            // With no key open this is a no-op, so CloseKey may be called repeatedly.
            if (THandleHelper.op_Inequality(CurrentKey, 0L)) {
                // Flushes only when LazyWrite is off, so the key's changes are committed to
                // storage before the handle goes away.
                if (!this.LazyWrite) {
                    Elrevia.Vcl.Units.Windows.RegFlushKey(CurrentKey);
                }
                Elrevia.Vcl.Units.Windows.RegCloseKey(CurrentKey);
                FCurrentKey.Handle = System.IntPtr.Zero;
                // The path is cleared together with the handle, which keeps CurrentPath empty
                // whenever CurrentKey is zero.
                this.FCurrentPath = "";
            }
        }

        public Boolean CreateKey([System.Runtime.InteropServices.In] String Key) {
            Boolean Result;
            System.IntPtr NewKey;
            Boolean Relative;
            String LocalKey;
            NewKey = System.IntPtr.Zero;
            LocalKey = Key;
            // The key is created beneath the base chosen by GetBaseKey. The current key and
            // CurrentPath stay as they are.
            Relative = Elrevia.Vcl.Units.Registry.IsRelative(LocalKey);
            if (!Relative) {
                Elrevia.Delphi.Units.System.Delete(ref LocalKey, 1, 1);
            }
            uint Disposition;
            // Uses its own fixed access value rather than FAccess, so the Access setting has no
            // effect on creation. The Disposition output is ignored, so creating a key that
            // already exists also counts as success.
            Result = (Elrevia.Vcl.Units.Windows.RegCreateKeyEx(GetBaseKey(Relative), LocalKey, 0, System.IntPtr.Zero, 0, 983103, System.IntPtr.Zero, out NewKey, out Disposition) == 0);
            if (Result) {
                // The new handle is closed at once; callers that need it open it again through
                // GetKey or OpenKey.
                Elrevia.Vcl.Units.Windows.RegCloseKey(NewKey);
            } else {
                // Failure raises an exception, so the method returns false only in theory and in
                // practice returns true or throws.
                throw (ERegistryException) (ERegistryException.CreateFmt(ERegistryException.MetaClass.Instance, Elrevia.Delphi.Units.System.LoadResString(typeof(Elrevia.Vcl.Units.RTLConsts), "Elrevia.Vcl.RTLConsts:SRegCreateFailed"), new object[]{ Key }));
            }
            return Result;
        }

        public Boolean DeleteKey([System.Runtime.InteropServices.In] String Key) {
            int I;
            Boolean Relative;
            String LocalKey;
            System.Text.StringBuilder Name;
            System.IntPtr OldKey;
            System.IntPtr ChildKey;
            TRegKeyInfo Info = default(TRegKeyInfo);
            uint Len;
            LocalKey = Key;
            Relative = Elrevia.Vcl.Units.Registry.IsRelative(LocalKey);
            if (!Relative) {
                Elrevia.Delphi.Units.System.Delete(ref LocalKey, 1, 1);
            }
            OldKey = CurrentKey;
            // The child is opened with the original Key, so GetKey performs its own relative or
            // absolute resolution.
            ChildKey = GetKey(Key);
            if (THandleHelper.op_Inequality(ChildKey, 0L)) {
                try {
                    // Makes the child current, so that GetKeyInfo and the recursive DeleteKey
                    // calls below resolve names beneath it.
                    SetCurrentKey(ChildKey);
                    if (GetKeyInfo(ref Info)) {
                        // One extra character leaves room for the terminator that RegEnumKeyEx
                        // writes.
                        Name = new System.Text.StringBuilder((int) (Info.MaxSubKeyLen + 1));
                        // Enumerates from the last index down to zero, so deleting a subkey never
                        // shifts the index of one not yet visited. Example: with three subkeys it
                        // visits 2, 1 and 0.
                        I = (int) (Info.NumSubKeys - 1);
                        if (I >= 0) {
                            do {
                                // Len is reset on each pass because RegEnumKeyEx overwrites it
                                // with the length of the name it returned.
                                Len = (uint) (Name.Capacity);
                                if (Elrevia.Vcl.Units.Windows.RegEnumKeyEx(ChildKey, (uint) (I), Name, ref Len, System.IntPtr.Zero, null, System.IntPtr.Zero, System.IntPtr.Zero) == 0) {
                                    // The name is relative and is resolved against the child set
                                    // above. Each recursion deletes a whole subtree before that
                                    // subkey itself is removed.
                                    DeleteKey(Name.ToString());
                                }
                                I -= 1;
                            } while (I != -1);
                        }
                    }
                } finally {
                    // Restores the caller's current key and closes the child, even if a recursive
                    // delete throws, before the final RegDeleteKey.
                    SetCurrentKey(OldKey);
                    Elrevia.Vcl.Units.Windows.RegCloseKey(ChildKey);
                }
            }
            // Runs even when the child could not be opened, so the result still reflects whether
            // RegDeleteKey removed the key.
            return (Elrevia.Vcl.Units.Windows.RegDeleteKey(GetBaseKey(Relative), LocalKey) == 0);
        }

        public Boolean DeleteValue([System.Runtime.InteropServices.In] String Name) {
            // Acts on CurrentKey. An empty Name refers to the key's default value.
            return (Elrevia.Vcl.Units.Windows.RegDeleteValue(CurrentKey, Name) == 0);
        }

        public Boolean GetDataInfo([System.Runtime.InteropServices.In] String ValueName, ref TRegDataInfo Value) {
            Boolean Result;
            uint DataType;
            // Passing no data buffer makes RegQueryValueEx report only the type and the byte size.
            // For a missing value this returns false and still sets Value.RegData from whatever
            // DataType came back.
            Result = (Elrevia.Vcl.Units.Windows.RegQueryValueEx(CurrentKey, ValueName, System.IntPtr.Zero, out DataType, System.IntPtr.Zero, ref Value.DataSize) == 0);
            Value.RegData = Elrevia.Vcl.Units.Registry.DataTypeToRegData((int) DataType);
            return Result;
        }

        public int GetDataSize([System.Runtime.InteropServices.In] String ValueName) {
            int Result;
            TRegDataInfo Info = default(TRegDataInfo);
            if (GetDataInfo(ValueName, ref Info)) {
                // The size is in bytes and, for string values, includes the terminator.
                Result = (int) (Info.DataSize);
            } else {
                // -1 marks a missing value, so that it can be told apart from an existing value of
                // size zero.
                Result = -1;
            }
            return Result;
        }

        public TRegDataType GetDataType([System.Runtime.InteropServices.In] String ValueName) {
            TRegDataType Result;
            TRegDataInfo Info = default(TRegDataInfo);
            if (GetDataInfo(ValueName, ref Info)) {
                Result = Info.RegData;
            } else {
                // rdUnknown is returned for a missing value.
                Result = TRegDataType.rdUnknown;
            }
            return Result;
        }

        public Boolean GetKeyInfo(ref TRegKeyInfo Value) {
            Boolean Result;
            // Fills the subkey and value counts and the longest name and data lengths of
            // CurrentKey. The class uses these to size its enumeration buffers.
            Result = (Elrevia.Vcl.Units.Windows.RegQueryInfoKey(CurrentKey, System.IntPtr.Zero, System.IntPtr.Zero, System.IntPtr.Zero, ref Value.NumSubKeys, ref Value.MaxSubKeyLen, System.IntPtr.Zero, out Value.NumValues, out Value.MaxValueLen, out Value.MaxDataLen, System.IntPtr.Zero, out Value.FileTime) == 0);
            // When SysLocale.FarEast is set and Win32Platform equals 2, both maximum name lengths
            // are doubled. For example, a reported MaxSubKeyLen of 10 becomes 20, and buffers
            // sized from it get a capacity of 21.
            if (Elrevia.Vcl.Units.SysUtils.SysLocale.FarEast && (Elrevia.Vcl.Units.SysUtils.Win32Platform == 2)) {
                Value.MaxSubKeyLen = Value.MaxSubKeyLen + Value.MaxSubKeyLen;
                Value.MaxValueLen = Value.MaxValueLen + Value.MaxValueLen;
            }
            return Result;
        }

        public void GetKeyNames(TStrings Strings) {
            System.Text.StringBuilder S;
            int I;
            int _stop;
            uint Len;
            TRegKeyInfo Info = default(TRegKeyInfo);
            // The list is cleared first, so an unreadable key leaves it empty rather than holding
            // stale names.
            Strings.Clear();

            if (GetKeyInfo(ref Info)) {
                S = new System.Text.StringBuilder((int) (Info.MaxSubKeyLen + 1));

                // Ascending loop from 0 to NumSubKeys - 1. When the count is zero, _stop is -1 and
                // the body never runs.
                _stop = (int) (Info.NumSubKeys - 1);
                I = 0;
                if (_stop >= I) {
                    _stop++;
                    do {
                        Len = (uint) (S.Capacity);
                        // The status is not checked, so whatever the buffer holds after the call
                        // is added for every index.
                        Elrevia.Vcl.Units.Windows.RegEnumKeyEx(CurrentKey, (uint) (I), S, ref Len, System.IntPtr.Zero, null, System.IntPtr.Zero, System.IntPtr.Zero);
                        Strings.Add(S.ToString());
                        I += 1;
                    } while (I != _stop);
                }
            }
        }

        public void GetValueNames(TStrings Strings) {
            System.Text.StringBuilder S;
            int I;
            int _stop;
            uint Len;
            TRegKeyInfo Info = default(TRegKeyInfo);
            Strings.Clear();

            if (GetKeyInfo(ref Info)) {
                // Sized from MaxValueLen plus one for the terminator. Value names are read here,
                // not value data.
                S = new System.Text.StringBuilder((int) (Info.MaxValueLen + 1));

                _stop = (int) (Info.NumValues - 1);
                I = 0;
                if (_stop >= I) {
                    _stop++;
                    do {
                        Len = (uint) (S.Capacity);
                        // Reads only the name at index I; the type and data outputs are passed as
                        // zero.
                        Elrevia.Vcl.Units.Windows.RegEnumValue(CurrentKey, (uint) (I), S, ref Len, System.IntPtr.Zero, System.IntPtr.Zero, System.IntPtr.Zero, System.IntPtr.Zero);
                        Strings.Add(S.ToString());
                        I += 1;
                    } while (I != _stop);
                }
            }
        }

        public Boolean HasSubKeys() {
            TRegKeyInfo Info = default(TRegKeyInfo);
            // Returns false both when the key has no subkeys and when its information cannot be
            // read.
            return ((GetKeyInfo(ref Info)) && (Info.NumSubKeys > 0));
        }

        public Boolean KeyExists([System.Runtime.InteropServices.In] String Key) {
            Boolean Result;
            uint SaveAccess;
            System.IntPtr TmpKey;
            SaveAccess = FAccess;
            try {
                // Temporarily opens with a narrower fixed mask, keeping only the bits of the saved
                // access that are selected by 768. The key can then be probed without the full
                // access rights.
                FAccess = 131081 | (SaveAccess & 768);
                TmpKey = GetKey(Key);
                if (THandleHelper.op_Inequality(TmpKey, 0L)) {
                    // The probe handle is closed at once; only whether it was non-zero is kept.
                    Elrevia.Vcl.Units.Windows.RegCloseKey(TmpKey);
                }
                Result = (THandleHelper.op_Inequality(TmpKey, 0L));
            } finally {
                // The finally block restores the caller's access mask even if GetKey throws.
                FAccess = SaveAccess;
            }
            return Result;
        }

        public Boolean LoadKey([System.Runtime.InteropServices.In] String Key, [System.Runtime.InteropServices.In] String FileName) {
            String LocalKey;
            LocalKey = Key;
            if (!Elrevia.Vcl.Units.Registry.IsRelative(LocalKey)) {
                Elrevia.Delphi.Units.System.Delete(ref LocalKey, 1, 1);
            }
            // Always loads beneath RootKey, whatever key is current. The leading delimiter is
            // dropped only to form the subkey name.
            return (Elrevia.Vcl.Units.Windows.RegLoadKey(RootKey, LocalKey, FileName) == 0);
        }

        public void MoveKey([System.Runtime.InteropServices.In] String OldName, [System.Runtime.InteropServices.In] String NewName, Boolean Delete) {
            System.IntPtr OldKey;
            System.IntPtr NewKey;
            // Nothing happens if the source is missing or the target already exists, so an
            // existing key is never overwritten.
            if (KeyExists(OldName) && (!KeyExists(NewName))) {
                // Both keys are resolved through GetKey, so relative names are taken beneath the
                // current key when one is open.
                OldKey = GetKey(OldName);
                if (THandleHelper.op_Inequality(OldKey, 0L)) {
                    try {
                        CreateKey(NewName);
                        NewKey = GetKey(NewName);
                        if (THandleHelper.op_Inequality(NewKey, 0L)) {
                            try {
                                // Values are copied before subkeys. Each helper sets and restores
                                // CurrentKey itself, so this object's current key is unchanged
                                // afterwards.
                                CopyValues(this, OldKey, NewKey);
                                CopyKeys(this, OldKey, NewKey);
                                if (Delete) {
                                    // The source is deleted while OldKey is still open; that
                                    // handle is closed only in the outer finally block.
                                    DeleteKey(OldName);
                                }
                            } finally {
                                Elrevia.Vcl.Units.Windows.RegCloseKey(NewKey);
                            }
                        }
                    } finally {
                        Elrevia.Vcl.Units.Windows.RegCloseKey(OldKey);
                    }
                }
            }
        }

        public Boolean OpenKey([System.Runtime.InteropServices.In] String Key, Boolean CanCreate) {
            Boolean Result;
            Boolean Relative;
            System.IntPtr TempKey;
            String LocalKey;
            uint Disp;
            LocalKey = Key;
            Relative = Elrevia.Vcl.Units.Registry.IsRelative(LocalKey);
            if (!Relative) {
                Elrevia.Delphi.Units.System.Delete(ref LocalKey, 1, 1);
            }
            TempKey = System.IntPtr.Zero;
            // An empty name with CanCreate set is opened instead of created, which reopens the
            // base key itself as a new handle.
            if ( (!CanCreate) || (Elrevia.Delphi.Units.System.CompareStrings(LocalKey, "") == 0)) {
                Result = (Elrevia.Vcl.Units.Windows.RegOpenKeyEx(GetBaseKey(Relative), LocalKey, 0, FAccess, out TempKey) == 0);
            } else {
                // Unlike CreateKey, this uses FAccess, so the handle that becomes current carries
                // the configured rights.
                Result = (Elrevia.Vcl.Units.Windows.RegCreateKeyEx(GetBaseKey(Relative), LocalKey, 0, System.IntPtr.Zero, 0, FAccess, System.IntPtr.Zero, out TempKey, out Disp) == 0);
            }
            if (Result) {
                // The path is built before ChangeKey because ChangeKey clears CurrentPath.
                // Example: CurrentPath A with relative key B gives A\B; an absolute \C gives C.
                if (((THandleHelper.op_Inequality(CurrentKey, 0L)) && Relative)) {
                    LocalKey = CurrentPath + "\\" + LocalKey;
                }
                // Only on success is the old key closed and replaced. On failure the previous
                // current key and path stay as they were.
                ChangeKey(TempKey, LocalKey);
            }
            return Result;
        }

        public Boolean OpenKeyReadOnly([System.Runtime.InteropServices.In] String Key) {
            Boolean Result;
            Boolean Relative;
            uint Access;
            String LocalKey;
            System.IntPtr TempKey;
            LocalKey = Key;
            Relative = Elrevia.Vcl.Units.Registry.IsRelative(LocalKey);
            if (!Relative) {
                Elrevia.Delphi.Units.System.Delete(ref LocalKey, 1, 1);
            }
            TempKey = System.IntPtr.Zero;
            // Keeps only the bits of FAccess selected by 768, so they carry over into each of the
            // three attempts below.
            Access = FAccess & 768;
            // First of three attempts, each with a narrower fixed mask. The first mask that the
            // API accepts is used.
            Result = (Elrevia.Vcl.Units.Windows.RegOpenKeyEx(GetBaseKey(Relative), LocalKey, 0, 131097 | Access, out TempKey) == 0);
            if (Result) {
                // The granted mask replaces FAccess, so later GetKey, KeyExists and OpenKey calls
                // use it too until Access is set again.
                FAccess = 131097 | Access;
                if (((THandleHelper.op_Inequality(CurrentKey, 0L)) && Relative)) {
                    LocalKey = CurrentPath + "\\" + LocalKey;
                }
                ChangeKey(TempKey, LocalKey);
            } else {
                Result = (Elrevia.Vcl.Units.Windows.RegOpenKeyEx(GetBaseKey(Relative), LocalKey, 0, 131081 | Access, out TempKey) == 0);
                if (Result) {
                    FAccess = 131081 | Access;
                    if (((THandleHelper.op_Inequality(CurrentKey, 0L)) && Relative)) {
                        LocalKey = CurrentPath + "\\" + LocalKey;
                    }
                    ChangeKey(TempKey, LocalKey);
                } else {
                    // Last attempt, with the narrowest mask. If it fails too, FAccess, CurrentKey
                    // and CurrentPath are left unchanged and the result is false.
                    Result = (Elrevia.Vcl.Units.Windows.RegOpenKeyEx(GetBaseKey(Relative), LocalKey, 0, 1 | Access, out TempKey) == 0);
                    if (Result) {
                        FAccess = 1 | Access;
                        if (((THandleHelper.op_Inequality(CurrentKey, 0L)) && Relative)) {
                            LocalKey = CurrentPath + "\\" + LocalKey;
                        }
                        ChangeKey(TempKey, LocalKey);
                    }
                }
            }
            return Result;
        }

        public Elrevia.Delphi.Currency ReadCurrency([System.Runtime.InteropServices.In] String Name) {
            Elrevia.Delphi.Currency Result;
            int Len;
            byte[] buffer = new byte[8];
            TRegDataType RegData = default(TRegDataType);
           
            // A value larger than 8 bytes makes GetData throw; a smaller one returns its length,
            // which is checked below.
            Len = GetData(Name, buffer, 8, ref RegData);
            // The bytes are converted before the type check. ReadError decides what happens to a
            // mismatch.
            Result = Elrevia.Delphi.Currency.FromBytes(buffer);
           
            // Only an 8-byte binary value counts as valid, which matches the bytes WriteCurrency
            // stores.
            if ((RegData != TRegDataType.rdBinary) || (Len != 8)) {
                Elrevia.Vcl.Units.Registry.ReadError(Name);
            }
            return Result;
        }

        public int ReadBinaryData([System.Runtime.InteropServices.In] String Name, byte[] Buffer, int BufSize) {
            int Result;
            TRegDataInfo Info = default(TRegDataInfo);
            TRegDataType RegData = default(TRegDataType);
            // A missing value returns 0 without any error and without touching Buffer.
            if (GetDataInfo(Name, ref Info)) {
                Result = (int) (Info.DataSize);
                RegData = Info.RegData;
                // Accepts a binary value, or one whose type maps to ordinal 0, provided it fits.
                // Example: a 16-byte value with BufSize 8 goes to ReadError.
                if ( ( (RegData == TRegDataType.rdBinary) || (((byte) (RegData)) == 0)) && (Result <= BufSize)) {
                    // The value's own size is requested, not BufSize, so Buffer may be larger than
                    // the data and only the first Result bytes are filled.
                    GetData(Name, Buffer, (uint) (Result), ref RegData);
                } else {
                    Elrevia.Vcl.Units.Registry.ReadError(Name);
                }
            } else {
                Result = 0;
            }
            return Result;

        }

        public Boolean ReadBool([System.Runtime.InteropServices.In] String Name) {
            // Any non-zero integer counts as true. WriteBool stores 1 or 0.
            return ((ReadInteger(Name)) != 0);
        }

        public Elrevia.Delphi.TDateTime ReadDate([System.Runtime.InteropServices.In] String Name) {
            return ReadDateTime(Name);
        }

        public Elrevia.Delphi.TDateTime ReadDateTime([System.Runtime.InteropServices.In] String Name) {
            Elrevia.Delphi.TDateTime Result;
            // Dates and times are stored as the float value of TDateTime, so ReadDate and ReadTime
            // return the same full value without dropping either part.
            Result = (Elrevia.Delphi.TDateTime) (ReadFloat(Name));
           
            return Result;
        }

        public double ReadFloat([System.Runtime.InteropServices.In] String Name) {
            double Result;
            int Len;
            byte[] buffer = new byte[8];
            TRegDataType RegData = default(TRegDataType);
           
            Len = GetData(Name, buffer, 8, ref RegData);
            // Converted with BitConverter in host byte order, which is the order WriteFloat
            // produced.
            Result = System.BitConverter.ToDouble(buffer,0);
            // Requires exactly 8 bytes of binary data; integer and string values are rejected
            // through ReadError.
            if ((RegData != TRegDataType.rdBinary) || (Len != 8)) {
                Elrevia.Vcl.Units.Registry.ReadError(Name);
            }
            return Result;
        }

        public int ReadInteger([System.Runtime.InteropServices.In] String Name) {
            int Result;
            byte[] buffer = new byte[4];
            TRegDataType RegData = default(TRegDataType);
            // The byte count is not checked here; only the type is. A value longer than 4 bytes
            // already makes GetData throw.
            GetData(Name, buffer, 4, ref RegData);
            Result = System.BitConverter.ToInt32(buffer,0);
            if (RegData != TRegDataType.rdInteger) {
                Elrevia.Vcl.Units.Registry.ReadError(Name);
            }
            return Result;
        }

        public String ReadString([System.Runtime.InteropServices.In] String Name) {
            String Result = null;
            int Len;
            byte[] buffer;
            TRegDataType RegData = default(TRegDataType);
            // A missing value gives -1 and an empty one gives 0, and both yield an empty string
            // without raising anything.
            Len = GetDataSize(Name);
            if (Len > 0) {
                buffer = new byte[Len];
                GetData(Name, buffer, (uint) (Len), ref RegData);
                // Both plain and expandable strings are accepted. Environment references in an
                // expandable string are returned unexpanded.
                if ((RegData == TRegDataType.rdString) || (RegData == TRegDataType.rdExpandString)) {
                    // Drops one terminator of the platform character size. Example: 12 bytes with
                    // a char size of 2 leave 10 bytes, which is five characters.
                    int TextLen = Len - System.Runtime.InteropServices.Marshal.SystemDefaultCharSize;
                    // Clamped so that a value shorter than one character gives an empty array and
                    // not a negative length.
                    if (TextLen < 0) TextLen = 0;
                    byte[] Text = new byte[TextLen];
                    System.Array.Copy(buffer, Text, TextLen);
                    buffer = Text;
                    Result = Elrevia.Delphi.Units.System.PlatformStringOf(buffer);
                } else {
                    Elrevia.Vcl.Units.Registry.ReadError(Name);
                }
            } else Result = "";
            return Result;
        }

        public Elrevia.Delphi.TDateTime ReadTime([System.Runtime.InteropServices.In] String Name) {
            return ReadDateTime(Name);
        }

        public Boolean RegistryConnect([System.Runtime.InteropServices.In] String UNCName) {
            Boolean Result;
            System.IntPtr TempKey;
            // Connects to the hive on the named machine that matches the current RootKey, so
            // RootKey must be set to the wanted predefined key first.
            Result = (Elrevia.Vcl.Units.Windows.RegConnectRegistry(UNCName, RootKey, out TempKey) == 0);
            if (Result) {
                // Assigned through SetRootKey, which closes any earlier remote root. FCloseRootKey
                // is set only afterwards, so that setter does not close the new handle.
                RootKey = TempKey;
                FCloseRootKey = true;
            }
            return Result;
        }

        public void RenameValue([System.Runtime.InteropServices.In] String OldName, [System.Runtime.InteropServices.In] String NewName) {
            int Len;
            TRegDataType DataType = default(TRegDataType);
            System.Byte[] buffer = default(System.Byte[]);
            // Renames only when the old value exists and the new one does not.
            if (ValueExists(OldName) && (!ValueExists(NewName))) {
                Len = GetDataSize(OldName);
                // Values with zero-length data are left unrenamed, because GetDataSize returns 0
                // for them.
                if (Len > 0) {
                    buffer = new byte[Len];
                    // The original type comes back through DataType and is written again with the
                    // data.
                    Len = GetData(OldName, buffer, (uint) (Len), ref DataType);
                    // The old value is deleted before the new one is written, and both act on
                    // CurrentKey.
                    DeleteValue(OldName);
                    PutData(NewName, buffer, Len, DataType);
                }
            }
        }

        public Boolean ReplaceKey([System.Runtime.InteropServices.In] String Key, [System.Runtime.InteropServices.In] String FileName, [System.Runtime.InteropServices.In] String BackUpFileName) {
            Boolean Relative;
            String LocalKey;
            LocalKey = Key;
            Relative = Elrevia.Vcl.Units.Registry.IsRelative(LocalKey);
            if (!Relative) {
                Elrevia.Delphi.Units.System.Delete(ref LocalKey, 1, 1);
            }
            // Unlike LoadKey and UnLoadKey, the base follows GetBaseKey, so relative names go
            // beneath the current key.
            return (Elrevia.Vcl.Units.Windows.RegReplaceKey(GetBaseKey(Relative), LocalKey, FileName, BackUpFileName) == 0);
        }

        public Boolean RestoreKey([System.Runtime.InteropServices.In] String Key, [System.Runtime.InteropServices.In] String FileName) {
            Boolean Result;
            System.IntPtr TempKey;
            Result = false;
            // Opened with FAccess, so the restore is limited by the rights that mask grants. An
            // unopenable key gives false without raising.
            TempKey = GetKey(Key);
            if (THandleHelper.op_Inequality(TempKey, 0L)) {
                try {
                    // The flags argument 0 is passed straight to RegRestoreKey.
                    Result = (Elrevia.Vcl.Units.Windows.RegRestoreKey(TempKey, FileName, 0) == 0);
                } finally {
                    Elrevia.Vcl.Units.Windows.RegCloseKey(TempKey);
                }
            }
            return Result;
        }

        public Boolean SaveKey([System.Runtime.InteropServices.In] String Key, [System.Runtime.InteropServices.In] String FileName) {
            Boolean Result;
            System.IntPtr TempKey;
            Result = false;
            // GetKey resolves the path and opens a separate handle. The current key is not used or
            // changed.
            TempKey = GetKey(Key);
            if (THandleHelper.op_Inequality(TempKey, 0L)) {
                try {
                    Result = (Elrevia.Vcl.Units.Windows.RegSaveKey(TempKey, FileName, System.IntPtr.Zero) == 0);
                } finally {
                    Elrevia.Vcl.Units.Windows.RegCloseKey(TempKey);
                }
            }
            return Result;
        }

        public Boolean UnLoadKey([System.Runtime.InteropServices.In] String Key) {
            String LocalKey;
            LocalKey = Key;
            if (!Elrevia.Vcl.Units.Registry.IsRelative(LocalKey)) {
                Elrevia.Delphi.Units.System.Delete(ref LocalKey, 1, 1);
            }
            // Always unloads from beneath RootKey, as LoadKey loads there.
            return (Elrevia.Vcl.Units.Windows.RegUnLoadKey(RootKey, LocalKey) == 0);
        }

        public Boolean ValueExists([System.Runtime.InteropServices.In] String Name) {
            TRegDataInfo Info = default(TRegDataInfo);
            // Existence is judged by whether the size and type query succeeds on CurrentKey.
            return GetDataInfo(Name, ref Info);
        }

        public void WriteCurrency([System.Runtime.InteropServices.In] String Name, Elrevia.Delphi.Currency Value) {
            // Stored as 8 binary bytes, so ReadCurrency accepts it and ReadFloat would also accept
            // the same value.
            PutData(Name, Elrevia.Delphi.Currency.ToBytes(Value), 8, TRegDataType.rdBinary);
        }

        public void WriteBinaryData([System.Runtime.InteropServices.In] String Name, byte[] Buffer, int BufSize) {
            // BufSize is how many bytes are written, which may be fewer than the array holds.
            PutData(Name, Buffer, BufSize, TRegDataType.rdBinary);
        }

        public void WriteBool([System.Runtime.InteropServices.In] String Name, Boolean Value) {
            // Stored as an integer value, so ReadInteger on the same name returns 1 or 0.
            WriteInteger(Name, ((Value) ? 1 : 0));
        }

        public void WriteDate([System.Runtime.InteropServices.In] String Name, Elrevia.Delphi.TDateTime Value) {
            WriteDateTime(Name, Value);
        }

        public void WriteDateTime([System.Runtime.InteropServices.In] String Name, Elrevia.Delphi.TDateTime Value) {
            // WriteDate and WriteTime also reach this point and store the whole TDateTime, date
            // and time together.
            WriteFloat(Name, ((double) (Value)));
        }

        public void WriteFloat([System.Runtime.InteropServices.In] String Name, double Value) {
            byte[] Data  = System.BitConverter.GetBytes(Value);
            // Written as binary rather than an integer type, which is why ReadFloat checks for
            // rdBinary.
            PutData(Name, Data, 8, TRegDataType.rdBinary);
        }

        public void WriteInteger([System.Runtime.InteropServices.In] String Name, int Value) {
            byte[] Data  = System.BitConverter.GetBytes(Value);
            // The integer type makes ReadInteger accept the value, and ReadBool then reads it as
            // true when it is non-zero.
            PutData(Name, Data, 4, TRegDataType.rdInteger);
        }

        /// <summary>
        /// Writes the bytes from PlatformBytesOf with the terminator that ReadString drops, so a null
        /// value writes the terminator alone.
        /// </summary>
        public void WriteString([System.Runtime.InteropServices.In] String Name, [System.Runtime.InteropServices.In] String Value) {
            // Value is the only argument, so string concatenation turns a null into the terminator
            // alone.
            byte[] Data = Elrevia.Delphi.Units.System.PlatformBytesOf(Value + "\0");
            PutData(Name, Data, Data.Length, TRegDataType.rdString);
        }

        public void WriteExpandString([System.Runtime.InteropServices.In] String Name, [System.Runtime.InteropServices.In] String Value) {
            byte[] Data = Elrevia.Delphi.Units.System.PlatformBytesOf(Value + "\0");
            // Same layout as WriteString, but tagged as an expandable string, which ReadString
            // accepts as well.
            PutData(Name, Data, Data.Length, TRegDataType.rdExpandString);
        }

        public void WriteTime([System.Runtime.InteropServices.In] String Name, Elrevia.Delphi.TDateTime Value) {
            WriteDateTime(Name, Value);
        }

        [System.ComponentModel.Browsable(false)]
        [THandle]
        public System.IntPtr CurrentKey {
            [return: THandle]
            get {
                System.IntPtr Result;
                // Reads the handle from the wrapper, so SetCurrentKey and ChangeKey are reflected
                // here at once.
                Result= GetCurrentKey();
                return Result;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public String CurrentPath {
            get {
                String Result;
                // Empty whenever no key is open. SetCurrentKey changes the handle without changing
                // this path.
                Result = FCurrentPath;
                return Result;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public Boolean LazyWrite {
            get {
                Boolean Result;
                Result= GetLazyWrite();
                return Result;
            }
            set {
                // Also controls the flushing done by CloseKey in ChangeKey, SetRootKey and
                // Dispose.
                SetLazyWrite(value);
            }
        }

        [System.ComponentModel.Browsable(false)]
        [THandle]
        public System.IntPtr RootKey {
            [return: THandle]
            get {
                System.IntPtr Result;
                Result= FRootKey;
                return Result;
            }
            [param: THandle]
            set {
                // Setting a different root closes the current key, and a remote root if one is
                // held.
                SetRootKey(value);
            }
        }

        [System.ComponentModel.Browsable(false)]
        public uint Access {
            get {
                uint Result;
                Result= FAccess;
                return Result;
            }
            set {
                // Takes effect only for keys opened later; the current handle keeps the rights it
                // was opened with.
                FAccess = value;
            }
        }

        public void Free() {
            // Delegates to the shared TObjectHelper implementation, as the class-reference methods
            // below do.
            TObjectHelper.Free(this);
        }

        [return:TAliasType(typeof(Elrevia.Delphi.TClass))]
        public Elrevia.Delphi.TClass ClassType() {
            return TObjectHelper.ClassType(this);
        }

        [TMethodAttribute((uint) TMethodKind.mkClassProcedure)]
        public static string ClassName(RegistryClass Self) {
            return TObjectHelper.ClassName(Self);
        }

        [TMethodAttribute((uint) TMethodKind.mkClassProcedure)]
        public static bool ClassNameIs(RegistryClass Self, [System.Runtime.InteropServices.In] string Name) {
            return TObjectHelper.ClassNameIs(Self, Name);
        }

        [TMethodAttribute((uint) TMethodKind.mkClassProcedure)]
        [return:TAliasType(typeof(Elrevia.Delphi.TClass))]
        public static Elrevia.Delphi.TClass ClassParent(RegistryClass Self) {
            return TObjectHelper.ClassParent(Self);
        }

        [TMethodAttribute((uint) TMethodKind.mkClassProcedure)]
        public static System.Type ClassInfo(RegistryClass Self) {
            return TObjectHelper.ClassInfo(Self);
        }

        [TMethodAttribute((uint) TMethodKind.mkClassProcedure)]
        public static bool InheritsFrom(RegistryClass Self, Elrevia.Delphi.TClass AClass) {
            return TObjectHelper.InheritsFrom(Self, AClass);
        }

        [TMethodAttribute((uint) TMethodKind.mkClassProcedure)]
        public static System.Reflection.MemberInfo MethodAddress(RegistryClass Self, [System.Runtime.InteropServices.In] string AName) {
            return TObjectHelper.MethodAddress(Self, AName);
        }

        [TMethodAttribute((uint) TMethodKind.mkClassProcedure)]
        public static string MethodName(RegistryClass Self, System.Reflection.MemberInfo ACode) {
            return TObjectHelper.MethodName(Self, ACode);
        }

        public object FieldAddress([System.Runtime.InteropServices.In] string AName) {
            return TObjectHelper.FieldAddress(this, AName);
        }

        public void Dispatch(ref object Message) {
            TObjectHelper.Dispatch(this, ref Message);
        }

        [ComVisible(false)]
        [CLSCompliant(false)]
        public class RegistryClass : Elrevia.Delphi.TClass {
            public static RegistryClass Default;

            public RegistryClass() 
  : base() {
                FInstanceTypeHandle = typeof (Elrevia.Vcl.TRegistry).TypeHandle;
            }

            static RegistryClass() {
                // Default is created once and then shared. Running TRegistry's class constructor
                // here makes its static setup happen before the metaclass is used.
                Default = new RegistryClass();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof (Elrevia.Vcl.TRegistry).TypeHandle);
            }

            public virtual object CreateInstance() {
                object Result;
                Result = new TRegistry();
                return Result;
            }

            public virtual object CreateInstance(uint AAccess) {
                object Result;
                // Mirrors the TRegistry(uint) constructor, so the access mask can be chosen when
                // instances come from the class reference.
                Result = new TRegistry(AAccess);
                return Result;
            }

        }

        static TRegistry() {
  // Forces the static setup of the Registry unit to run before any TRegistry member is used.
  System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof (Elrevia.Vcl.Units.Registry).TypeHandle);
        }


        private static void CopyValue([In] TRegistry Self, [THandle] System.IntPtr SrcKey, [THandle] System.IntPtr DestKey, [System.Runtime.InteropServices.In] String Name) {
            int Len;
            System.IntPtr Save;
            System.IntPtr SaveDest;
            // The caller's current key is saved and restored in the outer finally block, so
            // copying leaves it unchanged.
            Save = Self.CurrentKey;
            Self.SetCurrentKey(SrcKey);

            byte[] buffer = null;
            TRegDataType RegData = default(TRegDataType);
          
            try {
                // Missing values and values with zero-length data are skipped, since GetDataSize
                // returns -1 or 0 for them.
                Len = Self.GetDataSize(Name);
                if (Len > 0) {
                    buffer = new byte[Len];
                    Len = Self.GetData(Name, buffer, (uint) (Len), ref RegData);
                    SaveDest = Self.CurrentKey;
                    // The destination becomes current only for the write, because PutData always
                    // writes to CurrentKey.
                    Self.SetCurrentKey(DestKey);
                    try {
                        Self.PutData(Name, buffer, Len, RegData);
                    } finally {
                        Self.SetCurrentKey(SaveDest);
                    }
                }
            } finally {
                Self.SetCurrentKey(Save);
            }
        }

        private static void CopyValues([In] TRegistry Self, [THandle] System.IntPtr SrcKey, [THandle] System.IntPtr DestKey) {
            System.Text.StringBuilder S;
            int I;
            System.IntPtr Save;
            int _stop;
            uint Len;
            TRegKeyInfo Info = default(TRegKeyInfo);
            Save = Self.CurrentKey;
            Self.SetCurrentKey(SrcKey);
            try {
                if (Self.GetKeyInfo(ref Info)) {
                    // Copies the unnamed default value first. If it is missing or empty, CopyValue
                    // skips it.
                    CopyValue(Self, SrcKey, DestKey, "");
                    S = new System.Text.StringBuilder((int) (Info.MaxValueLen + 1));

                    _stop = (int) (Info.NumValues - 1);
                    I = 0;
                    if (_stop >= I) {
                        _stop++;
                        do {
                            Len = (uint) (S.Capacity);
                            // Entries whose enumeration fails are skipped rather than raising an
                            // exception.
                            if (Elrevia.Vcl.Units.Windows.RegEnumValue(SrcKey, (uint) (I), S, ref Len, System.IntPtr.Zero, System.IntPtr.Zero, System.IntPtr.Zero, System.IntPtr.Zero) == 0) {
                                CopyValue(Self, SrcKey, DestKey, S.ToString());
                            }
                            I += 1;
                        } while (I != _stop);
                    }
                }
            } finally {
                Self.SetCurrentKey(Save);
            }
        }

        private static void CopyKeys([In] TRegistry Self, [THandle] System.IntPtr SrcKey, [THandle] System.IntPtr DestKey) {
            int I;
            System.Text.StringBuilder S;
            System.IntPtr SrcSubKey;
            System.IntPtr DestSubKey;
            System.IntPtr Save;
            System.IntPtr SaveDest;
            int _stop;
            uint Len;
            TRegKeyInfo Info = default(TRegKeyInfo);
            Save = Self.CurrentKey;
            // SrcKey is made current so that GetKey below opens each subkey name relative to the
            // source.
            Self.SetCurrentKey(SrcKey);
            try {
                if (Self.GetKeyInfo(ref Info)) {
                    S = new System.Text.StringBuilder((int) (Info.MaxSubKeyLen + 1));

                    _stop = (int) (Info.NumSubKeys - 1);
                    I = 0;
                    if (_stop >= I) {
                        _stop++;
                        do {
                            // The length is reset from MaxSubKeyLen on each pass, because the call
                            // overwrites Len with the length of the name.
                            Len = (uint) (Info.MaxSubKeyLen + 1);

                            if (Elrevia.Vcl.Units.Windows.RegEnumKeyEx(SrcKey, (uint) (I), S, ref Len, System.IntPtr.Zero, null, System.IntPtr.Zero, System.IntPtr.Zero) == 0) {
                                SrcSubKey = Self.GetKey(S.ToString());
                                if (THandleHelper.op_Inequality(SrcSubKey, 0L)) {
                                    try {
                                        SaveDest = Self.CurrentKey;
                                        // The destination becomes current so that CreateKey and
                                        // GetKey resolve the same name beneath DestKey.
                                        Self.SetCurrentKey(DestKey);
                                        try {
                                            Self.CreateKey(S.ToString());
                                            DestSubKey = Self.GetKey(S.ToString());
                                            try {
                                                // Recursion copies the whole subtree depth-first.
                                                // Each level restores CurrentKey and closes both
                                                // subkey handles in its finally blocks.
                                                CopyValues(Self, SrcSubKey, DestSubKey);
                                                CopyKeys(Self, SrcSubKey, DestSubKey);
                                            } finally {
                                                Elrevia.Vcl.Units.Windows.RegCloseKey(DestSubKey);
                                            }
                                        } finally {
                                            Self.SetCurrentKey(SaveDest);
                                        }
                                    } finally {
                                        Elrevia.Vcl.Units.Windows.RegCloseKey(SrcSubKey);
                                    }
                                }
                            }
                            I += 1;
                        } while (I != _stop);
                    }
                }
            } finally {
                // Restores the caller's key after the loop, even if a nested copy throws.
                Self.SetCurrentKey(Save);
            }
        }

    }
}
