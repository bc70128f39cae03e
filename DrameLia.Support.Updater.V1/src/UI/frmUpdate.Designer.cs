namespace DrameLia.Support.Updater.V1.UI
{
    partial class frmUpdate
    {
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Label lblAction;
        private System.Windows.Forms.ProgressBar prgProgress;
        private System.Windows.Forms.TextBox txtMessage;
        private System.Windows.Forms.ListBox lstFiles;
        internal System.Windows.Forms.Timer timer;

        private void InitializeComponent()
        {
            this.lblStatus = new System.Windows.Forms.Label();
            this.lblAction = new System.Windows.Forms.Label();
            this.prgProgress = new System.Windows.Forms.ProgressBar();
            this.txtMessage = new System.Windows.Forms.TextBox();
            this.lstFiles = new System.Windows.Forms.ListBox();
            this.timer = new System.Windows.Forms.Timer();
            this.SuspendLayout();
            // 
            // lblStatus
            // 
            this.lblStatus.Font = new System.Drawing.Font(this.Font, System.Drawing.FontStyle.Bold);
            this.lblStatus.Location = new System.Drawing.Point(12, 12);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(396, 20);
            // 
            // lblAction
            // 
            this.lblAction.Location = new System.Drawing.Point(12, 36);
            this.lblAction.Name = "lblAction";
            this.lblAction.Size = new System.Drawing.Size(396, 20);
            // 
            // prgProgress
            // 
            this.prgProgress.Location = new System.Drawing.Point(12, 60);
            this.prgProgress.Name = "prgProgress";
            this.prgProgress.Size = new System.Drawing.Size(396, 20);
            // 
            // txtMessage
            // 
            this.txtMessage.Location = new System.Drawing.Point(12, 88);
            this.txtMessage.Multiline = true;
            this.txtMessage.Name = "txtMessage";
            this.txtMessage.ReadOnly = true;
            this.txtMessage.Size = new System.Drawing.Size(396, 80);
            // 
            // lstFiles
            // 
            this.lstFiles.Location = new System.Drawing.Point(12, 176);
            this.lstFiles.Name = "lstFiles";
            this.lstFiles.Size = new System.Drawing.Size(396, 95);
            // 
            // timer
            // 
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // frmUpdate
            // 
            this.ClientSize = new System.Drawing.Size(420, 283);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.lblAction);
            this.Controls.Add(this.prgProgress);
            this.Controls.Add(this.txtMessage);
            this.Controls.Add(this.lstFiles);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "frmUpdate";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "DrameLia Updater";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
