using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using WexInstaller.Core;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WexInstaller.Tests
{
    /// <summary>
    /// Points the stand-ins in stubs/ at a fresh folder for the run: the service manager, the
    /// firewall, the start menu and Mono's registry.
    /// </summary>
    public static class TestEnvironment
    {
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "wex-tests-" + Guid.NewGuid().ToString("N").Substring(0, 8));

        /// <summary>
        /// The service manager; reaching it through this class points sc.exe at the stand-in first.
        /// </summary>
        public static readonly MySQLServiceControlManager Services = new MySQLServiceControlManager();

        static TestEnvironment()
        {
            string stubs = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(stubs, "stubs", "sc.exe"))) stubs = Path.GetDirectoryName(stubs.TrimEnd('/'));
            Environment.SetEnvironmentVariable("PATH", Path.Combine(stubs, "stubs") + ":" + Environment.GetEnvironmentVariable("PATH"));
            Environment.SetEnvironmentVariable("STUB_ROOT", Root);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Root, "registry"));
        }

        /// <summary>
        /// The server package's install of the given version, by its stand-in; returns the product.
        /// </summary>
        public static Product Install(string version)
        {
            string folder = Path.Combine(Root, version);
            Run("install-server", string.Format("{0} \"{1}/server\" \"{1}/data\"", version, folder));
            return new Product(Program.ProductName, version);
        }

        public static string Run(string file, string arguments)
        {
            Process process = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true });
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            Assert.True(process.ExitCode == 0, file + " " + arguments + ": " + output);
            return output;
        }

        public static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Runs Configure as the start does and waits for its end; returns the reports.
        /// </summary>
        public static string Configure(ServerProductConfigurationController controller)
        {
            string reports = "";
            ManualResetEvent ended = new ManualResetEvent(false);
            ConfigurationEventHandler report = (type, message, percent) => reports += string.Format("{0} {1} {2}\n", percent, type, message);
            EventHandler end = (sender, e) => ended.Set();
            controller.ConfigurationEvent += report;
            controller.ConfigurationEnded += end;
            controller.Configure();
            Assert.True(ended.WaitOne(TimeSpan.FromMinutes(2)), reports);
            controller.ConfigurationEvent -= report;
            controller.ConfigurationEnded -= end;
            return reports;
        }

        /// <summary>
        /// A control of a wizard page, by its field name.
        /// </summary>
        public static T Field<T>(object page, string name)
        {
            return (T)page.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
        }
    }
}
