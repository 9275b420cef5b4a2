/*
 * Drives MySQLServiceControlManager against the service manager that TestEnvironment puts first on
 * the PATH, through the single shared TestEnvironment.Services instance. The first test registers
 * a shell script as a service and checks its status after each step: add, start, restart and stop.
 * It also reads back the binary path and finds the service by its install folder. The second test
 * checks what each call gives for a name that was never added.
 */
using System.IO;
using System.ServiceProcess;
using WexInstaller.Core;
using Xunit;

namespace WexInstaller.Tests
{
    public class ServiceTests
    {
        [Fact]
        public void AServiceIsAddedStartedFoundAndStopped()
        {
            string folder = Path.Combine(TestEnvironment.Root, "service") + "/";
            Directory.CreateDirectory(folder + "bin");
            // A service that reports running, then waits.
            File.WriteAllText(folder + "bin/svc", "#!/bin/sh\ntouch \"$SC_READY_FILE\"\nexec sleep 300\n");
            TestEnvironment.Run("chmod", "+x " + folder + "bin/svc");
            // Both the quoted binary and --defaults-file begin with folder, so the folder lookup
            // must find this service while a subfolder of it finds nothing; the path must also
            // come back unchanged.
            string binaryPath = string.Format("\"{0}bin\\svc\" --defaults-file=\"{0}my.ini\" TestService", folder);

            MySQLServiceControlManager manager = TestEnvironment.Services;
            Assert.False(manager.ServiceExists("TestService"));
            manager.Add("TestService", "Test Service", binaryPath);
            // The lookup ignores case: the service added as TestService is found as testservice.
            Assert.True(manager.ServiceExists("testservice"));
            // A freshly added service stays Stopped until Start is called.
            Assert.Equal(ServiceControllerStatus.Stopped, manager.GetServiceStatus("TestService"));
            manager.Start("TestService");
            Assert.Equal(ServiceControllerStatus.Running, manager.GetServiceStatus("TestService"));
            Assert.Equal(binaryPath, manager.BinaryPath("TestService"));
            Assert.Equal("TestService", manager.FindServiceName(folder));
            Assert.Null(manager.FindServiceName(folder + "other/"));
            manager.Restart("TestService");
            Assert.Equal(ServiceControllerStatus.Running, manager.GetServiceStatus("TestService"));
            manager.Stop("TestService");
            Assert.Equal(ServiceControllerStatus.Stopped, manager.GetServiceStatus("TestService"));
        }

        [Fact]
        public void AnUnknownServiceDoesNotExist()
        {
            MySQLServiceControlManager manager = TestEnvironment.Services;
            Assert.False(manager.ServiceExists("NoSuchService"));
            // An unknown service gives an empty path rather than null, while Start throws.
            Assert.Equal("", manager.BinaryPath("NoSuchService"));
            Assert.Throws<System.InvalidOperationException>(() => manager.Start("NoSuchService"));
        }
    }
}
