/*
 * Shows the controller's pages one at a time, then configures and lists the reports. Each page
 * gets its values in Activate and hands them back in Next. When the index runs past the last page,
 * CurrentPage gives null, and ShowPage starts the configuration in the same panel. The
 * controller's report and end events are marshalled onto the form's thread with BeginInvoke. They
 * can only fire after OnShown, because Configure is called only from ShowPage, so the window
 * handle already exists.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WexInstaller.Core;

namespace WexInstaller
{
    /// <summary>
    /// The wizard window: shows the controller's pages in turn, then runs the configuration and
    /// lists its reports with their percent.
    /// </summary>
    public class WizardForm : Form
    {
        private readonly ServerProductConfigurationController controller;
        private readonly UserControl[] pages;
        private readonly Panel pagePanel = new Panel();
        private readonly ListBox reports = new ListBox();
        private readonly ProgressBar progress = new ProgressBar();
        private readonly Button nextButton = new Button();
        private int pageIndex = -1;

        public WizardForm(ServerProductConfigurationController controller)
        {
            this.controller = controller;
            // An upgrade that reconfigures has no pages, so ShowPage(0) from OnShown starts the
            // configuration at once.
            this.pages = controller.NumPages > 0 ? controller.Pages : new UserControl[0];

            this.Text = "Server Configuration";
            this.ClientSize = new Size(580, 560);
            this.pagePanel.SetBounds(0, 0, 580, 500);
            this.reports.SetBounds(20, 20, 540, 440);
            this.progress.SetBounds(20, 470, 540, 20);
            this.nextButton.SetBounds(480, 520, 80, 26);
            this.nextButton.Text = "&Next >";
            this.nextButton.Click += (sender, e) => this.NextClicked();
            this.Controls.Add(this.pagePanel);
            this.Controls.Add(this.nextButton);

            // BeginInvoke posts each handler to the form's thread, whichever thread raises the
            // event, so the list and progress bar are only touched there.
            this.controller.ConfigurationEvent += (type, message, percent) =>
                this.BeginInvoke(new Action(() => this.ShowReport(type, message, percent)));
            this.controller.ConfigurationEnded += (sender, e) => this.BeginInvoke(new Action(this.ConfigurationEnded));
        }

        /// <summary>
        /// The reports of the configuration run, as shown.
        /// </summary>
        public ListBox.ObjectCollection Reports
        {
            get { return this.reports.Items; }
        }

        public UserControl CurrentPage
        {
            // Gives null before OnShown (index -1) and once the index passes the last page;
            // ShowPage takes that null as the signal to configure.
            get { return this.pageIndex >= 0 && this.pageIndex < this.pages.Length ? this.pages[this.pageIndex] : null; }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            this.ShowPage(0);
        }

        /// <summary>
        /// Takes the current page's values and shows the next page; after the last one, configures.
        /// </summary>
        public void NextClicked()
        {
            InstallerPanel page = this.CurrentPage as InstallerPanel;
            // The state stays ReadyForConfiguration only until the configuration runs; once it has
            // ended, this button reads Close and the else branch ends the form. Program.Main then
            // reads the state for its exit code.
            if (this.controller.CurrentState == ConfigState.ReadyForConfiguration)
            {
                // A page whose Next returns false stays shown.
                if (page == null || page.Next()) this.ShowPage(this.pageIndex + 1);
            }
            else
            {
                this.Close();
            }
        }

        private void ShowPage(int index)
        {
            this.pageIndex = index;
            // Removes the previous page before the next one, or the reports, are added.
            this.pagePanel.Controls.Clear();
            InstallerPanel page = this.CurrentPage as InstallerPanel;
            if (page == null)
            {
                this.StartConfiguration();
                return;
            }
            page.DataChanged += this.PageDataChanged;
            this.pagePanel.Controls.Add(page);
            page.Activate();
            // The page's NextOk decides whether the button is enabled; PageDataChanged keeps it
            // current while the user edits.
            this.nextButton.Enabled = page.NextOk;
        }

        private void PageDataChanged(object sender, EventArgs e)
        {
            this.nextButton.Enabled = ((InstallerPanel)sender).NextOk;
        }

        private void StartConfiguration()
        {
            this.pagePanel.Controls.Add(this.reports);
            this.pagePanel.Controls.Add(this.progress);
            // The button stays disabled until ConfigurationEnded, so Next cannot be clicked while
            // the configuration is running.
            this.nextButton.Enabled = false;
            this.controller.Configure();
        }

        private void ShowReport(ConfigurationEventType type, string message, int percent)
        {
            // The percent is right-aligned in three places: 5 gives "  5%" and 100 gives "100%".
            this.reports.Items.Add(string.Format("{0,3}%  {1}: {2}", percent, type, message));
            // ProgressBar.Value throws outside its default 0 to 100 range, so the value is
            // clamped: -1 shows 0 and 130 shows 100.
            this.progress.Value = Math.Max(0, Math.Min(100, percent));
        }

        private void ConfigurationEnded()
        {
            this.reports.Items.Add(this.controller.CurrentState == ConfigState.ConfigurationComplete
                ? "Configuration complete." : "Configuration ended with errors.");
            this.nextButton.Text = "&Close";
            this.nextButton.Enabled = true;
        }
    }
}
