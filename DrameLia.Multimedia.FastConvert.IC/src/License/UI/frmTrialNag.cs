/*
 * Shows a dialog telling how long the trial runs, worded for a trial that has ended or one still
 * running, and it closes with DialogResult.OK only through its button.
 */
using System;
using System.Windows.Forms;

namespace DrameLia.Multimedia.FastConvert.IC.License.UI {
    /// <summary>
    /// The trial reminder. Only its button leaves DialogResult.OK; any other way of closing it
    /// leaves DialogResult.None.
    /// </summary>
    public partial class frmTrialNag : Form {
        public frmTrialNag() {
            this.InitializeComponent();
            this.Text = Program.Information.Name + " " + Program.Information.Version;
            // Reading TrialExpiration stores the first start when none is stored yet, so opening
            // this dialog can start the trial clock.
            DateTime Expiration = Program.License.TrialExpiration;
            this.lblMessage.Text = string.Format(
                Expiration < DateTime.Now
                    ? "This is a trial version of {0}. The trial ended on {1:D}."
                    : "This is a trial version of {0}. The trial ends on {1:D}.",
                Program.Information.Name,
                Expiration
            );
        }

        private void btnContinue_Click(object sender, EventArgs e) {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
