/*
 * Runs the configuration as the start runs it: Program.Prepare with command-line style arguments,
 * then TestEnvironment.Configure. It then checks what reached the environment under
 * TestEnvironment.Root: the ini file, service status, firewall file, start menu shortcut and a
 * live connection. Each test installs a server version of its own, and its finally block removes
 * it, so a failed assertion still stops the service and deletes the firewall opening.
 */
using System;
using System.IO;
using System.ServiceProcess;
using MySqlConnector;
using WexInstaller.Core;
using WexInstaller.Plugins;
using Xunit;

namespace WexInstaller.Tests
{
    /// <summary>
    /// The configuration run through the controller as the start drives it, on the stand-ins of the
    /// installed server, the service manager, the firewall and the start menu.
    /// </summary>
    public class ConfigureTests
    {
        private static ServerConfigurationController Controller(params string[] args)
        {
            // Prepare makes the controller for "mysql-server"; the cast needs that controller to
            // be a ServerConfigurationController.
            return (ServerConfigurationController)Program.Prepare(args);
        }

        private static ServerConfigurationController ConfigureNew(string version, int port)
        {
            TestEnvironment.Install(version);
            // The service name drops the dots of the version: "5.5.20" gives MySQL5520.
            ServerConfigurationController controller = Controller(version, "port=" + port, "enabletcpip=true", "rootpassword=secret", "servicename=MySQL" + version.Replace(".", ""));
            string reports = TestEnvironment.Configure(controller);
            // The reports are passed as the assertion message, so a failed run shows what the
            // configuration reported.
            Assert.True(controller.CurrentState == ConfigState.ConfigurationComplete, reports);
            return controller;
        }

        /// <summary>
        /// Remove, as the start runs it: stops the service and deletes the firewall opening.
        /// </summary>
        private static void Remove(string version)
        {
            // With "remove", Prepare already does the whole removal, so the controller it returns
            // is not needed.
            Controller(version, "remove");
        }

        private static void Connect(int port, string password)
        {
            // This is MySqlConnector's connection; a wrong password or a server that is not
            // running makes Open throw and fails the test.
            using (MySqlConnection connection = new MySqlConnection(string.Format("server=localhost;user id=root;port={0};password={1}", port, password)))
                connection.Open();
        }

        [Fact]
        public void ANewInstallIsConfiguredAndRemoved()
        {
            int port = TestEnvironment.FreePort();
            ServerConfigurationController controller = ConfigureNew("5.5.20", port);
            try
            {
                Assert.Contains("port=" + port, File.ReadAllText(controller.Template.ConfigurationFile));
                Assert.Equal(ServiceControllerStatus.Running, controller.ScManager.GetServiceStatus("MySQL5520"));
                Assert.Contains("TCP " + port + " MySQL5520", File.ReadAllText(Path.Combine(TestEnvironment.Root, "firewall")));
                Connect(port, "secret");
                // The shortcut sits under the version's major and minor numbers; its file holds
                // the Arguments line that carries the defaults file.
                string link = Path.Combine(TestEnvironment.Root, "startmenu", "Programs", "MySQL", "MySQL Server 5.5", "MySQL 5.5 Command Line Client.lnk");
                Assert.Contains("--defaults-file=\"" + controller.Template.ConfigurationFile + "\"", File.ReadAllText(link));
            }
            finally
            {
                Remove("5.5.20");
            }
            // These run after the finally block, so they check the state that remains after the
            // removal.
            Assert.Equal(ServiceControllerStatus.Stopped, controller.ScManager.GetServiceStatus("MySQL5520"));
            // The trailing space keeps a longer port from matching: for port 3306 the rule "TCP
            // 33060 ..." is not a hit.
            Assert.DoesNotContain("TCP " + port + " ", File.ReadAllText(Path.Combine(TestEnvironment.Root, "firewall")));
        }

        [Fact]
        public void TheAdvancedFirewallFormServesWhereTheFirstFails()
        {
            int port = TestEnvironment.FreePort();
            // With this variable set, the expected firewall rule is named "Port <port>" instead of
            // the service name. The variable is cleared only after the removal, so the removal
            // also runs with it set.
            Environment.SetEnvironmentVariable("NETSH_NO_FIREWALL_CONTEXT", "1");
            try
            {
                ConfigureNew("5.1.20", port);
                Assert.Contains("TCP " + port + " Port " + port, File.ReadAllText(Path.Combine(TestEnvironment.Root, "firewall")));
            }
            finally
            {
                Remove("5.1.20");
                Environment.SetEnvironmentVariable("NETSH_NO_FIREWALL_CONTEXT", null);
            }
            Assert.DoesNotContain("TCP " + port + " ", File.ReadAllText(Path.Combine(TestEnvironment.Root, "firewall")));
        }

        [Fact]
        public void AWrongExistingPasswordIsReported()
        {
            ServerConfigurationController controller = ConfigureNew("5.6.20", TestEnvironment.FreePort());
            try
            {
                // The server has just been given "secret", so the second run must fail when it
                // uses the existing password.
                controller.ExistingRootPassword = "wrong";
                string reports = TestEnvironment.Configure(controller);
                Assert.Equal(ConfigState.ConfigurationError, controller.CurrentState);
                Assert.Contains("Error Setting the root password failed: ", reports);
            }
            finally
            {
                Remove("5.6.20");
            }
        }

        [Fact]
        public void AnUpgradeReconfiguresTheInstalledServer()
        {
            int port = TestEnvironment.FreePort();
            ServerConfigurationController installed = ConfigureNew("5.7.20", port);
            try
            {
                // Prepare reads the installed server back: its configuration file, service name
                // and port. Because this is a reconfiguration, it has no pages.
                ServerConfigurationController controller = Controller("5.7.20", "upgrade", "existingpassword=secret", "rootpassword=secret2");
                Assert.True(controller.Reconfigure);
                Assert.Equal(0, controller.NumPages);
                Assert.Equal(installed.Template.ConfigurationFile, controller.ExistingConfigFile);
                Assert.Equal("MySQL5720", controller.ServiceName);
                Assert.Equal(port, controller.Port);
                string reports = TestEnvironment.Configure(controller);
                Assert.True(controller.CurrentState == ConfigState.ConfigurationComplete, reports);
                Assert.Contains("The Windows service is started.", reports);
                // Only the password set by the upgrade is tried, so this passes only if the root
                // password was really changed.
                Connect(port, "secret2");
            }
            finally
            {
                Remove("5.7.20");
            }
        }
    }
}
