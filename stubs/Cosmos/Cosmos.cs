// Stands in for the Cosmos OS kit, which these machines lack: only the members the BASIC-DOS console program (BASICDOSConsoleVersion/src/Program.cs) uses.
using System;
using System.Reflection;

namespace Cosmos.Compiler.Builder
{
    public static class BuildUI
    {
        /// <summary>
        /// Does the boot's part: runs the kernel's Init from the class that holds the entry point.
        /// </summary>
        public static void Run()
        {
            Assembly.GetEntryAssembly().EntryPoint.DeclaringType.GetMethod("Init").Invoke(null, null);
        }
    }
}

namespace Cosmos.Sys
{
    public class Boot
    {
        /// <summary>
        /// The host process is already running, so there is nothing to boot.
        /// </summary>
        public void Execute()
        {
        }
    }
}

namespace Cosmos.Debug
{
    public static class Debugger
    {
        internal static bool Tracing;

        public static void TraceOn()
        {
            Tracing = true;
        }

        internal static void Trace(string call)
        {
            if (Tracing)
                Console.Error.WriteLine("TRACE: " + call);
        }
    }
}

namespace Cosmos.Kernel
{
    public static class Heap
    {
        public static void MemFree(uint aPointer)
        {
            Cosmos.Debug.Debugger.Trace("Heap.MemFree(" + aPointer + ")");
        }
    }

    public static class CPU
    {
        public static void DoTest()
        {
            Cosmos.Debug.Debugger.Trace("CPU.DoTest()");
        }
    }
}
