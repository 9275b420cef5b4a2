using System;
using System.Drawing;
using System.Windows.Forms;

namespace WexInstaller.Core
{
    /// <summary>
    /// The base of a wizard page: a caption, a sub-caption and whether Next may be taken.
    /// </summary>
    public class InstallerPanel : UserControl
    {
        protected Label captionLabel;
        protected Label subCaptionLabel;

        /// <summary>
        /// Whether the page's values allow Next; a page sets it, then calls SignalChange.
        /// </summary>
        protected bool nextOk = true;

        public InstallerPanel()
        {
            this.captionLabel = new Label();
            this.captionLabel.AutoSize = true;
            this.captionLabel.Font = new Font("Tahoma", 12F, FontStyle.Bold);
            this.captionLabel.Location = new Point(20, 20);
            this.captionLabel.Name = "captionLabel";
            this.subCaptionLabel = new Label();
            this.subCaptionLabel.AutoSize = true;
            this.subCaptionLabel.Font = new Font("Tahoma", 8.25F);
            this.subCaptionLabel.Location = new Point(22, 50);
            this.subCaptionLabel.Name = "subCaptionLabel";
            this.Controls.Add(this.captionLabel);
            this.Controls.Add(this.subCaptionLabel);
            this.Size = new Size(560, 490);
        }

        /// <summary>
        /// Raised when NextOk may have changed.
        /// </summary>
        public event EventHandler DataChanged;

        public string Caption
        {
            get { return this.captionLabel.Text; }
            set { this.captionLabel.Text = value; }
        }

        public string SubCaption
        {
            get { return this.subCaptionLabel.Text; }
            set { this.subCaptionLabel.Text = value; }
        }

        public bool NextOk
        {
            get { return this.nextOk; }
        }

        protected void SignalChange()
        {
            if (this.DataChanged != null) this.DataChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Called whenever the page is shown.
        /// </summary>
        public virtual void Activate()
        {
            this.SignalChange();
        }

        /// <summary>
        /// Hands the page's values on; true when the wizard may go on.
        /// </summary>
        public virtual bool Next()
        {
            return this.nextOk;
        }
    }
}
