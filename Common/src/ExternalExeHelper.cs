using System;
using System.Diagnostics;
using System.Text;
using System.Threading;

namespace Common
{
    public static class ExternalExeHelper
    {
        /// <summary>
        /// Runs the program hidden and returns what it printed; a non-zero exit code throws with that output.
        /// After the exit the output is awaited at most 2 s, since a server the program started may keep it open.
        /// </summary>
        public static string Execute(string exeFile, string arguments)
        {
            var output = new StringBuilder();
            var outputClosed = new CountdownEvent(2);
            var startInfo = new ProcessStartInfo(exeFile, arguments)
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (var process = new Process { StartInfo = startInfo })
            {
                DataReceivedEventHandler append = (s, e) =>
                {
                    if (e.Data == null) outputClosed.Signal();
                    else lock (output) output.AppendLine(e.Data);
                };
                process.OutputDataReceived += append;
                process.ErrorDataReceived += append;
                process.Start();
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();
                process.WaitForExit(int.MaxValue);
                outputClosed.Wait(2000);
                string text;
                lock (output) text = output.ToString();
                if (process.ExitCode != 0)
                    throw new InvalidOperationException($"{exeFile} {arguments} exited with code {process.ExitCode}: {text}");
                return text;
            }
        }
    }
}
