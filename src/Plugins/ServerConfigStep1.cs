using System;
using System.ComponentModel;
using System.Windows.Forms;
using WexInstaller.Core;
using WexInstaller.Plugins.Properties;

namespace WexInstaller.Plugins
{
	/// <summary>
	/// The first configuration page: the kind of machine the server runs on, which sizes the server.
	/// </summary>
	public class ServerConfigStep1 : InstallerPanel
	{
		private ServerConfigurationController Controller { get; set; }

		private IContainer components;
		private RadioButton developerMachine;
		private RadioButton serverMachine;
		private RadioButton dedicatedMachine;

		public ServerConfigStep1(ServerConfigurationController controller)
		{
			InitializeComponent();

			this.Caption = "MySQL Server Configuration";
			this.Controller = controller;

			this.developerMachine.Text = Resources.ConfigMachineTypeDevelopment;
			this.serverMachine.Text = Resources.ConfigMachineTypeServer;
			this.dedicatedMachine.Text = Resources.ConfigMachineTypeDedicated;
		}

		/// <summary>
		/// This method is called whenever the panel is revealed to the user.
		/// </summary>
		public override void Activate()
		{
			developerMachine.Checked = Controller.ServerInstallType == ServerInstallationType.Developer;
			serverMachine.Checked = Controller.ServerInstallType == ServerInstallationType.Server;
			dedicatedMachine.Checked = Controller.ServerInstallType == ServerInstallationType.Dedicated;

			base.Activate();
		}

		/// <summary>
		/// Hands the chosen machine type to the controller.
		/// </summary>
		public override bool Next()
		{
			if (serverMachine.Checked)
				Controller.ServerInstallType = ServerInstallationType.Server;
			else if (dedicatedMachine.Checked)
				Controller.ServerInstallType = ServerInstallationType.Dedicated;
			else
				Controller.ServerInstallType = ServerInstallationType.Developer;

			Logger.LogInformation(String.Format("Advancing to next step using server type {0}", Controller.ServerInstallType));

			return base.Next();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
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
			this.developerMachine = new System.Windows.Forms.RadioButton();
			this.serverMachine = new System.Windows.Forms.RadioButton();
			this.dedicatedMachine = new System.Windows.Forms.RadioButton();
			this.SuspendLayout();
			// 
			// developerMachine
			// 
			this.developerMachine.AccessibleName = "Developer machine";
			this.developerMachine.AutoSize = true;
			this.developerMachine.Checked = true;
			this.developerMachine.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.developerMachine.Location = new System.Drawing.Point(35, 106);
			this.developerMachine.Name = "developerMachine";
			this.developerMachine.TabIndex = 0;
			this.developerMachine.TabStop = true;
			// 
			// serverMachine
			// 
			this.serverMachine.AccessibleName = "Server machine";
			this.serverMachine.AutoSize = true;
			this.serverMachine.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.serverMachine.Location = new System.Drawing.Point(35, 136);
			this.serverMachine.Name = "serverMachine";
			this.serverMachine.TabIndex = 1;
			// 
			// dedicatedMachine
			// 
			this.dedicatedMachine.AccessibleName = "Dedicated machine";
			this.dedicatedMachine.AutoSize = true;
			this.dedicatedMachine.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.dedicatedMachine.Location = new System.Drawing.Point(35, 166);
			this.dedicatedMachine.Name = "dedicatedMachine";
			this.dedicatedMachine.TabIndex = 2;
			// 
			// ServerConfigStep1
			// 
			this.AccessibleName = "MySQL server configuration step 1";
			this.Controls.Add(this.developerMachine);
			this.Controls.Add(this.serverMachine);
			this.Controls.Add(this.dedicatedMachine);
			this.Name = "ServerConfigStep1";
			this.SubCaption = "Please choose the kind of machine this server runs on";
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}
}
