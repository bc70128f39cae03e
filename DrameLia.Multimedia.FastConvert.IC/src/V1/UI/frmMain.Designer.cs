namespace DrameLia.Multimedia.FastConvert.IC.V1.UI {
    partial class frmMain {
        private System.Windows.Forms.ListBox lstFiles;
        private System.Windows.Forms.Button btnOpen;
        private System.Windows.Forms.Label lblFormat;
        private System.Windows.Forms.ComboBox cboFormat;
        private System.Windows.Forms.Label lblOutput;
        private System.Windows.Forms.TextBox txtOutput;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.Label lblNaming;
        private System.Windows.Forms.ComboBox cboNaming;
        private System.Windows.Forms.CheckBox chkOverwrite;
        private System.Windows.Forms.CheckBox chkAutoProcess;
        private System.Windows.Forms.CheckBox chkAutoProcessManual;
        private System.Windows.Forms.Button btnConvert;
        private System.Windows.Forms.OpenFileDialog dlgOpen;
        private System.Windows.Forms.FolderBrowserDialog dlgFolder;

        private void InitializeComponent() {
            this.lstFiles = new System.Windows.Forms.ListBox();
            this.btnOpen = new System.Windows.Forms.Button();
            this.lblFormat = new System.Windows.Forms.Label();
            this.cboFormat = new System.Windows.Forms.ComboBox();
            this.lblOutput = new System.Windows.Forms.Label();
            this.txtOutput = new System.Windows.Forms.TextBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.lblNaming = new System.Windows.Forms.Label();
            this.cboNaming = new System.Windows.Forms.ComboBox();
            this.chkOverwrite = new System.Windows.Forms.CheckBox();
            this.chkAutoProcess = new System.Windows.Forms.CheckBox();
            this.chkAutoProcessManual = new System.Windows.Forms.CheckBox();
            this.btnConvert = new System.Windows.Forms.Button();
            this.dlgOpen = new System.Windows.Forms.OpenFileDialog();
            this.dlgFolder = new System.Windows.Forms.FolderBrowserDialog();
            this.SuspendLayout();
            // 
            // lstFiles
            // 
            this.lstFiles.Location = new System.Drawing.Point(12, 12);
            this.lstFiles.Name = "lstFiles";
            this.lstFiles.Size = new System.Drawing.Size(436, 120);
            // 
            // btnOpen
            // 
            this.btnOpen.Location = new System.Drawing.Point(12, 138);
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Size = new System.Drawing.Size(90, 25);
            this.btnOpen.Text = "Open...";
            this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
            // 
            // lblFormat
            // 
            this.lblFormat.Location = new System.Drawing.Point(12, 175);
            this.lblFormat.Name = "lblFormat";
            this.lblFormat.Size = new System.Drawing.Size(92, 20);
            this.lblFormat.Text = "Format:";
            // 
            // cboFormat
            // 
            this.cboFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboFormat.Location = new System.Drawing.Point(110, 172);
            this.cboFormat.Name = "cboFormat";
            this.cboFormat.Size = new System.Drawing.Size(150, 21);
            this.cboFormat.SelectedIndexChanged += new System.EventHandler(this.cboFormat_SelectedIndexChanged);
            // 
            // lblOutput
            // 
            this.lblOutput.Location = new System.Drawing.Point(12, 205);
            this.lblOutput.Name = "lblOutput";
            this.lblOutput.Size = new System.Drawing.Size(92, 20);
            this.lblOutput.Text = "Output folder:";
            // 
            // txtOutput
            // 
            this.txtOutput.Location = new System.Drawing.Point(110, 202);
            this.txtOutput.Name = "txtOutput";
            this.txtOutput.Size = new System.Drawing.Size(250, 20);
            this.txtOutput.TextChanged += new System.EventHandler(this.txtOutput_TextChanged);
            // 
            // btnBrowse
            // 
            this.btnBrowse.Location = new System.Drawing.Point(366, 200);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(82, 25);
            this.btnBrowse.Text = "Browse...";
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // lblNaming
            // 
            this.lblNaming.Location = new System.Drawing.Point(12, 235);
            this.lblNaming.Name = "lblNaming";
            this.lblNaming.Size = new System.Drawing.Size(92, 20);
            this.lblNaming.Text = "Naming:";
            // 
            // cboNaming
            // 
            this.cboNaming.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboNaming.Location = new System.Drawing.Point(110, 232);
            this.cboNaming.Name = "cboNaming";
            this.cboNaming.Size = new System.Drawing.Size(150, 21);
            this.cboNaming.SelectedIndexChanged += new System.EventHandler(this.cboNaming_SelectedIndexChanged);
            // 
            // chkOverwrite
            // 
            this.chkOverwrite.Location = new System.Drawing.Point(12, 262);
            this.chkOverwrite.Name = "chkOverwrite";
            this.chkOverwrite.Size = new System.Drawing.Size(340, 20);
            this.chkOverwrite.Text = "Overwrite existing files";
            this.chkOverwrite.CheckedChanged += new System.EventHandler(this.chkOverwrite_CheckedChanged);
            // 
            // chkAutoProcess
            // 
            this.chkAutoProcess.Location = new System.Drawing.Point(12, 284);
            this.chkAutoProcess.Name = "chkAutoProcess";
            this.chkAutoProcess.Size = new System.Drawing.Size(340, 20);
            this.chkAutoProcess.Text = "Convert files given on the command line at once";
            this.chkAutoProcess.CheckedChanged += new System.EventHandler(this.chkAutoProcess_CheckedChanged);
            // 
            // chkAutoProcessManual
            // 
            this.chkAutoProcessManual.Location = new System.Drawing.Point(12, 306);
            this.chkAutoProcessManual.Name = "chkAutoProcessManual";
            this.chkAutoProcessManual.Size = new System.Drawing.Size(340, 20);
            this.chkAutoProcessManual.Text = "Convert files loaded in this window at once";
            this.chkAutoProcessManual.CheckedChanged += new System.EventHandler(this.chkAutoProcessManual_CheckedChanged);
            // 
            // btnConvert
            // 
            this.btnConvert.Location = new System.Drawing.Point(366, 302);
            this.btnConvert.Name = "btnConvert";
            this.btnConvert.Size = new System.Drawing.Size(82, 25);
            this.btnConvert.Text = "Convert";
            this.btnConvert.Click += new System.EventHandler(this.btnConvert_Click);
            // 
            // dlgOpen
            // 
            this.dlgOpen.Multiselect = true;
            // 
            // frmMain
            // 
            this.ClientSize = new System.Drawing.Size(460, 339);
            this.Controls.Add(this.lstFiles);
            this.Controls.Add(this.btnOpen);
            this.Controls.Add(this.lblFormat);
            this.Controls.Add(this.cboFormat);
            this.Controls.Add(this.lblOutput);
            this.Controls.Add(this.txtOutput);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.lblNaming);
            this.Controls.Add(this.cboNaming);
            this.Controls.Add(this.chkOverwrite);
            this.Controls.Add(this.chkAutoProcess);
            this.Controls.Add(this.chkAutoProcessManual);
            this.Controls.Add(this.btnConvert);
            this.Name = "frmMain";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
