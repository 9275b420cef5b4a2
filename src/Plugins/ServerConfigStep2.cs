/*
 * Wizard panel that collects the TCP/IP, Windows service and root password settings for a MySQL
 * server instance and hands them to a ServerConfigurationController. Activate fills the fields in
 * one of two ways: from the controller's template when updating or reconfiguring, or with fresh
 * defaults. Fresh defaults are the first port from 3306 upward with no active TCP listener and a
 * service name built from the product version. Each edit handler validates its own field and shows
 * or hides a warning sign, and UpdateNextButton lets the wizard advance only while all three signs
 * are hidden. Next copies the field values into the controller. currentPort is shared by the port
 * handler, Activate and Next, with 0 marking an unusable port.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Net;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using WexInstaller.Core;
using WexInstaller.Plugins.Properties;

namespace WexInstaller.Plugins
{
	/// <summary>
	/// Simple control panel to configure a MySQL server instance.
	/// </summary>
	public class ServerConfigStep2 : InstallerPanel
	{

		/// <summary>
		/// Supplies the template, service manager and owning product state that Activate and the
		/// checks read, and receives the chosen settings in Next.
		/// </summary>
		private ServerConfigurationController Controller { get; set; }

		/// <summary>
		/// Port last accepted by portNumber_TextChanged, or 0 when the text is not a usable port;
		/// Activate may overwrite it from the template, and Next stores it only when TCP/IP is
		/// enabled.
		/// </summary>
		private int currentPort;

		/// <summary>
		/// Set only by Activate during update or reconfiguration, from the controller's service
		/// name; otherwise it stays empty.
		/// </summary>
		private string originalServiceName = "";
		private IContainer components;
		private PictureBox pictureBox2;
		private PictureBox pictureBox3;
		private PictureBox pictureBox4;
		private CheckBox enableTCPIP;
		private Label networkingDescriptionLabel;
		private Label serviceDescriptionLabel;
		private Label securityDescriptionLabel;
		private PictureBox pictureBox5;
		private TextBox portNumberEdit;
		private Label portLabel;
		private Label serviceLabel;
		private TextBox serviceNameEdit;
		private PictureBox pictureBox6;
		private Label securitySettingsLabel;
		private Label passwordLabel;
		private TextBox rootPassword;
		private Label repeatPasswordLabel;
		private TextBox rootPasswordRepeat;
		private PictureBox portErrorSign;
		private ToolTip portTip;
		private PictureBox rootPwdErrorSign;
		private ToolTip rootPwdTip;
		private Label rootPasswordError;
		private PictureBox serviceErrorSign;
		private ToolTip serviceTip;
		private Label existingPasswordLabel;
		private TextBox existingRootPassword;
		private CheckBox createService;
		private TableLayoutPanel tableLayoutPanel1;

        public ServerConfigStep2(ServerConfigurationController controller)
		{
			InitializeComponent();

			this.Caption = "MySQL Server Configuration";
			this.Controller = controller;

			// The tool tips are created after InitializeComponent. The service warning has a
			// single reason, so its text is set once, while the port and password tips are
			// rewritten by their checks.
			this.portTip = new ToolTip();
			this.serviceTip = new ToolTip();
			this.serviceTip.SetToolTip(this.serviceErrorSign, Resources.ServerConfigServiceNameInUse);
			this.rootPwdTip = new ToolTip();
		}

		private bool PortIsAvailable(int port)
		{
			// Only active TCP listeners are examined; a port counts as taken if a listener on any
			// local address uses it.
			IPGlobalProperties props = IPGlobalProperties.GetIPGlobalProperties();

            // Look in TCP
            IPEndPoint[] tcpListeners = props.GetActiveTcpListeners();
            
            foreach (IPEndPoint endPoint in tcpListeners)
            {
                if (endPoint.Port == port)
                    return false;
            }

			return true;
		}

		private bool ServiceNameAvailable(string name)
		{
            // The service manager ignores case, so "mysql55" collides with an existing "MySQL55".
            return !Controller.ScManager.ServiceExists(name);
		}

		/// <summary>
		/// This method is called whenever the panel is revealed to the user.
		/// </summary>
		public override void Activate()
		{
			// -1 marks "not yet parsed" for the retry loop below.
			int port = -1;

			bool isUpdate = Controller.Owner.CurrentState == ProductState.Updating;

			if (Controller.Template != null && (isUpdate || Controller.Template.Reconfiguring))
			{
				Logger.LogInformation("Preparing update configuration.");

				// load and restore settings if being reconfigured
				enableTCPIP.Checked = Controller.Template.EnableNetworking;
				// Assigning Checked a value it already holds raises no CheckedChanged, so the
				// handler is called directly to sync the port box and rerun its check.
				enableTCPIP_CheckedChanged(null, null);

				portNumberEdit.Text = Controller.Template.Port;

				// If the template's port does not parse, it is replaced with "3306" and parsed
				// again, so a stored "abc" ends as port 3306.
				do
				{
					try
					{
						port = int.Parse(Controller.Template.Port);
					}
					catch (Exception)
					{
						// be lazy...
						Controller.Template.Port = "3306";
					}
				} while (port == -1);

				// This overwrites whatever the TextChanged handler left, so currentPort holds the
				// template's port even if the handler rejected it; the warning sign keeps the
				// handler's verdict.
				currentPort = port;

				if (!String.IsNullOrEmpty(Controller.ServiceName))
				{
					originalServiceName = Controller.ServiceName;
					serviceNameEdit.Text = Controller.ServiceName;

					// if the value suggested from the template isn't available, 
					// disable the service name edit box
					if (!ServiceNameAvailable(originalServiceName))
					{
						// A name that is already registered is kept: the box is locked with no
						// warning, and createService is forced on and locked.
						serviceNameEdit.Enabled = false;
						serviceErrorSign.Visible = false;  // don't show the error
						createService.Checked = true;
						createService.Enabled = false;
					}
				}
				else
				{
					SetDefaultServiceName();
				}
			}
			else
			{
				Logger.LogInformation("Preparing new configuration.");

                // Example: with 3306 and 3307 both being listened on, the loop settles on 3308.
                this.currentPort = 3306;

				// see if default port is available, use the next free one if not
				while (!PortIsAvailable(this.currentPort))
                    this.currentPort++;

                portNumberEdit.Text = this.currentPort.ToString();

                Logger.LogInformation(String.Format("Suggesting initial port: {0}", currentPort));

				// create new service name
				SetDefaultServiceName();
			}

			// Preset focus to one of the fields.
			TextBox passwordField = rootPassword;

			// If we are updating the password field defaults to the existing-box.
			if (isUpdate || (Controller.Template != null && Controller.Template.FoundExistingDataDir))
			{
				// The current-password row appears for updates and whenever an existing data
				// directory was found; Next reads that box only while it is visible.
				existingPasswordLabel.Visible = true;
				existingRootPassword.Visible = true;

				passwordField = existingRootPassword;
			}

            // force creation of service in the upcoming install, if requested
            Controller.CreateService = createService.Checked;

			// Runs the password check before the user types, so the Next state is right from the
			// start; two empty boxes match but trim to length 0, so the warning shows.
			CheckPasswords();

			passwordField.Focus();

			base.Activate();
		}

		private void CheckPasswords()
		{
			// Cleared on every check; Next assigns the value actually used.
			Controller.RootPassword = null;

            string password1 = rootPassword.Text;
            string password2 = rootPasswordRepeat.Text;

			// The entries are compared as typed, since Next stores the first as typed; the minimum
			// length of 4 characters, checked after a mismatch, counts no leading or trailing spaces.
			if (password1 != password2)
			{
				rootPwdErrorSign.Visible = true;
				rootPwdTip.SetToolTip(rootPwdErrorSign, Resources.ServerConfigPasswordsDoNotMatch);
			}
			else if (password1.Trim().Length < 4)
			{
                rootPwdErrorSign.Visible = true;
                rootPwdTip.SetToolTip(rootPwdErrorSign, Resources.ServerConfigPasswordNotGoodEnough);
			}
			else
			{
				rootPwdErrorSign.Visible = false;
			}

			UpdateNextButton();
		}

		private void SetDefaultServiceName()
		{
			// set default service name
			string serviceName = Controller.ServiceName;

			if (String.IsNullOrEmpty(serviceName))
			{
				Logger.LogWarning("The original service name from the server controller is empty. Creating own default.");

                // Version parsing throws if Owner.Version is not a valid version string; "5.5.20"
                // gives "MySQL55".
                Version version = new Version(this.Controller.Owner.Version);

				serviceName = String.Format("MySQL{0}{1}", version.Major, version.Minor);
			}

            // If the user is updating, just use the service name that already exists in the controller.
            bool isUpdate = Controller.Owner.CurrentState == ProductState.Updating;
            // During an update the name is used without any availability check.
            if (!isUpdate && !String.IsNullOrEmpty(serviceName))
            { 
				// see if default service name is already in use
				int revision = 0;
				string baseName = serviceName;
				// Tries baseName_1, baseName_2 and so on while the name is taken; after revision
				// 100 the last candidate, baseName_100, is kept whether it is free or not.
				while (!ServiceNameAvailable(serviceName) && (revision < 100))
				{
					// pick alternative service name
					serviceName = String.Format("{0}_{1}", baseName, ++revision);
				}
			}

			Logger.LogInformation("Suggesting default service name: " + serviceName);

			// Raises serviceName_TextChanged, which shows the warning if the name is still
			// unusable.
			serviceNameEdit.Text = serviceName;
		}

		/// <summary>
		/// Allow installation to continue.  This method must be overriden.
		/// </summary>
		public override bool Next()
		{
			// The existing password is passed on only when Activate revealed its box.
			if (existingRootPassword.Visible)
				Controller.ExistingRootPassword = existingRootPassword.Text;

			Controller.RootPassword = rootPassword.Text;
			Controller.CreateService = createService.Checked;
			// Trimmed to match the value that serviceName_TextChanged checked.
			Controller.ServiceName = serviceNameEdit.Text.Trim();
			Controller.EnableTCPIP = enableTCPIP.Checked;

			// Controller.Port is left untouched when TCP/IP is off.
			if (Controller.EnableTCPIP)
				Controller.Port = currentPort;

			Logger.LogInformation(String.Format("Advancing to next step using:\n\tCreate Service: {0}\n\tService Name: {1}\n\tEnable TCP/IP: {2}\n\tPort: {3}",
				createService.Checked, Controller.ServiceName, enableTCPIP.Checked, currentPort));

			return base.Next();
		}

		private void UpdateNextButton()
		{
			// The warning signs' visibility is the shared validity state set by the three checks,
			// and Next is allowed only when none is visible.
			nextOk = (!this.portErrorSign.Visible && !this.serviceErrorSign.Visible && !this.rootPwdErrorSign.Visible);

			SignalChange();
		}

		private void portNumber_TextChanged(object sender, EventArgs e)
		{
			string port = portNumberEdit.Text.Trim();

			// 0 is the invalid marker, and TryParse also leaves 0 on failure. Examples: "abc" and
			// "70" get the invalid-port tip, a free "3306" clears the sign, and a port already in
			// use gets the in-use tip.
			currentPort = 0;

			if (int.TryParse(port, NumberStyles.Integer, CultureInfo.InvariantCulture, out currentPort) == false)
			{
				portTip.SetToolTip(portErrorSign, Resources.ServerConfigInvalidPort);
			}
			else if (currentPort < 80 || currentPort > 65535)
			{
				portTip.SetToolTip(portErrorSign, Resources.ServerConfigInvalidPort);
				currentPort = 0;
			}
			else if (!PortIsAvailable(currentPort))
			{
				currentPort = 0;
				portTip.SetToolTip(portErrorSign, Resources.ServerConfigPortInUse);
			}

			portErrorSign.Visible = (currentPort == 0);
			UpdateNextButton();
		}

		private void serviceName_TextChanged(object sender, EventArgs e)
		{
            // Skipped during reconfiguration or when no service is to be created, leaving the
            // warning and Next state as they are.
            if ((Controller.Template != null && Controller.Template.Reconfiguring) || !createService.Checked)
                return;

			string serviceName = serviceNameEdit.Text.Trim();

			// A name that is empty after trimming, or already registered, counts as an error.
			serviceErrorSign.Visible = (serviceName.Length == 0 || !ServiceNameAvailable(serviceName));
			UpdateNextButton();
		}

		private void rootPasswordRepeat_TextChanged(object sender, EventArgs e)
		{
			CheckPasswords();
		}

		private void rootPassword_TextChanged(object sender, EventArgs e)
		{
			CheckPasswords();
		}

		private void enableTCPIP_CheckedChanged(object sender, EventArgs e)
		{
			portNumberEdit.Enabled = enableTCPIP.Checked;
			// Revalidates the port whenever networking is toggled, so the warning and Next state
			// follow the checkbox.
			this.portNumber_TextChanged(null, null);
		}

		private void createService_CheckedChanged(object sender, EventArgs e)
		{
			serviceNameEdit.Enabled = createService.Checked;
			if (createService.Checked)
			{
				serviceName_TextChanged(null, null);
			}
			else
			{
                // With no service to create the name goes unchecked, so its warning is hidden and
                // Next is recomputed.
                serviceErrorSign.Visible = false;
				UpdateNextButton();
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// components is disposed only when disposing managed state and when it was created.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.pictureBox3 = new System.Windows.Forms.PictureBox();
			this.pictureBox4 = new System.Windows.Forms.PictureBox();
			this.enableTCPIP = new System.Windows.Forms.CheckBox();
			this.networkingDescriptionLabel = new System.Windows.Forms.Label();
			this.serviceDescriptionLabel = new System.Windows.Forms.Label();
			this.securityDescriptionLabel = new System.Windows.Forms.Label();
			this.pictureBox5 = new System.Windows.Forms.PictureBox();
			this.portNumberEdit = new System.Windows.Forms.TextBox();
			this.portLabel = new System.Windows.Forms.Label();
			this.serviceLabel = new System.Windows.Forms.Label();
			this.serviceNameEdit = new System.Windows.Forms.TextBox();
			this.pictureBox6 = new System.Windows.Forms.PictureBox();
			this.securitySettingsLabel = new System.Windows.Forms.Label();
			this.passwordLabel = new System.Windows.Forms.Label();
			this.rootPassword = new System.Windows.Forms.TextBox();
			this.repeatPasswordLabel = new System.Windows.Forms.Label();
			this.rootPasswordRepeat = new System.Windows.Forms.TextBox();
			this.portErrorSign = new System.Windows.Forms.PictureBox();
			this.rootPwdErrorSign = new System.Windows.Forms.PictureBox();
			this.rootPasswordError = new System.Windows.Forms.Label();
			this.serviceErrorSign = new System.Windows.Forms.PictureBox();
			this.existingPasswordLabel = new System.Windows.Forms.Label();
			this.existingRootPassword = new System.Windows.Forms.TextBox();
			this.createService = new System.Windows.Forms.CheckBox();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.portErrorSign)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.rootPwdErrorSign)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.serviceErrorSign)).BeginInit();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// subCaptionLabel
			// 
			this.subCaptionLabel.Size = new System.Drawing.Size(375, 14);
			this.subCaptionLabel.Text = "Please specify the Network, Windows, and Security settings";
			// 
			// pictureBox2
			// 
			this.pictureBox2.Image = global::WexInstaller.Plugins.Properties.Resources.server_config_networking;
			this.pictureBox2.Location = new System.Drawing.Point(55, 126);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(55, 56);
			this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBox2.TabIndex = 3;
			this.pictureBox2.TabStop = false;
			// 
			// pictureBox3
			// 
			this.pictureBox3.Image = global::WexInstaller.Plugins.Properties.Resources.server_config_security;
			this.pictureBox3.Location = new System.Drawing.Point(55, 358);
			this.pictureBox3.Name = "pictureBox3";
			this.pictureBox3.Size = new System.Drawing.Size(60, 51);
			this.pictureBox3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBox3.TabIndex = 4;
			this.pictureBox3.TabStop = false;
			// 
			// pictureBox4
			// 
			this.pictureBox4.Image = global::WexInstaller.Plugins.Properties.Resources.server_config_windows;
			this.pictureBox4.Location = new System.Drawing.Point(55, 245);
			this.pictureBox4.Name = "pictureBox4";
			this.pictureBox4.Size = new System.Drawing.Size(58, 55);
			this.pictureBox4.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBox4.TabIndex = 5;
			this.pictureBox4.TabStop = false;
			// 
			// enableTCPIP
			// 
			this.enableTCPIP.AccessibleName = "Enable networking";
			this.enableTCPIP.AutoSize = true;
			this.enableTCPIP.Checked = true;
			this.enableTCPIP.CheckState = System.Windows.Forms.CheckState.Checked;
			this.enableTCPIP.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.enableTCPIP.Location = new System.Drawing.Point(35, 106);
			this.enableTCPIP.Name = "enableTCPIP";
			this.enableTCPIP.Size = new System.Drawing.Size(172, 17);
			this.enableTCPIP.TabIndex = 0;
			this.enableTCPIP.Text = "&Enable TCP/IP Networking";
			this.enableTCPIP.UseVisualStyleBackColor = true;
			this.enableTCPIP.CheckedChanged += new System.EventHandler(this.enableTCPIP_CheckedChanged);
			// 
			// networkingDescriptionLabel
			// 
			this.networkingDescriptionLabel.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.networkingDescriptionLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
			this.networkingDescriptionLabel.Location = new System.Drawing.Point(127, 128);
			this.networkingDescriptionLabel.Name = "networkingDescriptionLabel";
			this.networkingDescriptionLabel.Size = new System.Drawing.Size(335, 36);
			this.networkingDescriptionLabel.TabIndex = 7;
			this.networkingDescriptionLabel.Text = "Enable this to allow TCP/IP networking.  Only localhost connections through named " +
    "pipes are allowed when this option is skipped.";
			// 
			// serviceDescriptionLabel
			// 
			this.serviceDescriptionLabel.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.serviceDescriptionLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
			this.serviceDescriptionLabel.Location = new System.Drawing.Point(130, 245);
			this.serviceDescriptionLabel.Name = "serviceDescriptionLabel";
			this.serviceDescriptionLabel.Size = new System.Drawing.Size(332, 36);
			this.serviceDescriptionLabel.TabIndex = 8;
			this.serviceDescriptionLabel.Text = "Please specify a Windows Service name to be used for this MySQL Server instance. " +
    " A unique name is required for each instance.";
			// 
			// securityDescriptionLabel
			// 
			this.securityDescriptionLabel.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.securityDescriptionLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
			this.securityDescriptionLabel.Location = new System.Drawing.Point(127, 358);
			this.securityDescriptionLabel.Name = "securityDescriptionLabel";
			this.securityDescriptionLabel.Size = new System.Drawing.Size(335, 31);
			this.securityDescriptionLabel.TabIndex = 9;
			this.securityDescriptionLabel.Text = "Enter the password for the root account.  Please remember to store this password" +
    " in a secure place.";
			// 
			// pictureBox5
			// 
			this.pictureBox5.Image = global::WexInstaller.Plugins.Properties.Resources.fading_divider;
			this.pictureBox5.Location = new System.Drawing.Point(26, 193);
			this.pictureBox5.Name = "pictureBox5";
			this.pictureBox5.Size = new System.Drawing.Size(520, 15);
			this.pictureBox5.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureBox5.TabIndex = 10;
			this.pictureBox5.TabStop = false;
			// 
			// portNumberEdit
			// 
			this.portNumberEdit.AccessibleName = "Port number";
			this.portNumberEdit.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.portNumberEdit.Location = new System.Drawing.Point(358, 166);
			this.portNumberEdit.Name = "portNumberEdit";
			this.portNumberEdit.Size = new System.Drawing.Size(78, 21);
			this.portNumberEdit.TabIndex = 1;
			this.portNumberEdit.Text = "3306";
			this.portNumberEdit.WordWrap = false;
			this.portNumberEdit.TextChanged += new System.EventHandler(this.portNumber_TextChanged);
			// 
			// portLabel
			// 
			this.portLabel.AutoSize = true;
			this.portLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.portLabel.Location = new System.Drawing.Point(127, 169);
			this.portLabel.Name = "portLabel";
			this.portLabel.Size = new System.Drawing.Size(81, 13);
			this.portLabel.TabIndex = 12;
			this.portLabel.Text = "Port Number:";
			// 
			// serviceLabel
			// 
			this.serviceLabel.AutoSize = true;
			this.serviceLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.serviceLabel.Location = new System.Drawing.Point(127, 288);
			this.serviceLabel.Name = "serviceLabel";
			this.serviceLabel.Size = new System.Drawing.Size(140, 13);
			this.serviceLabel.TabIndex = 15;
			this.serviceLabel.Text = "Windows Service Name:";
			// 
			// serviceNameEdit
			// 
			this.serviceNameEdit.AccessibleName = "Windows service name";
			this.serviceNameEdit.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.serviceNameEdit.Location = new System.Drawing.Point(301, 284);
			this.serviceNameEdit.Name = "serviceNameEdit";
			this.serviceNameEdit.Size = new System.Drawing.Size(135, 21);
			this.serviceNameEdit.TabIndex = 3;
			this.serviceNameEdit.WordWrap = false;
			this.serviceNameEdit.TextChanged += new System.EventHandler(this.serviceName_TextChanged);
			// 
			// pictureBox6
			// 
			this.pictureBox6.Image = global::WexInstaller.Plugins.Properties.Resources.fading_divider;
			this.pictureBox6.Location = new System.Drawing.Point(26, 312);
			this.pictureBox6.Name = "pictureBox6";
			this.pictureBox6.Size = new System.Drawing.Size(520, 15);
			this.pictureBox6.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureBox6.TabIndex = 17;
			this.pictureBox6.TabStop = false;
			// 
			// securitySettingsLabel
			// 
			this.securitySettingsLabel.AutoSize = true;
			this.securitySettingsLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.securitySettingsLabel.Location = new System.Drawing.Point(32, 330);
			this.securitySettingsLabel.Name = "securitySettingsLabel";
			this.securitySettingsLabel.Size = new System.Drawing.Size(104, 13);
			this.securitySettingsLabel.TabIndex = 18;
			this.securitySettingsLabel.Text = "Security Settings";
			// 
			// passwordLabel
			// 
			this.passwordLabel.AutoSize = true;
			this.passwordLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.passwordLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.passwordLabel.Location = new System.Drawing.Point(0, 27);
			this.passwordLabel.Margin = new System.Windows.Forms.Padding(0);
			this.passwordLabel.Name = "passwordLabel";
			this.passwordLabel.Size = new System.Drawing.Size(166, 27);
			this.passwordLabel.TabIndex = 20;
			this.passwordLabel.Text = "MySQL Root Password:";
			this.passwordLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// rootPassword
			// 
			this.rootPassword.AccessibleName = "New root password";
			this.rootPassword.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rootPassword.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.rootPassword.Location = new System.Drawing.Point(169, 30);
			this.rootPassword.Name = "rootPassword";
			this.rootPassword.PasswordChar = '●';
			this.rootPassword.Size = new System.Drawing.Size(133, 21);
			this.rootPassword.TabIndex = 5;
			this.rootPassword.TextChanged += new System.EventHandler(this.rootPassword_TextChanged);
			// 
			// repeatPasswordLabel
			// 
			this.repeatPasswordLabel.AutoSize = true;
			this.repeatPasswordLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.repeatPasswordLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.repeatPasswordLabel.Location = new System.Drawing.Point(0, 54);
			this.repeatPasswordLabel.Margin = new System.Windows.Forms.Padding(0);
			this.repeatPasswordLabel.Name = "repeatPasswordLabel";
			this.repeatPasswordLabel.Size = new System.Drawing.Size(166, 27);
			this.repeatPasswordLabel.TabIndex = 22;
			this.repeatPasswordLabel.Text = "Repeat Password:";
			this.repeatPasswordLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// rootPasswordRepeat
			// 
			this.rootPasswordRepeat.AccessibleName = "Repeat new root password";
			this.rootPasswordRepeat.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rootPasswordRepeat.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.rootPasswordRepeat.Location = new System.Drawing.Point(169, 57);
			this.rootPasswordRepeat.Name = "rootPasswordRepeat";
			this.rootPasswordRepeat.PasswordChar = '●';
			this.rootPasswordRepeat.Size = new System.Drawing.Size(133, 21);
			this.rootPasswordRepeat.TabIndex = 6;
			this.rootPasswordRepeat.TextChanged += new System.EventHandler(this.rootPasswordRepeat_TextChanged);
			// 
			// portErrorSign
			// 
			this.portErrorSign.Cursor = System.Windows.Forms.Cursors.Default;
			this.portErrorSign.Image = global::WexInstaller.Plugins.Properties.Resources.warning_sign;
			this.portErrorSign.Location = new System.Drawing.Point(442, 167);
			this.portErrorSign.Name = "portErrorSign";
			this.portErrorSign.Size = new System.Drawing.Size(16, 16);
			this.portErrorSign.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.portErrorSign.TabIndex = 24;
			this.portErrorSign.TabStop = false;
			this.portErrorSign.Visible = false;
			// 
			// rootPwdErrorSign
			// 
			this.rootPwdErrorSign.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.rootPwdErrorSign.Image = global::WexInstaller.Plugins.Properties.Resources.warning_sign;
			this.rootPwdErrorSign.Location = new System.Drawing.Point(309, 32);
			this.rootPwdErrorSign.Name = "rootPwdErrorSign";
			this.rootPwdErrorSign.Size = new System.Drawing.Size(16, 16);
			this.rootPwdErrorSign.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.rootPwdErrorSign.TabIndex = 26;
			this.rootPwdErrorSign.TabStop = false;
			// 
			// rootPasswordError
			// 
			this.rootPasswordError.AutoSize = true;
			this.rootPasswordError.BackColor = System.Drawing.Color.Transparent;
			this.rootPasswordError.Location = new System.Drawing.Point(3, 0);
			this.rootPasswordError.Name = "rootPasswordError";
			this.rootPasswordError.Size = new System.Drawing.Size(0, 13);
			this.rootPasswordError.TabIndex = 25;
			this.rootPasswordError.Visible = false;
			// 
			// serviceErrorSign
			// 
			this.serviceErrorSign.Image = global::WexInstaller.Plugins.Properties.Resources.warning_sign;
			this.serviceErrorSign.Location = new System.Drawing.Point(442, 285);
			this.serviceErrorSign.Name = "serviceErrorSign";
			this.serviceErrorSign.Size = new System.Drawing.Size(16, 16);
			this.serviceErrorSign.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.serviceErrorSign.TabIndex = 27;
			this.serviceErrorSign.TabStop = false;
			this.serviceErrorSign.Visible = false;
			// 
			// existingPasswordLabel
			// 
			this.existingPasswordLabel.AutoSize = true;
			this.existingPasswordLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.existingPasswordLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.existingPasswordLabel.Location = new System.Drawing.Point(0, 0);
			this.existingPasswordLabel.Margin = new System.Windows.Forms.Padding(0);
			this.existingPasswordLabel.Name = "existingPasswordLabel";
			this.existingPasswordLabel.Size = new System.Drawing.Size(166, 27);
			this.existingPasswordLabel.TabIndex = 29;
			this.existingPasswordLabel.Text = "Current Root Password:";
			this.existingPasswordLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.existingPasswordLabel.Visible = false;
			// 
			// existingRootPassword
			// 
			this.existingRootPassword.AccessibleName = "Current root password";
			this.existingRootPassword.Dock = System.Windows.Forms.DockStyle.Fill;
			this.existingRootPassword.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.existingRootPassword.Location = new System.Drawing.Point(169, 3);
			this.existingRootPassword.Name = "existingRootPassword";
			this.existingRootPassword.PasswordChar = '●';
			this.existingRootPassword.Size = new System.Drawing.Size(133, 21);
			this.existingRootPassword.TabIndex = 4;
			this.existingRootPassword.Visible = false;
			// 
			// createService
			// 
			this.createService.AccessibleName = "Create Windows service";
			this.createService.AutoSize = true;
			this.createService.Checked = true;
			this.createService.CheckState = System.Windows.Forms.CheckState.Checked;
			this.createService.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.createService.Location = new System.Drawing.Point(35, 218);
			this.createService.Name = "createService";
			this.createService.Size = new System.Drawing.Size(162, 17);
			this.createService.TabIndex = 2;
			this.createService.Text = "&Create Windows Service";
			this.createService.UseVisualStyleBackColor = true;
			this.createService.CheckedChanged += new System.EventHandler(this.createService_CheckedChanged);
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.AutoSize = true;
			this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel1.ColumnCount = 3;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 54.54546F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 45.45454F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this.tableLayoutPanel1.Controls.Add(this.passwordLabel, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.existingPasswordLabel, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.rootPassword, 1, 1);
			this.tableLayoutPanel1.Controls.Add(this.repeatPasswordLabel, 0, 2);
			this.tableLayoutPanel1.Controls.Add(this.rootPasswordRepeat, 1, 2);
			this.tableLayoutPanel1.Controls.Add(this.existingRootPassword, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this.rootPwdErrorSign, 2, 1);
			this.tableLayoutPanel1.Location = new System.Drawing.Point(130, 392);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 3;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.Size = new System.Drawing.Size(330, 81);
			this.tableLayoutPanel1.TabIndex = 31;
			// 
			// ServerConfigStep2
			// 
			this.AccessibleName = "MySQL server configuration step 2";
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.rootPasswordError);
			this.Controls.Add(this.tableLayoutPanel1);
			this.Controls.Add(this.securitySettingsLabel);
			this.Controls.Add(this.serviceErrorSign);
			this.Controls.Add(this.serviceLabel);
			this.Controls.Add(this.pictureBox6);
			this.Controls.Add(this.pictureBox5);
			this.Controls.Add(this.portLabel);
			this.Controls.Add(this.portErrorSign);
			this.Controls.Add(this.serviceNameEdit);
			this.Controls.Add(this.networkingDescriptionLabel);
			this.Controls.Add(this.securityDescriptionLabel);
			this.Controls.Add(this.serviceDescriptionLabel);
			this.Controls.Add(this.portNumberEdit);
			this.Controls.Add(this.pictureBox4);
			this.Controls.Add(this.enableTCPIP);
			this.Controls.Add(this.pictureBox3);
			this.Controls.Add(this.createService);
			this.Controls.Add(this.pictureBox2);
			this.DoubleBuffered = true;
			this.Name = "ServerConfigStep2";
            this.SubCaption = "Please specify the Network, Windows, and Security settings";
			this.Controls.SetChildIndex(this.pictureBox2, 0);
			this.Controls.SetChildIndex(this.subCaptionLabel, 0);
			this.Controls.SetChildIndex(this.createService, 0);
			this.Controls.SetChildIndex(this.pictureBox3, 0);
			this.Controls.SetChildIndex(this.enableTCPIP, 0);
			this.Controls.SetChildIndex(this.pictureBox4, 0);
			this.Controls.SetChildIndex(this.portNumberEdit, 0);
			this.Controls.SetChildIndex(this.serviceDescriptionLabel, 0);
			this.Controls.SetChildIndex(this.securityDescriptionLabel, 0);
			this.Controls.SetChildIndex(this.networkingDescriptionLabel, 0);
			this.Controls.SetChildIndex(this.serviceNameEdit, 0);
			this.Controls.SetChildIndex(this.portErrorSign, 0);
			this.Controls.SetChildIndex(this.portLabel, 0);
			this.Controls.SetChildIndex(this.pictureBox5, 0);
			this.Controls.SetChildIndex(this.pictureBox6, 0);
			this.Controls.SetChildIndex(this.serviceLabel, 0);
			this.Controls.SetChildIndex(this.serviceErrorSign, 0);
			this.Controls.SetChildIndex(this.securitySettingsLabel, 0);
			this.Controls.SetChildIndex(this.tableLayoutPanel1, 0);
			this.Controls.SetChildIndex(this.rootPasswordError, 0);
			this.Controls.SetChildIndex(this.captionLabel, 0);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.portErrorSign)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.rootPwdErrorSign)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.serviceErrorSign)).EndInit();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}
}
