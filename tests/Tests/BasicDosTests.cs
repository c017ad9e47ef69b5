/*
 * Runs the BASIC-DOS console program under mono as a child process, types its input on standard
 * input, and gathers standard output and error asynchronously into two builders. It waits up to 30
 * seconds for the test greeting and the CPU trace, kills the process if still running, then
 * asserts on both streams. Text reads a builder under the same lock the handlers take.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

namespace Tests
{
    public class BasicDosTests
    {
        // Started as a user starts it, a key and Enter, then a name typed; the kernel greets the name, then traces its tests and idles.
        [Fact]
        public void BootsGreetsUserAndTracesTests()
        {
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BASICDOSConsoleVersion.exe");
            var psi = new ProcessStartInfo("mono", "\"" + exe + "\"")
                { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            StringBuilder output = new StringBuilder(), errors = new StringBuilder();
            using (var p = Process.Start(psi))
            {
                try
                {
                    // Event data arrives without its line ending, so one is added; the lock is
                    // needed because handlers run on other threads.
                    p.OutputDataReceived += (s, e) => { lock (output) output.Append(e.Data).Append('\n'); };
                    p.ErrorDataReceived += (s, e) => { lock (errors) errors.Append(e.Data).Append('\n'); };
                    p.BeginOutputReadLine();
                    p.BeginErrorReadLine();
                    p.StandardInput.Write("k\nAlice\n\n\n");
                    p.StandardInput.Flush();
                    // A timeout is not checked here; it shows up as failed asserts below.
                    SpinWait.SpinUntil(() => Text(errors).Contains("CPU.DoTest()") && Text(output).Contains("Going to do tests"), 30000);
                }
                finally
                {
                    // The kernel idles rather than exits, so it must be killed.
                    if (!p.HasExited)
                        p.Kill();
                }
            }
            Assert.Contains("Welcome, \nAlice\n", Text(output));
            Assert.Contains("Heap.MemFree(100)\n", Text(errors));
            Assert.Contains("CPU.DoTest()\n", Text(errors));
        }

        private static string Text(StringBuilder b)
        {
            lock (b)
                return b.ToString();
        }
    }
}
