/*
 * Registers or unregisters the assembly named by the second command-line argument, and supplies
 * registry data-type conversions. RunRegistration reads the install, uninstall, regasm and gac
 * switches and collects regasm and gacutil command lines into a string list. It then updates the
 * assembly-folder registry key through UpdateReference, saves the commands to a timestamped batch
 * file beside the executable and runs that file through Execute. GetSDKPath supplies the gacutil
 * location from the registry. The Registry, IniFiles and RegGac static constructors each force the
 * class constructors of the units they depend on to run first.
 */
using System;
using Elrevia.Delphi.Units;
using Elrevia.Vcl.Units;
using Elrevia.Vcl;

namespace Elrevia.Vcl.Units
{
    /// <summary>
    /// Registry-related constants.
    /// </summary>
    public sealed class Registry
    {
        /// <summary>
        /// Internal Use....
        /// </summary>
        internal static readonly string[] Values = { "0", "1" };
        /// <summary>
        /// Runs the class constructors of the runtime, Windows, Classes, SysUtils, IniFiles and
        /// RTLConsts units before InitializeRegistry, so that whatever they set up already exists.
        /// The runtime runs each class constructor at most once.
        /// </summary>
        static Registry()
        {
            // Force referenced assemblies to get initialized first if there cctor has side effects (but the unit might not have any)
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.Registry).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Delphi.Units.System).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.Windows).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.Classes).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.SysUtils).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.IniFiles).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(RTLConsts).TypeHandle);
            InitializeRegistry();
        }

        /// <summary>
        /// Holds one private field of each registry type, each field named the same as its type.
        /// </summary>
        private class RegistryTypeCache
        {
            /// <summary>
            /// ERegistry exception class.
            /// </summary>
            private ERegistryException ERegistryException;

            /// <summary>
            /// Registry information storage.
            /// </summary>
            private TRegKeyInfo TRegKeyInfo;

            /// <summary>
            /// Registry data type.
            /// </summary>
            private TRegDataType TRegDataType;

            /// <summary>
            /// Registry data information.
            /// </summary>
            private TRegDataInfo TRegDataInfo;

            /// <summary>
            /// High level TRegistry key handle.
            /// </summary>
            private TRegKeyHandle TRegKeyHandle;

            /// <summary>
            /// High level wrapper class for accessing information in the Windows registry.
            /// </summary>
            private TRegistry TRegistry;
        }

        /// <summary>
        /// Never returns normally: it always throws an ERegistryException whose message is the
        /// SInvalidRegType resource string formatted with Name.
        /// </summary>
        internal static void ReadError([System.Runtime.InteropServices.In] string Name)
        {
            throw ERegistryException.CreateFmt(ERegistryException.MetaClass.Instance, Elrevia.Delphi.Units.System.LoadResString(typeof(RTLConsts), "Elrevia.Vcl.RTLConsts:SInvalidRegType"), new object[] { Name });
        }

        /// <summary>
        /// Returns false only for a non-empty Value that starts with a backslash. For example, an
        /// empty string and Software\App both give true, while \Software gives false.
        /// </summary>
        internal static bool IsRelative([System.Runtime.InteropServices.In] string Value)
        {
            // The empty-string comparison runs first, so Value[0] is indexed only on a non-empty
            // string.
            return !(Elrevia.Delphi.Units.System.CompareStrings(Value, "") != 0 && Convert.ToChar(Value[0]) == '\\');
        }

        /// <summary>
        /// Maps rdString to 1, rdExpandString to 2, rdBinary to 3 and rdInteger to 4, and maps
        /// rdUnknown or any other value to 0. DataTypeToRegData inverts this, so all five members
        /// round-trip.
        /// </summary>
        internal static int RegDataToDataType(TRegDataType Value)
        {
            switch (Value)
            {
                case TRegDataType.rdString:
                    
                    return 1;
                case TRegDataType.rdExpandString:
                    
                    return 2;
                case TRegDataType.rdInteger:
                    
                    return 4;
                case TRegDataType.rdBinary:
                    
                    return 3;
                default:
                    
                    return 0;
            }
        }

        /// <summary>
        /// Inverse of RegDataToDataType: codes 1 to 4 map back to their members, and every other
        /// integer, such as 0, 7 or -1, gives rdUnknown.
        /// </summary>
        internal static TRegDataType DataTypeToRegData(int Value)
        {
            if (Value == 1)
            {
                return TRegDataType.rdString;
            }
            else if (Value == 2)
            {
                return TRegDataType.rdExpandString;
            }
            else if (Value == 4)
            {
                return TRegDataType.rdInteger;
            }
            else if (Value == 3)
            {
                return TRegDataType.rdBinary;
            }
            else
            {
                return TRegDataType.rdUnknown;
            }
        }

        /// <summary>
        /// Called last by the static constructor. Its body is empty, so calling it from outside
        /// only guarantees that constructor has run.
        /// </summary>
        public static void InitializeRegistry()
        {
        }
    }
    public sealed class IniFiles
    {
        internal static readonly string[] Values = { "0", "1" };
        /// <summary>
        /// Same pattern as Registry: the listed units' class constructors run before
        /// EnsureInitialized.
        /// </summary>
        static IniFiles()
        {
            // Force referenced assemblies to get initialized first if there cctor has side effects (but the unit might not have any)
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.IniFiles).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Delphi.Units.System).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.SysUtils).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.Classes).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.Windows).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(RTLConsts).TypeHandle);
            EnsureInitialized();
        }

        /// <summary>
        /// Empty; calling it forces the IniFiles static constructor, and with it the units that
        /// constructor lists, to run.
        /// </summary>
        public static void EnsureInitialized()
        {
        }
    }
}

namespace RegGac.Units
{
    /// <summary>
    /// Tool to register a .net assemly into the Global Assembly Cache of the machine and add it to the 
    /// design references of Delphi.NET
    /// </summary>
    public sealed class RegGac
    {
        /// <summary>
        /// Runs the class constructors of the units used below, including Registry, before any
        /// RegGac member executes.
        /// </summary>
        static RegGac()
        {
            // Force referenced assemblies to get initialized first if there cctor has side effects (but the unit might not have any)
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(RegGac).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Delphi.Units.System).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.SysUtils).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.Classes).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.Windows).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.Registry).TypeHandle);
        }

        /// <summary>
        /// Creates or deletes the registry subkey under AssemblyFolders that is named after the
        /// file name of the second command-line argument. For example, with C:\libs\Foo.dll as that
        /// argument, the key ends in AssemblyFolders\Foo.dll and its default value becomes
        /// C:\libs\.
        /// </summary>
        public static void UpdateReference(bool ADelete = false)
        {
            Elrevia.Vcl.TRegistry reg = new TRegistry();
            try
            {
                // Every key path used below is relative to the root key built from this constant
                // handle.
                reg.RootKey = THandleHelper.op_Implicit(0x80000002u);
                if (ADelete)
                {
                    // The delete path only removes the key and opens nothing, so it needs no
                    // CloseKey.
                    reg.DeleteKey(@"SOFTWARE\Microsoft\.NETFramework\AssemblyFolders\" + Elrevia.Vcl.Units.SysUtils.ExtractFileName(Elrevia.Delphi.Units.System.ParamStr(2)));
                }
                else
                {
                    // Passing true creates the key when it is missing and then opens it.
                    reg.OpenKey(@"SOFTWARE\Microsoft\.NETFramework\AssemblyFolders\" + Elrevia.Vcl.Units.SysUtils.ExtractFileName(Elrevia.Delphi.Units.System.ParamStr(2)), true);
                    try
                    {
                        // An empty value name sets the key's default value, and the trailing
                        // delimiter makes the folder path end in a separator.
                        reg.WriteString("", Elrevia.Vcl.Units.SysUtils.IncludeTrailingPathDelimiter(Elrevia.Vcl.Units.SysUtils.ExtractFilePath(Elrevia.Delphi.Units.System.ParamStr(2))));
                    }
                    finally
                    {
                        // Closes the opened key even when WriteString throws.
                        reg.CloseKey();
                    }
                }
            }
            finally
            {
                // Frees the TRegistry on every path, including when OpenKey or DeleteKey throws.
                reg.Free();
            }
        }

        /// <summary>
        /// Reads sdkInstallRootv1.1 from the .NETFramework key, which is opened without being
        /// created. The result stays empty unless ReadString returns. If ReadString throws, the key
        /// is still closed and the TRegistry freed before the exception propagates.
        /// </summary>
        public static string GetSDKPath()
        {
            string result = "";
            Elrevia.Vcl.TRegistry reg = new TRegistry();
            try
            {
                reg.RootKey = THandleHelper.op_Implicit(0x80000002u);
                reg.OpenKey(@"SOFTWARE\Microsoft\.NETFramework", false);
                try
                {
                    result = reg.ReadString("sdkInstallRootv1.1");
                }
                finally
                {
                    reg.CloseKey();
                }
            }
            finally
            {
                reg.Free();
            }
            return result;
        }

        /// <summary>
        /// Starts AProgram with AParams and waits for it. It returns 0 once the process has exited,
        /// whatever its exit code, and -1 when starting or waiting throws.
        /// </summary>
        public static int Execute(string AProgram, string AParams)
        {
            // Prepare the process to run 
            System.Diagnostics.Process oProcess = new System.Diagnostics.Process();
            oProcess.StartInfo.FileName = AProgram;
            oProcess.StartInfo.Arguments = AParams;
            // Shell execution lets a batch file start through its file association. Output
            // redirection must stay off, because the process class allows redirection only without
            // shell execution.
            oProcess.StartInfo.UseShellExecute = true;
            oProcess.StartInfo.RedirectStandardOutput = false;
            oProcess.StartInfo.CreateNoWindow = true;
            try
            {
                oProcess.Start();
                // Blocks the caller until the started process ends.
                oProcess.WaitForExit();
                return 0;
            }
            catch (Exception E)
            {
                // Records the caught exception, unwrapping a RuntimeWrappedException to the object
                // it carries. The next line clears it again, so no exception object stays recorded
                // after -1 is returned.
                Elrevia.Delphi.Units.System.ExceptObject = E is System.Runtime.CompilerServices.RuntimeWrappedException ? ((System.Runtime.CompilerServices.RuntimeWrappedException)E).WrappedException : E;
                Elrevia.Delphi.Units.System.ExceptObject = null;
                return -1;
            }
        }

        /// <summary>
        /// Builds the command list from the switches, updates the registry at once, then writes and
        /// runs the batch file. Because UpdateReference runs before the batch, its registry change
        /// stays even if regasm or gacutil then fails.
        /// </summary>
        public static void RunRegistration()
        {
            Elrevia.Delphi.Units.System.IsConsole = true;
            // regasm is taken from the directory of the runtime that is currently executing.
            string RegasmExe = Elrevia.Vcl.Units.SysUtils.IncludeTrailingPathDelimiter(System.Runtime.InteropServices.RuntimeEnvironment.GetRuntimeDirectory()) + "regasm.exe";
            // If the SDK value is missing, the path degrades to a lone path delimiter and "bin\gacutil.exe".
            string GacutilExe = Elrevia.Vcl.Units.SysUtils.IncludeTrailingPathDelimiter(GetSDKPath()) + @"bin\gacutil.exe";
            Elrevia.Vcl.TStringList LCommands = new TStringList();
            try
            {
                // install wins over uninstall, because the uninstall switch is checked only when
                // install is absent. With neither switch, the list stays empty, and an empty batch
                // file is still written and run.
                if (Elrevia.Vcl.Units.SysUtils.FindCmdLineSwitch("install", true))
                {
                    if (Elrevia.Vcl.Units.SysUtils.FindCmdLineSwitch("regasm", true))
                    {
                        // Both paths are quoted so that spaces in them survive batch parsing.
                        LCommands.Add("\"" + RegasmExe + "\" \"" + Elrevia.Delphi.Units.System.ParamStr(2) + "\" /codebase");
                    }
                    if (Elrevia.Vcl.Units.SysUtils.FindCmdLineSwitch("gac", true))
                    {
                        // gacutil /i installs from the file path, and /f forces reinstallation
                        // over an existing copy.
                        LCommands.Add("\"" + GacutilExe + "\" " + "/i \"" + Elrevia.Delphi.Units.System.ParamStr(2) + "\" /f");
                    }
                    UpdateReference();
                }
                else if (Elrevia.Vcl.Units.SysUtils.FindCmdLineSwitch("uninstall", true))
                {
                    if (Elrevia.Vcl.Units.SysUtils.FindCmdLineSwitch("regasm", true))
                    {
                        LCommands.Add("\"" + RegasmExe + "\" \"" + Elrevia.Delphi.Units.System.ParamStr(2) + "\" /unregister");
                    }
                    if (Elrevia.Vcl.Units.SysUtils.FindCmdLineSwitch("gac", true))
                    {
                        // gacutil /uf takes an assembly name rather than a path, so the file name
                        // loses its extension: C:\libs\Foo.dll becomes Foo.dll and then Foo.
                        string LName = Elrevia.Vcl.Units.SysUtils.ExtractFileName(Elrevia.Delphi.Units.System.ParamStr(2));
                        // The default flags include neither rfReplaceAll nor rfIgnoreCase.
                        LName = Elrevia.Vcl.Units.SysUtils.StringReplace(LName, Elrevia.Vcl.Units.SysUtils.ExtractFileExt(LName), "", default(Elrevia.Vcl.TReplaceFlags));
                        LCommands.Add("\"" + GacutilExe + "\" /uf \"" + LName + "\"");
                    }
                    // Removes the AssemblyFolders key that the install path writes.
                    UpdateReference(true);
                }
                // The time of day, down to milliseconds, names the batch file. For example,
                // 14:05:09.123 gives temp140509123.bat in the folder of the executable
                // (ParamStr(0)).
                Elrevia.Delphi.TDateTime LTS = Elrevia.Delphi.TDateTime.Now();
                string LTimeStamp = default;
                Elrevia.Vcl.Units.SysUtils.DateTimeToString(ref LTimeStamp, "hhnnsszzz", LTS);
                string LBatchFile = Elrevia.Vcl.Units.SysUtils.ExtractFilePath(Elrevia.Delphi.Units.System.ParamStr(0)) + "temp" + LTimeStamp + ".bat";
                // Each command in the list becomes one line of the batch file.
                LCommands.SaveToFile(LBatchFile);
                // Blocks until the batch process ends, because Execute waits for it to exit.
                Execute(LBatchFile, "");
            }
            finally
            {
                // FreeAndNil needs a ref object, so the list passes through obj and is cast back;
                // LCommands ends up null.
                object obj = LCommands;
                Elrevia.Vcl.Units.SysUtils.FreeAndNil(ref obj);
                LCommands = (obj as Elrevia.Vcl.TStringList);
            }
        }
    }
}
