using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace WexInstaller.Core
{
    public delegate void ConfigurationEventHandler(ConfigurationEventType type, string message, int percent);

    /// <summary>
    /// The base of a server product's configuration controller: the settings that the wizard pages
    /// show, the steps around the product's own install, and a background configuration run whose
    /// reports reach whoever listens.
    /// </summary>
    public abstract class ServerProductConfigurationController
    {
        private int lastPercent;

        /// <summary>
        /// Raised for each report of a configuration run, on the thread that runs it.
        /// </summary>
        public event ConfigurationEventHandler ConfigurationEvent;

        /// <summary>
        /// Raised once a configuration run has ended; CurrentState then tells how.
        /// </summary>
        public event EventHandler ConfigurationEnded;

        public Product Owner { get; set; }

        public ConfigState CurrentState { get; set; }

        public bool EnableTCPIP { get; set; }

        public int Port { get; set; }

        public string RootPassword { get; set; }

        public virtual string DataDir { get; set; }

        public abstract int NumPages { get; }

        public abstract UserControl[] Pages { get; }

        public abstract bool IsRunning { get; }

        /// <summary>
        /// Takes one key=value setting; keys ignore case, and a value that does not parse leaves the
        /// setting as it was.
        /// </summary>
        public virtual void SetConfigurationValue(string[] pair)
        {
            if (pair.Length < 2) return;
            switch (pair[0].ToLowerInvariant())
            {
                case "port":
                    int port;
                    if (int.TryParse(pair[1], out port)) this.Port = port;
                    break;
                case "enabletcpip":
                    bool enable;
                    if (bool.TryParse(pair[1], out enable)) this.EnableTCPIP = enable;
                    break;
                case "rootpassword":
                    this.RootPassword = pair[1];
                    break;
            }
        }

        public virtual void Initialize(bool afterInstallation)
        {
        }

        public virtual void PreAction()
        {
        }

        public virtual void PostAction()
        {
        }

        /// <summary>
        /// Runs BackgroundConfigure on a background worker; ConfigurationEnded tells when it is done.
        /// </summary>
        public void Configure()
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += this.BackgroundConfigure;
            worker.RunWorkerCompleted += (sender, e) =>
            {
                if (e.Error != null) this.ReportError(e.Error.Message);
                if (this.CurrentState == ConfigState.ConfigurationInProgress)
                    this.CurrentState = ConfigState.ConfigurationComplete;
                if (this.ConfigurationEnded != null) this.ConfigurationEnded(this, EventArgs.Empty);
            };
            this.CurrentState = ConfigState.ConfigurationInProgress;
            this.lastPercent = 0;
            worker.RunWorkerAsync();
        }

        protected virtual void BackgroundConfigure(object sender, DoWorkEventArgs e)
        {
        }

        protected void ReportStatus(ConfigurationEventType type, string message, int percent)
        {
            this.lastPercent = percent;
            if (type == ConfigurationEventType.Error)
            {
                Logger.LogWarning(message);
            }
            else
            {
                Logger.LogInformation(message);
            }
            if (this.ConfigurationEvent != null) this.ConfigurationEvent(type, message, percent);
        }

        /// <summary>
        /// Reports an error at the run's current percent and marks the run as failed.
        /// </summary>
        protected void ReportError(string message)
        {
            this.CurrentState = ConfigState.ConfigurationError;
            this.ReportStatus(ConfigurationEventType.Error, message, this.lastPercent);
        }
    }
}
