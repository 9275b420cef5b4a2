/*
 * Checks how settings given as key=value reach the controller, and what Initialize reads from the
 * installed product.
 */
using System.IO;
using WexInstaller.Core;
using WexInstaller.Plugins;
using Xunit;

namespace WexInstaller.Tests
{
    public class ControllerTests
    {
        [Fact]
        public void SettingsGivenAsKeyValueReachTheController()
        {
            ServerConfigurationController controller = new ServerConfigurationController { Port = 3306, EnableTCPIP = true, CreateService = true };
            // Keys match whatever their case. A value that does not parse ("none", "maybe") leaves
            // the earlier value alone, so the port stays 3310 and CreateService stays false.
            controller.SetConfigurationValue(new[] { "PORT", "3310" });
            controller.SetConfigurationValue(new[] { "port", "none" });
            controller.SetConfigurationValue(new[] { "EnableTcpIp", "false" });
            controller.SetConfigurationValue(new[] { "rootpassword", "secret" });
            controller.SetConfigurationValue(new[] { "createservice", "false" });
            controller.SetConfigurationValue(new[] { "createservice", "maybe" });
            Assert.Equal(3310, controller.Port);
            Assert.False(controller.EnableTCPIP);
            Assert.Equal("secret", controller.RootPassword);
            Assert.False(controller.CreateService);

            // Naming a service also turns CreateService back on, after it was set to false above.
            controller.SetConfigurationValue(new[] { "servicename", "MySQL_Test" });
            Assert.Equal("MySQL_Test", controller.ServiceName);
            Assert.True(controller.CreateService);

            controller.SetConfigurationValue(new[] { "existingrootpassword", "old1" });
            Assert.Equal("old1", controller.ExistingRootPassword);
            // Both keys set the same password, and the last one given wins.
            controller.SetConfigurationValue(new[] { "existingpassword", "old2" });
            Assert.Equal("old2", controller.ExistingRootPassword);
        }

        [Fact]
        public void InitializeReadsTheInstallFromTheRegistry()
        {
            Product product = TestEnvironment.Install("6.1.2");
            ServerConfigurationController controller = (ServerConfigurationController)Program.CreateController(product);
            controller.Initialize(false);
            Assert.NotNull(controller.Template);
            Assert.True(controller.Template.IsValid);
            Assert.Equal(Path.Combine(TestEnvironment.Root, "6.1.2", "data", "my.ini"), controller.Template.ConfigurationFile);
            // The service name is built from the major and minor numbers: 6.1.2 gives MySQL61.
            Assert.Equal("MySQL61", controller.ServiceName);
            Assert.Equal(3306, controller.Port);
            Assert.False(controller.Reconfigure);
            Assert.Equal(2, controller.Pages.Length);

            product.IsUpgrade = true;
            // The same controller, initialized again for an upgrade of an installed product,
            // reconfigures and shows no pages.
            controller.Initialize(false);
            Assert.True(controller.Reconfigure);
            Assert.Equal(0, controller.NumPages);

            // An upgrade of a product that is not installed is no reconfiguration.
            ServerConfigurationController notInstalled = (ServerConfigurationController)Program.CreateController(
                new Product(Program.ProductName, "6.2.1") { IsUpgrade = true });
            notInstalled.Initialize(false);
            Assert.Null(notInstalled.Template);
            Assert.False(notInstalled.Reconfigure);
        }
    }
}
