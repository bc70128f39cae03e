namespace DrameLia.Multimedia.FastConvert.IC.License.UI {
    partial class frmTrialNag {
        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.Button btnContinue;

        private void InitializeComponent() {
            this.lblMessage = new System.Windows.Forms.Label();
            this.btnContinue = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Location = new System.Drawing.Point(12, 12);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(320, 60);
            // 
            // btnContinue
            // 
            this.btnContinue.Location = new System.Drawing.Point(212, 80);
            this.btnContinue.Name = "btnContinue";
            this.btnContinue.Size = new System.Drawing.Size(120, 25);
            this.btnContinue.Text = "Continue Trial";
            this.btnContinue.Click += new System.EventHandler(this.btnContinue_Click);
            // 
            // frmTrialNag
            // 
            this.ClientSize = new System.Drawing.Size(344, 117);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.btnContinue);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "frmTrialNag";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }
    }
}
