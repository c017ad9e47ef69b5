/*
 * Boots the system and then runs a scripted console session: notices, a pause, a prompt for a user
 * name that is echoed back in three greetings, further pauses, and then test mode. Main only
 * starts the Cosmos build interface, and Init holds the runtime sequence. Each pause is a
 * ReadLine, so the session moves on only after Enter. After the screen is cleared, tracing is
 * turned on, the heap and CPU calls run once each, and control then stays in a loop that does not
 * end.
 */
using Cosmos.Debug;
using System;
using Cosmos.Kernel;
using System.Diagnostics;
using Console = System.Console;


namespace BASIC_DOS_Console_Version
{
    internal class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            Cosmos.Compiler.Builder.BuildUI.Run();
        }

        public static void Init() 
        {
            // Boot is created and executed before any output, so every console write after it runs
            // on a booted system.
            var boot = new Cosmos.Sys.Boot();
            boot.Execute();
            Console.WriteLine("QUAVEDEX BASIC-DOS CONSOLE VERSION VERSION 1");
            Console.WriteLine("Special thanks to tutorfan for giving me the idea with his video!");
            Console.WriteLine();
            Console.WriteLine();
            Console.WriteLine("You will be in the test mode.");
            Console.WriteLine("Type 'install' in the test");
            Console.WriteLine("mode to start installing BASIC-DOS.");
            Console.WriteLine("Support for Chinese Language and Malay are supported.");
            Console.WriteLine("Just type C to change to Chinese Language and M to change to the Malay Console.");
            Console.WriteLine("BASIC-DOS can also be found in");
            Console.WriteLine("'Chinese-Only' And 'Malay-Only' Packs at:");
            Console.WriteLine();
            Console.WriteLine("The hard disk must already be formatted in FAT 32");
            Console.WriteLine("to complete the install.");
            Console.WriteLine("Now, the system will direct you to the test mode.");
            Console.WriteLine("Press any key to access the test mode.");
            // ReadLine takes the whole typed line, key and Enter, so none of it is read as the name.
            Console.ReadLine();
            Console.WriteLine();
            Console.WriteLine();
            Console.WriteLine("Please enter your username to logon into the system");
            // Any line typed becomes the name, including an empty one; it is not checked and is
            // echoed as typed.
            String name = Console.ReadLine();
            // WriteLine ends the greeting line first, so typing abc shows "Welcome, " on one line
            // and abc on the next, not side by side.
            Console.WriteLine("Welcome, ");
            Console.Write(name);
            Console.WriteLine();
            Console.WriteLine("Ok, BASIC-DOS wiil get you to the main test screen, ");
            Console.Write(name);
            Console.WriteLine();
            Console.WriteLine();
            Console.WriteLine();
            Console.WriteLine();
            Console.WriteLine();
            Console.WriteLine("Welcome to test mode,");
            Console.Write(name);
            Console.WriteLine();
            Console.WriteLine();
            Console.WriteLine();
            Console.WriteLine("BASIC-KERNEL KERNEL VERSION 1.0");
            Console.WriteLine("BUILD TYPE: RELEASE CANDIDATE");
            Console.WriteLine("BUILD NUMBER: 2791");
            Console.WriteLine("Press any key to continue...");
            Console.ReadLine();
            Console.WriteLine();
            Console.WriteLine("Going to do tests...");
            Console.WriteLine("Please allow 10 minutes to an hour to let the system do tests.");
            Console.WriteLine("Press any key to continue...");
            Console.WriteLine();
            Console.ReadLine();
            // Clearing removes all earlier text before tracing and the tests start.
            Console.Clear();
            // nowTest is set here and never changed, so the loop below keeps Init from returning
            // after the tests.
            bool nowTest = true;
            Cosmos.Debug.Debugger.TraceOn();
            // MemFree and DoTest each run once, in this order, after tracing is switched on, so
            // both run with tracing active.
            Heap.MemFree(100);
            CPU.DoTest();
            while (nowTest == true)
            {
                bool ready = true;
            }
        }
    }
}
