/*
 * Configures an installed MySQL server product on Windows. Initialize reads the installed
 * product's registry values (install location, data location, version) to settle the service name,
 * the data directory and, on an upgrade, the existing defaults file, then builds an IniTemplate
 * from them. BackgroundConfigure then runs a chain of steps: ProcessTemplate fills in and
 * processes the template, ProcessService registers the service with a mysqld command line that
 * points at that file and starts or restarts it, and only after both succeed does it add a netsh
 * firewall rule, set the root password over a MySQL connection and rewrite the Start Menu client
 * shortcut. Each step reports progress as a share of 15 numbered steps. On uninstall, PreAction
 * removes the firewall rule and stops a running service.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.ServiceProcess;
using System.Windows.Forms;
using WexInstaller.Plugins.Properties;

namespace WexInstaller.Plugins
{
    /// <summary>
    /// Handles configuration of the MySQL Server product.
    /// </summary>
    [Core.ProductConfigurationAttribute("mysql-server", 1)]
    public class ServerConfigurationController : WexInstaller.Core.ServerProductConfigurationController
    {
        #region Member declarations
        /// <summary>
        /// Built once, on first use, by GetPages; it stays null when Reconfigure is true.
        /// </summary>
        private UserControl[] pages;
        /// <summary>
        /// Result flags for the three main steps. Each Process method sets its flag and returns it.
        /// </summary>
        private bool processedTemplate;
        private bool processedService;
        private bool processedSecuritySettings;
        /// <summary>
        /// Backing value for DataDir. Initialize writes this field directly, without the setter,
        /// and then builds the Template from it.
        /// </summary>
        private string dataDirectory;
        /// <summary>
        /// True when the data directory already existed before installation. It comes from the
        /// registry value "FoundExistingDataDir" equal to "1", or else from Directory.Exists, and
        /// is passed on to Template.FoundExistingDataDir.
        /// </summary>
        private bool foundDataDir = false;
        #endregion

        #region Constructors
        public ServerConfigurationController()
            : base()
        {
            this.CurrentState = WexInstaller.Core.ConfigState.ReadyForConfiguration;
            Core.Logger.LogInformation("Product configuration controller created.");
            // set the state of all the processes we will execute
            this.processedTemplate = false;
            this.processedService = false;
            this.processedSecuritySettings = false;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The number of pages (or screens, tasks etc).
        /// </summary>
        public override int NumPages
        {
            // Reconfiguring shows no wizard pages, so the count is 0. Otherwise it is 2, which
            // matches the two steps GetPages creates.
            get
            {
                if (this.Reconfigure)
                {
                    return 0;
                }
                return 2;
            }
        }

        /// <summary>
        /// The configuration wizard pages.
        /// </summary>
        public override UserControl[] Pages
        {
            get
            {
                // GetPages returns at once if pages were already built. When Reconfigure is true,
                // pages stays null, so this getter returns null.
                this.GetPages();
                return this.pages;
            }
        }

        /// <summary>
        /// Null until Initialize finds both an install location and a data directory.
        /// </summary>
        public Core.IniTemplate Template { get; set; }

        /// <summary>
        /// The service control manager used to add, remove and maintain the server's service
        /// </summary>
        public Core.MySQLServiceControlManager ScManager { get; set; }

        /// <summary>
        /// BackgroundConfigure maps this onto Template.ServerType. Values other than the three it
        /// maps leave the template's type unchanged.
        /// </summary>
        public ServerInstallationType ServerInstallType { get; set; }

        /// <summary>
        /// Set by Initialize, and true only for an upgrade of a product that is already installed.
        /// </summary>
        public bool Reconfigure { get; set; }

        /// <summary>
        /// When false, BackgroundConfigure stops after the template step, so no service, firewall
        /// rule, root password or shortcut change is made.
        /// </summary>
        public bool CreateService { get; set; }

        /// <summary>
        /// Found from the install location through ScManager. If that finds nothing, it falls back
        /// to "MySQL" plus the major and minor version, so version 5.5.20 gives "MySQL55".
        /// </summary>
        public string ServiceName { get; set; }

        public bool StartAtStartup { get; set; }

        /// <summary>
        /// Used as the password for the root login that then changes the password. When it is
        /// empty, the connection is made without a password.
        /// </summary>
        public string ExistingRootPassword { get; set; }

        /// <summary>
        /// Full path parsed out of the existing service's --defaults-file argument during a
        /// reconfigure.
        /// </summary>
        public string ExistingConfigFile { get; set; }

        public override bool IsRunning
        {
            get
            {
                // The location is joined to "bin\mysqld.exe" with no separator, so it must end
                // with a backslash. For example, "C:\MySQL\" gives "C:\MySQL\bin\mysqld.exe".
                string mysqldLoc = this.Owner.GetInstalledProductRegistryKey("Location");
                string mysqldPath = string.Format(@"{0}bin\mysqld.exe", mysqldLoc);
                return this.IsProcessRunning(mysqldPath);
            }
        }

        /// <summary>
        /// Returns true on the first running process whose main module path matches binaryPath, and
        /// false after checking every process.
        /// </summary>
        private bool IsProcessRunning(string binaryPath)
        {
            string lowerPath = binaryPath.ToLowerInvariant();
            foreach (Process proc in Process.GetProcesses())
            {
                // The name test comes first so MainModule is read only for mysqld processes; both
                // paths are lower-cased so the match ignores case. A process whose modules cannot
                // be read is passed over.
                try
                {
                    if (proc.ProcessName.Contains("mysqld") && proc.MainModule.FileName.ToLowerInvariant() == lowerPath)
                        return true;
                }
                catch (System.ComponentModel.Win32Exception) { }
            }

            return false;
        }

        public override string DataDir 
        {
            get { return dataDirectory; }
            // Keeps an existing Template's data directory in step with the controller.
            set 
            {
                this.dataDirectory = value;
                if (Template != null)
                    Template.DataDir = dataDirectory;
            }
        }

        #endregion

        #region Methods (Public)

        /// <summary>
        /// Lets the base class handle the pair first, then handles keys that no wizard page sets.
        /// Keys are matched without regard to case, and a pair with no value uses an empty string.
        /// </summary>
        public override void SetConfigurationValue(string[] pair)
        {
            base.SetConfigurationValue(pair);
            // these are not on the UI so be sure to treat them separately
            if (pair.Length > 0)
            {
                string val = pair.Length < 2 ? "" : pair[1];
                switch (pair[0].ToLowerInvariant())
                {
                    case "createservice":
                        bool result = true;
                        // A value that bool.TryParse rejects, such as "yes", leaves CreateService
                        // unchanged.
                        if (!bool.TryParse(val, out result)) break;
                        this.CreateService = result;
                        break;

                    case "servicename":
                        this.ServiceName = val;
                        // Naming a service implies that one should be created.
                        this.CreateService = true;
                        break;

                    case "existingrootpassword":
                    // Both key spellings set the same password.
                    case "existingpassword":
                        this.ExistingRootPassword = val;
                        break;
                }
            }
        }

        /// <summary>
        /// Initializes the instance and performs any other necessary preconfiguration steps.
        /// </summary>
        /// <param name="afterInstallation">Specifies whether this is called before or after installation.</param>
        public override void Initialize(bool afterInstallation)
        {
            Core.Logger.LogInformation("Product configuration controller initialization started.");
            // Creates a manager only when none was supplied, so one set beforehand is kept.
            if (ScManager == null)
                ScManager = new Core.MySQLServiceControlManager();

            // Stays empty when the product is not installed, and that later leaves Template null.
            string baseDir = string.Empty;
            if (this.Owner != null)
            {
                if (this.Owner.Installed)
                {
                    Core.Logger.LogInformation(string.Format("Product configuration controller found {0} installed.", this.Owner.Name));
                    baseDir = this.Owner.GetInstalledProductRegistryKey("Location");
                    this.dataDirectory = this.Owner.GetInstalledProductRegistryKey("DataLocation");
                    // The flag is only read from the registry before installation. After
                    // installation, the value found earlier is kept.
                    if(!afterInstallation)
                    {
                        this.foundDataDir = this.Owner.GetInstalledProductRegistryKey("FoundExistingDataDir") == "1";
                    }
                    string ver = this.Owner.GetInstalledProductRegistryKey("Version");
                    Version v = null;
                    if (!string.IsNullOrEmpty(ver)) v = new Version(ver);
                    // The service is looked up by install location first, and the name is built
                    // from the version only if that lookup finds nothing.
                    if (!string.IsNullOrEmpty(baseDir)) this.ServiceName = this.ScManager.FindServiceName(baseDir);
                    if (string.IsNullOrEmpty(this.ServiceName) && v != null)
                        this.ServiceName = string.Format("MySQL{0}{1}", v.Major, v.Minor);
                }
                else if(string.IsNullOrEmpty(this.dataDirectory))
                {
                    // No product is installed and no data directory is set yet, so the default one
                    // is chosen.
                    SetDefaultDataDir();
                }

                // Before installation, a data directory that already exists on disk is also
                // counted as found, unless the registry already said so.
                if (!afterInstallation && !foundDataDir)
                {
                    foundDataDir = Directory.Exists(dataDirectory);
                }

                // Both conditions are needed: an upgrade of a product that is not installed is not
                // a reconfigure.
                this.Reconfigure = this.Owner.IsUpgrade && this.Owner.Installed;

                // next we will get the config file from the service name
                if (this.Reconfigure)
                {
                    // No page asks for the service when reconfiguring, so the existing one is
                    // updated and restarted.
                    this.CreateService = true;
                    // Matches a quoted defaults-file argument that has a space on each side, which
                    // is the form ProcessService writes. For example, "C:\MySQL\bin\mysqld"
                    // --defaults-file="C:\data\my.ini" MySQL55 yields C:\data\my.ini.
                    System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(@" --defaults-file=""(?<iniLocation>.+)?"" ");
                    System.Text.RegularExpressions.Match m = r.Match(ScManager.BinaryPath(this.ServiceName));
                    if (m.Success)
                    {
                        this.ExistingConfigFile = Path.GetFullPath(m.Groups["iniLocation"].Value);
                        // The existing file is copied into the data directory under its own file
                        // name. Any failure of the copy is ignored, including a file that already
                        // exists there, because File.Copy does not overwrite.
                        string dest = Path.Combine(dataDirectory, Path.GetFileName(this.ExistingConfigFile));
                        try
                        {
                            File.Copy(this.ExistingConfigFile, dest);
                        }
                        catch { }
                    }
                }
            }
            // A template needs both an install location and a data directory; otherwise Template
            // is set to null.
            if (!string.IsNullOrEmpty(baseDir) && !string.IsNullOrEmpty(this.dataDirectory))
            {
                Core.Logger.LogInformation("Product configuration controller creating new template instance.");
                this.Template = new WexInstaller.Core.IniTemplate(baseDir, this.dataDirectory, Core.InstallerConfiguration.TemplateName, this.dataDirectory);
                this.Template.FoundExistingDataDir = foundDataDir;
                // Networking and port are read back from the template so that the controller
                // starts from the current settings. A port that is not numeric leaves Port
                // unchanged.
                this.EnableTCPIP = this.Template.EnableNetworking;

                int val = 0;
                if (int.TryParse(this.Template.Port, out val)) this.Port = val;
            }
            else
            {
                Core.Logger.LogInformation("Product not currently installed.");
                this.Template = null;
            }
        }

        /// <summary>
        /// Builds the default data directory under CommonApplicationData from the product version.
        /// For example, version "5.5.20" gives ...\MySQL\MySQL Server 5.5.
        /// </summary>
        private void SetDefaultDataDir()
        {
            var ver = new Version(this.Owner.Version);
            this.dataDirectory = Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), 
                string.Format(@"MySQL\MySQL Server {0}.{1}", ver.Major, ver.Minor));
        }

        /// <summary>
        /// Performs any necessary actions before product actions are invoked.
        /// </summary>
        public override void PreAction()
        {
            // Only an uninstall needs work before the product actions run.
            if (this.Owner.CurrentState == WexInstaller.Core.ProductState.Uninstalling)
            {
                // Deletes the rule for the current Port. netsh is tried with both syntaxes until
                // one reports success.
                this.RemoveFirewallRule();
                // stop the service if we are going to uninstall the product
                if (this.ServiceName != null && this.ScManager.GetServiceStatus(this.ServiceName) == ServiceControllerStatus.Running)
                {
                    // The service is stopped only if it is known and running.
                    this.ScManager.Stop(this.ServiceName);
                }
            }
        }

        /// <summary>
        /// Performs any necessary actions after product actions are complete.
        /// </summary>
        public override void PostAction()
        {
            // Re-reads the registry now that installation has written the product's location and
            // version, which rebuilds Template.
            this.Initialize(true);
        }
        #endregion

        #region Member Access

        /// <summary>
        /// Performs the actual setting of options against the product.
        /// </summary>
        /// <param name="sender">The object that requisitions the thread creation and runs the work.</param>
        /// <param name="e">The event arguments required for our database work in this instance.</param>
        protected override void BackgroundConfigure(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // if we don't have a template then initialize has not been called
            if (this.Template == null)
                this.Initialize(true);

            // The steps are chained: the service needs a processed template, and the firewall
            // rule, root password and shortcut change all need a working service. The results of
            // the last three steps are not checked here.
            Core.Logger.LogInformation("Beginning product configuration.");
            if (this.ProcessTemplate())
            {
                if (this.CreateService && this.ProcessService())
                {
                    if (this.Template.EnableNetworking) this.CreateFirewallRule();
                    this.ProcessSecuritySettings();
                    this.ProcessStartMenuLink();
                }
            }
        }

        /// <summary>
        /// Percentage of completion for the given step out of 15 steps.
        /// </summary>
        /// <param name="step"></param>
        /// <returns></returns>
        private int CurrentPercent(int step)
        {
            // Uses integer division, so the value is truncated before rounding. Step 1 gives
            // 100/15 = 6, step 8 gives 53 and step 14 gives 93.
            double stepPercent = (step * 100) / 15;
            return (int)Math.Round(stepPercent);
        }

        /// <summary>
        /// Validates and processes the configuration template file.
        /// </summary>
        /// <returns>True if the template file is created successfully.</returns>
        private bool ProcessTemplate()
        {
            this.ReportStatus(Core.ConfigurationEventType.Information, Resources.ServerConfigEventValidTemplateInfo, this.CurrentPercent(1));
            // An invalid template stops the whole configuration, because BackgroundConfigure
            // checks this method's result.
            if (this.Template.IsValid)
            {
                this.ReportStatus(Core.ConfigurationEventType.CurrentTaskEndedSuccessfully, Resources.ServerConfigEventValidTemplateSuccess, this.CurrentPercent(2));
                // setup our storage parameters
                switch (this.ServerInstallType)
                {
                    case ServerInstallationType.Dedicated:
                        this.Template.ServerType = Core.IniServerType.Dedicated;
                        break;
                    case ServerInstallationType.Developer:
                        this.Template.ServerType = Core.IniServerType.Developer;
                        break;
                    case ServerInstallationType.Server:
                        this.Template.ServerType = Core.IniServerType.Server;
                        break;
                }
                // Fixed tuning values set on every run, whatever the wizard choices.
                this.Template.MyisamUsage = .05d;
                this.Template.SkipInnodb = false;
                this.Template.DefaultStorageEngine = "INNODB";
                this.Template.DefaultCharacterSet = "utf8";
                this.Template.NumberConnections = 20d;
                this.Template.UseQueryCache = 0d;
                this.Template.InnoDBBPSUsage = .5d;

                this.Template.EnableNetworking = this.EnableTCPIP;
                // The port is written only when TCP/IP is on, so the template keeps its own port
                // otherwise.
                if (this.EnableTCPIP) this.Template.Port = this.Port.ToString();

                this.ReportStatus(Core.ConfigurationEventType.Information, Resources.ServerConfigEventProcessTemplateInfo, this.CurrentPercent(3));
                // Applies every value set above to the template. Steps 3 and 4 report around this
                // call.
                this.Template.ProcessTemplate();
                this.ReportStatus(Core.ConfigurationEventType.CurrentTaskEndedSuccessfully, Resources.ServerConfigEventProcessTemplateSuccess, this.CurrentPercent(4));
                this.processedTemplate = true;
            }
            else
            {
                this.ReportError(Resources.ServerConfigEventProcessTemplateError);
                this.processedTemplate = false;
            }
            return this.processedTemplate;
        }

        /// <summary>
        /// Processes the service installation and startup if specified by the user.
        /// </summary>
        /// <returns>True if the service was created (and possibly started) successfully.</returns>
        private bool ProcessService()
        {
            // Starts false, so any exception below makes the method return false.
            this.processedService = false;
            try
            {
                // An existing service is updated and restarted; a new one is added and started.
                bool exists = this.ScManager.ServiceExists(this.ServiceName);
                this.ReportStatus(Core.ConfigurationEventType.Information, Resources.ServerConfigEventConfigureServiceInfo, this.CurrentPercent(5));

                // The command line has the form "<BaseDir>bin\mysqld" --defaults-file="<config>"
                // <ServiceName>. Initialize's regex depends on this form to find the config file
                // during a reconfigure.
                if (exists)
                    this.ScManager.Update(this.ServiceName, string.Format("\"{0}bin\\mysqld\" --defaults-file=\"{1}\" {2}",
                        this.Template.BaseDir, this.Template.ConfigurationFile, this.ServiceName));
                else this.ScManager.Add(this.ServiceName, this.ServiceName,
                    string.Format("\"{0}bin\\mysqld\" --defaults-file=\"{1}\" {2}", this.Template.BaseDir, this.Template.ConfigurationFile, this.ServiceName));
                this.ReportStatus(Core.ConfigurationEventType.CurrentTaskEndedSuccessfully, Resources.ServerConfigEventConfigureServiceSuccess, this.CurrentPercent(6));

                this.ReportStatus(Core.ConfigurationEventType.Information, Resources.ServerConfigEventStartServiceInfo, this.CurrentPercent(7));
                if (exists) this.ScManager.Restart(this.ServiceName);
                else this.ScManager.Start(this.ServiceName);
                this.ReportStatus(Core.ConfigurationEventType.CurrentTaskEndedSuccessfully, Resources.ServerConfigEventStartServiceSuccess, this.CurrentPercent(8));
                this.processedService = true;
            }
            catch
            {
                // Any exception from adding, updating or starting the service is reported as one
                // configuration error.
                this.ReportError(Resources.ServerConfigEventConfigureServiceError);
            }
            return this.processedService;
        }

        /// <summary>
        /// Sets the root password of the server.
        /// </summary>
        /// <returns>True if all security steps were successful.</returns>
        private bool ProcessSecuritySettings()
        {
            MySql.Data.MySqlClient.MySqlCommand cmd = new MySql.Data.MySqlClient.MySqlCommand();
            try
            {
                this.ReportStatus(Core.ConfigurationEventType.Information, Resources.ServerConfigEventSecuritySettingsInfo, this.CurrentPercent(11));
                // start by setting the password directly on the mysql.user table

                string str = string.Format("server=localhost;user id=root;port={0};database=mysql;",
                    this.Template.Port);
                // Connects as root to localhost on the template's port, using the mysql database.
                MySql.Data.MySqlClient.MySqlConnectionStringBuilder builder = new MySql.Data.MySqlClient.MySqlConnectionStringBuilder(str);
                if (!string.IsNullOrEmpty(ExistingRootPassword))
                    builder.Password = ExistingRootPassword;

                cmd.Connection = new MySql.Data.MySqlClient.MySqlConnection(builder.ConnectionString);
                cmd.Connection.Open();
                // Updates the Password column of every row for user root, on any host, with the
                // hash of RootPassword. FLUSH PRIVILEGES then makes the server reload the grant
                // tables so that the new password takes effect.
                cmd.CommandText = "UPDATE mysql.user SET Password=Password(@password) WHERE User='root'";
                cmd.Parameters.AddWithValue("@password", this.RootPassword);
                cmd.ExecuteNonQuery();
                cmd.CommandText = "FLUSH PRIVILEGES";
                cmd.ExecuteNonQuery();

                cmd.Connection.Close();
                this.ReportStatus(Core.ConfigurationEventType.CurrentTaskEndedSuccessfully, Resources.ServerConfigEventSecuritySettingsSuccess, this.CurrentPercent(12));

                this.processedSecuritySettings = true;
            }
            catch (MySql.Data.MySqlClient.MySqlException e)
            {
                this.ReportError(string.Format(Resources.ServerConfigEventSecuritySettingsError, e.Message));
                this.processedSecuritySettings = false;
            }
            finally
            {
                // Runs on success and on failure, so the connection is closed either way.
                if (cmd.Connection != null) cmd.Connection.Close();
            }
            return this.processedSecuritySettings;
        }

        /// <summary>
        /// Finds the first "Command Line Client" shortcut in the common Start Menu folder
        /// Programs\MySQL\&lt;ProductSubPath&gt; and points its defaults-file argument at
        /// Template.ConfigurationFile. Any exception reports the error status at 100 percent and
        /// returns false.
        /// </summary>
        private bool ProcessStartMenuLink()
        {
            bool res = true;
            // refresh the start menu with the data/my.ini
            this.ReportStatus(Core.ConfigurationEventType.Information, Resources.ServerConfigEventShortcutInfo, this.CurrentPercent(13));
            try
            {
                Shell32.Shell shell = new Shell32.ShellClass();
                string prog = ((Shell32.Folder2)shell.NameSpace(Shell32.ShellSpecialFolderConstants.ssfCOMMONSTARTMENU)).Self.Path;
                string folder = string.Format(@"{0}\Programs\MySQL\{1}", prog, this.Owner.ProductSubPath);
                Shell32.Folder item = shell.NameSpace(folder);
                Shell32.ShellLinkObject link = null;
                foreach (Shell32.FolderItem f in item.Items())
                {
                    if (f.IsLink && f.Name.Contains("Command Line Client"))
                    {
                        link = (Shell32.ShellLinkObject)f.GetLink;
                        // get the current argv and substitute the new my.ini location
                        string argv = link.Arguments;
                        int loc = argv.IndexOf("defaults-file");
                        // A shortcut with no defaults-file argument ends the search without a
                        // change.
                        if (loc < 0) break;
                        // advance our string pointer to the ending of the 'defaults-file' string
                        loc += "defaults-file".Length - 1;
                        // advance to the location of '='
                        char c = NextNonWhitespaceChar(argv, ref loc);
                        // we should be at '=' now
                        if (c != '=') break;

                        // advance to the location of beginning quote or first character of path
                        c = NextNonWhitespaceChar(argv, ref loc);
                        // grab our substring
                        int start = loc;
                        // For arguments "--defaults-file=C:\old\my.ini" "-uroot", loc first lands
                        // on the last "e" of defaults-file. The next call moves to "=", and the
                        // one after that moves to "C". Because "C" is not a quote, the path runs
                        // from "C" up to the next quote: C:\old\my.ini. When the path is quoted,
                        // start skips the opening quote.
                        if (c == '"') start = loc + 1;
                        int end = argv.IndexOf("\"", start);
                        if (end == -1) end = argv.Length;
                        string path = argv.Substring(start, end-start);
                        // The shortcut is saved only when the path differs. Replace swaps every
                        // occurrence of the old path in the arguments.
                        if (path != this.Template.ConfigurationFile)
                        {
                            // substitute the argv arguments and save
                            link.Arguments = argv.Replace(path, this.Template.ConfigurationFile);
                            link.Save(f.Path);
                        }

                        this.ReportStatus(Core.ConfigurationEventType.Information, Resources.ServerConfigEventShortcutSucceeded, this.CurrentPercent(14));
                        // Only the first matching shortcut is handled.
                        break;
                    }
                }
            }
            catch
            {
                res = false;
                this.ReportStatus(Core.ConfigurationEventType.Information, Resources.ServerConfigEventShortcutError, 100);
            }
            return res;
        }

        /// <summary>
        /// Moves index forward one character at a time, starting after the current position. It
        /// returns the first non-whitespace character and leaves index on it.
        /// </summary>
        private char NextNonWhitespaceChar(string arguments, ref int index)
        {
            char c = '\0';
            do
            {
                if (!char.IsWhiteSpace(arguments, ++index))
                {
                    c = arguments[index];
                    break;
                }
            } while (index < arguments.Length);
            return c;
        }

        /// <summary>
        /// Tries the older "netsh firewall" syntax first, then "netsh advfirewall firewall", and
        /// stops at the first whose output contains "Ok." followed by a blank line. For add on port
        /// 3306, the second form is: advfirewall firewall add rule name="Port 3306" protocol=TCP
        /// localport=3306 dir=in action=allow.
        /// </summary>
        private bool RunNetShellProcess(string action, string port, string serviceName)
        {
            bool res = false;
            Process pipeproc = new Process();
            int i = 0;
            string[] argvs = new string[]{" firewall {0} portopening protocol=TCP port={1} profile=ALL",
                " advfirewall firewall {0} rule name=\"Port {1}\" protocol=TCP localport={1}"};
            // Quotes are stripped from the service name because it is placed inside the quoted
            // name= argument. These suffixes are appended only for "add", so delete ignores
            // serviceName.
            string[] addArgvs = new string[]{String.Format(" name=\"{0}\" mode=ENABLE scope=ALL", (serviceName ?? string.Empty).Replace("\"", string.Empty)),
                " dir=in action=allow"};

            do
            {
                pipeproc.StartInfo.FileName = "netsh.exe";
                pipeproc.StartInfo.UseShellExecute = false;
                pipeproc.StartInfo.CreateNoWindow = true;
                pipeproc.StartInfo.RedirectStandardOutput = true;
                pipeproc.StartInfo.Arguments = string.Format(argvs[i], action, port);
                pipeproc.StartInfo.Verb = "runas";
                if (action == "add") pipeproc.StartInfo.Arguments += addArgvs[i];
                Core.Logger.LogInformation(string.Format(Resources.ServerConfigEventFirewallSettingNetshCmd, pipeproc.StartInfo.Arguments));
                pipeproc.Start();
                // Standard output is read to the end before WaitForExit, so a full output pipe
                // cannot block the child process.
                string response = pipeproc.StandardOutput.ReadToEnd();
                pipeproc.WaitForExit();
                // Closing releases the process so that the same Process object can be started
                // again for the second syntax.
                pipeproc.Close();
                res = response.Contains("Ok.\r\n\r\n");

                if (!res) Core.Logger.LogInformation(string.Format(Resources.ServerConfigEventFirewallSettingNetshCmdResults, response));
                i++;
                
            } while (!res && i < 2);   

            // When both syntaxes fail, a tip is logged as well as the failed output.
            if(!res) Core.Logger.LogInformation(Resources.ServerConfigEventFirewallSettingsTip);
            return res;
        }

        /// <summary>
        /// Reports steps 9 and 10. A failure is reported as an error, but BackgroundConfigure goes
        /// on to the security and shortcut steps.
        /// </summary>
        private void CreateFirewallRule()
        {
            this.ReportStatus(Core.ConfigurationEventType.Information, 
                string.Format(Resources.ServerConfigEventFirewallSettingInfo, this.ServiceName, this.Port), this.CurrentPercent(9));
            if (this.RunNetShellProcess("add", this.Port.ToString(), this.ServiceName))
            {
                this.ReportStatus(Core.ConfigurationEventType.CurrentTaskEndedSuccessfully, Resources.ServerConfigEventFirewallSettingSucceeded, this.CurrentPercent(10));
            }
            else
            {
                this.ReportStatus(Core.ConfigurationEventType.Error, Resources.ServerConfigEventFirewallSettingFailed, this.CurrentPercent(10));
            }
        }

        private void RemoveFirewallRule()
        {
            // Only the port identifies the rule to delete. In the advfirewall form the rule name
            // is "Port <port>".
            this.RunNetShellProcess("delete", this.Port.ToString(),string.Empty);
        }
        
        #endregion

        #region Methods (Private)
        /// <summary>
        /// Retrieves of sets the pages (or tasks) for the configuration utility.
        /// </summary>
        private void GetPages()
        {
            // Pages are created once and then reused by later calls.
            if (this.pages != null) return;
            if (this.Reconfigure)
            {
                Core.Logger.LogInformation("Setting up product configuration controller for reconfiguration.");
                //number of pages will be zero if reconfigure
            }
            else
            {
                Core.Logger.LogInformation("Setting up product configuration controller for new installation.");
                // NumPages is 2 on this branch, which matches the two steps assigned below.
                this.pages = new UserControl[this.NumPages];
                this.pages[0] = new ServerConfigStep1(this);
                this.pages[1] = new ServerConfigStep2(this);
            }
        }

        /// <summary>
        /// Developer maps to the development text and Server to the server text. Any other value
        /// maps to the dedicated text.
        /// </summary>
        private string GetServerTypeAsString()
        {
            if (this.ServerInstallType == ServerInstallationType.Developer) return Resources.ConfigMachineTypeDevelopment;
            return this.ServerInstallType == ServerInstallationType.Server
                ? Resources.ConfigMachineTypeServer
                : Resources.ConfigMachineTypeDedicated;
        }
        #endregion
    }
}
