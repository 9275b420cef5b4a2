/*
 * Drives WizardForm over the ServerConfigurationController that Program.Prepare builds from
 * command-line style arguments, after TestEnvironment.Install has laid out that version under the
 * run's root folder. Each test uses its own version, so folders and services do not collide
 * between tests. No message loop runs, so Application.DoEvents is pumped by hand. The pages'
 * private controls are reached by field name through reflection, set as a user would, and then the
 * wizard or page is advanced.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using WexInstaller.Core;
using WexInstaller.Plugins;
using Xunit;

namespace WexInstaller.Tests
{
    /// <summary>
    /// The wizard window with the controller's pages, as the start makes them.
    /// </summary>
    public class WizardTests
    {
        /// <summary>
        /// args[0] must be the version, since it is installed before Prepare sees the whole array.
        /// Show and DoEvents make the first page current before the caller inspects it.
        /// </summary>
        private static WizardForm Start(out ServerConfigurationController controller, params string[] args)
        {
            TestEnvironment.Install(args[0]);
            controller = (ServerConfigurationController)Program.Prepare(args);
            WizardForm wizard = new WizardForm(controller);
            wizard.Show();
            Application.DoEvents();
            return wizard;
        }

        [Fact]
        public void TheFirstPageSetsTheServerTypeAndExistingDataAsksForTheCurrentPassword()
        {
            // The data folder exists before the install, so the configuration sees existing data
            // and the second page shows the current-password box.
            Directory.CreateDirectory(Path.Combine(TestEnvironment.Root, "7.1.1", "data"));
            ServerConfigurationController controller;
            WizardForm wizard = Start(out controller, "7.1.1");
            ServerConfigStep1 page = Assert.IsType<ServerConfigStep1>(wizard.CurrentPage);
            TestEnvironment.Field<RadioButton>(page, "dedicatedMachine").Checked = true;
            wizard.NextClicked();
            Assert.Equal(ServerInstallationType.Dedicated, controller.ServerInstallType);
            ServerConfigStep2 page2 = Assert.IsType<ServerConfigStep2>(wizard.CurrentPage);
            TextBox existing = TestEnvironment.Field<TextBox>(page2, "existingRootPassword");
            Assert.True(existing.Visible);
            existing.Text = "old1";
            // Next is called on the page directly, so its values are copied into the controller
            // without the wizard moving on.
            page2.Next();
            Assert.Equal("old1", controller.ExistingRootPassword);
            wizard.Close();
        }

        [Fact]
        public void TheSecondPageChecksPortServiceAndPasswords()
        {
            // MySQL72 is already registered, so the suggested name must be MySQL72_1, and mysql72
            // typed in lower case must still be flagged as taken.
            TestEnvironment.Services.Add("MySQL72", "MySQL72", "/bin/true");
            ServerConfigurationController controller;
            WizardForm wizard = Start(out controller, "7.2.1");
            Button next = TestEnvironment.Field<Button>(wizard, "nextButton");
            wizard.NextClicked();
            ServerConfigStep2 page = Assert.IsType<ServerConfigStep2>(wizard.CurrentPage);
            // The helper tells whether the error icon held in the named field is shown.
            Func<string, bool> sign = name => TestEnvironment.Field<PictureBox>(page, name).Visible;
            TextBox port = TestEnvironment.Field<TextBox>(page, "portNumberEdit");
            TextBox service = TestEnvironment.Field<TextBox>(page, "serviceNameEdit");
            TextBox password = TestEnvironment.Field<TextBox>(page, "rootPassword");
            TextBox repeat = TestEnvironment.Field<TextBox>(page, "rootPasswordRepeat");

            Assert.Equal("MySQL72_1", service.Text);
            Assert.False(sign("serviceErrorSign"));
            service.Text = "mysql72";
            Assert.True(sign("serviceErrorSign"));
            service.Text = "MySQL72_test";
            Assert.False(sign("serviceErrorSign"));

            // With both password boxes empty the sign is shown and Next stays disabled.
            Assert.True(sign("rootPwdErrorSign"));
            Assert.False(next.Enabled);
            // Matching three-character passwords are still flagged, and so is a mismatch; only the
            // matching pair abcd clears the sign.
            password.Text = "abc";
            repeat.Text = "abc";
            Assert.True(sign("rootPwdErrorSign"));
            repeat.Text = "abcd";
            Assert.True(sign("rootPwdErrorSign"));
            password.Text = "abcd";
            Assert.False(sign("rootPwdErrorSign"));

            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // Text, 79 and the port the open listener holds must each raise the port sign and keep
            // Next disabled.
            foreach (string wrong in new[] { "port", "79", ((IPEndPoint)listener.LocalEndpoint).Port.ToString() })
            {
                port.Text = wrong;
                Assert.True(sign("portErrorSign"), wrong);
                Assert.False(next.Enabled);
            }
            listener.Stop();
            // FreePort closes its listener before returning, so the port it gives is free when
            // typed in.
            int free = TestEnvironment.FreePort();
            port.Text = free.ToString();
            Assert.False(sign("portErrorSign"));
            Assert.True(next.Enabled);
            Assert.True(page.Next());
            Assert.Equal(free, controller.Port);
            Assert.Equal("MySQL72_test", controller.ServiceName);
            Assert.Equal("abcd", controller.RootPassword);
            // CreateService stays true because the checkbox was left as the page set it.
            Assert.True(controller.CreateService);
            wizard.Close();
        }

        [Fact]
        public void TheWindowWalksThePagesThenConfigures()
        {
            ServerConfigurationController controller;
            // createservice=false is passed, and the checkbox is also cleared below, so the run
            // makes no service.
            WizardForm wizard = Start(out controller, "7.3.1", "createservice=false");
            wizard.NextClicked();
            ServerConfigStep2 page = Assert.IsType<ServerConfigStep2>(wizard.CurrentPage);
            TestEnvironment.Field<CheckBox>(page, "createService").Checked = false;
            TestEnvironment.Field<TextBox>(page, "rootPassword").Text = "abcd";
            TestEnvironment.Field<TextBox>(page, "rootPasswordRepeat").Text = "abcd";
            wizard.NextClicked();
            // After the last page there is no current page, and configuration is running.
            Assert.Null(wizard.CurrentPage);
            // The loop polls for up to 600 × 50 ms = 30 s, pumping messages so the controller's
            // reports reach the form.
            for (int i = 0; i < 600 && controller.CurrentState == ConfigState.ConfigurationInProgress; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(50);
            }
            // One more pump after the loop handles anything queued when the state changed, before
            // the reports are read.
            Application.DoEvents();
            Assert.Equal(ConfigState.ConfigurationComplete, controller.CurrentState);
            Assert.Contains(" 26%  CurrentTaskEndedSuccessfully: The configuration file is written.", wizard.Reports.Cast<string>());
            Assert.True(File.Exists(controller.Template.ConfigurationFile));
            // Once configuration has ended, Next closes and disposes the window.
            wizard.NextClicked();
            Assert.True(wizard.IsDisposed);
        }
    }
}
