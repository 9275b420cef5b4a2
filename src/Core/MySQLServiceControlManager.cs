using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.ServiceProcess;
using System.Text.RegularExpressions;
using System.Threading;

namespace WexInstaller.Core
{
    /// <summary>
    /// Adds, changes, starts and stops Windows services through the service manager's own command,
    /// sc.exe.
    /// </summary>
    public class MySQLServiceControlManager
    {
        /// <summary>
        /// The error sc.exe reports for a service that does not exist.
        /// </summary>
        private const int ServiceDoesNotExist = 1060;

        private static readonly TimeSpan StatusTimeout = TimeSpan.FromSeconds(60);

        public bool ServiceExists(string name)
        {
            string output;
            RunSc(out output, "query", name);
            return !output.Contains("FAILED " + ServiceDoesNotExist);
        }

        public void Add(string name, string displayName, string binaryPath)
        {
            Run("create", name, "binPath=", binaryPath, "DisplayName=", displayName, "start=", "auto");
        }

        public void Update(string name, string binaryPath)
        {
            Run("config", name, "binPath=", binaryPath);
        }

        /// <summary>
        /// Starts the service and returns once it runs.
        /// </summary>
        public void Start(string name)
        {
            Run("start", name);
            this.WaitForStatus(name, ServiceControllerStatus.Running);
        }

        public void Stop(string name)
        {
            Run("stop", name);
            this.WaitForStatus(name, ServiceControllerStatus.Stopped);
        }

        /// <summary>
        /// Stops the service when it runs, then starts it and returns once it runs again.
        /// </summary>
        public void Restart(string name)
        {
            if (this.GetServiceStatus(name) != ServiceControllerStatus.Stopped)
                this.Stop(name);
            this.Start(name);
        }

        public ServiceControllerStatus GetServiceStatus(string name)
        {
            Match m = Regex.Match(Run("query", name), @"STATE\s*:\s*(\d+)");
            return (ServiceControllerStatus)int.Parse(m.Groups[1].Value);
        }

        /// <summary>
        /// The command line that the service runs; empty for a service that does not exist.
        /// </summary>
        public string BinaryPath(string name)
        {
            string output;
            RunSc(out output, "qc", name);
            return Regex.Match(output, @"BINARY_PATH_NAME\s*:\s*(.*?)\r?$", RegexOptions.Multiline).Groups[1].Value;
        }

        /// <summary>
        /// The name of the service whose binary lies in the given install folder, or null.
        /// </summary>
        public string FindServiceName(string baseDir)
        {
            foreach (Match m in Regex.Matches(Run("query", "state=", "all"), @"SERVICE_NAME:\s*(.+?)\r?$", RegexOptions.Multiline))
            {
                string name = m.Groups[1].Value;
                if (this.BinaryPath(name).TrimStart('"').StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
                    return name;
            }
            return null;
        }

        private void WaitForStatus(string name, ServiceControllerStatus status)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (this.GetServiceStatus(name) != status)
            {
                if (watch.Elapsed > StatusTimeout)
                    throw new System.TimeoutException(string.Format("Service {0} did not reach {1}.", name, status));
                Thread.Sleep(250);
            }
        }

        private static string Run(params string[] arguments)
        {
            string output;
            int exitCode = RunSc(out output, arguments);
            if (exitCode != 0)
                throw new InvalidOperationException(string.Format("sc.exe {0} failed ({1}): {2}", arguments[0], exitCode, output));
            return output;
        }

        private static int RunSc(out string output, params string[] arguments)
        {
            List<string> quoted = new List<string>();
            foreach (string argument in arguments)
                quoted.Add(argument.Contains(" ") || argument.Contains("\"") ? "\"" + argument.Replace("\"", "\\\"") + "\"" : argument);

            Process process = new Process();
            process.StartInfo.FileName = "sc.exe";
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.CreateNoWindow = true;
            process.StartInfo.RedirectStandardOutput = true;
            process.StartInfo.Arguments = string.Join(" ", quoted);
            process.Start();
            output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return process.ExitCode;
        }
    }
}
