/*
 * Keeps a list of image files and converts them to one format in an output folder, naming each
 * output by the chosen scheme. The constructor fills the controls from Program.Settings, and each
 * control's change handler writes its value straight back, so the conversion reads
 * Program.Settings, not the controls. LoadFile and the Convert button both go through ConvertFrom,
 * which asks OutputName for each target name.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace DrameLia.Multimedia.FastConvert.IC.V1.UI {
    /// <summary>
    /// The main window: the list of images to convert and the settings that the conversion uses.
    /// Each control writes its Program.Settings property.
    /// </summary>
    public partial class frmMain : Form {
        public frmMain() {
            this.InitializeComponent();
            this.Text = Program.Information.Name + " " + Program.Information.Version;
            // Items must be added before the selections below, or SelectedItem and SelectedIndex
            // would have nothing to match.
            this.cboFormat.Items.AddRange(Program.ImageFormats.ToArray());
            this.cboNaming.Items.AddRange(Enum.GetNames(typeof(BatchNamingSchemes)));
            this.cboFormat.SelectedItem = Program.Settings.DefaultFormat;
            // Setting each control raises its change handler, which writes the same value back
            // into Program.Settings.
            this.txtOutput.Text = Program.Settings.OutputDirectory;
            // The enum value is used as the list index. This matches because Enum.GetNames lists
            // names in order of their values, as long as those values run 0, 1, 2 and so on.
            this.cboNaming.SelectedIndex = (int)Program.Settings.NamingScheme;
            this.chkOverwrite.Checked = Program.Settings.AutoOverwrite;
            this.chkAutoProcess.Checked = Program.Settings.AutoProcess;
            this.chkAutoProcessManual.Checked = Program.Settings.AutoProcessManual;
            string[] Patterns = Array.ConvertAll(
                Program.ImageFormats.ToArray(),
                Format => "*." + Program.ImageFormats.GetExtension(Format)
            );
            // One filter entry holds every format's pattern joined by semicolons; for example, a
            // format whose extension is png gives *.png.
            this.dlgOpen.Filter = "Images|" + string.Join(";", Patterns);
        }

        /// <summary>
        /// Adds an image to the list. When Settings.AutoProcessManual is set, the image is
        /// converted at once, and DialogResult becomes OK when that succeeded.
        /// </summary>
        public void LoadFile(string Filename) {
            // Only the extension is checked, without its dot; the file is neither opened nor
            // required to exist here.
            if (!Program.ImageFormats.ExtensionSupported(Path.GetExtension(Filename).TrimStart('.'))) {
                MessageBox.Show(this, "The file '" + Filename + "' is not a supported image.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            this.lstFiles.Items.Add(Filename);
            // ConvertFrom starts at the index just added, so it converts only this file, and a
            // result of 1 means it succeeded; a skipped or failed file leaves DialogResult
            // unchanged.
            if (Program.Settings.AutoProcessManual && this.ConvertFrom(this.lstFiles.Items.Count - 1) == 1) {
                this.DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// The output name, without extension, of the image at Index in the list.
        /// </summary>
        internal string OutputName(int Index) {
            switch (Program.Settings.NamingScheme) {
                case BatchNamingSchemes.Numeric:
                    return (Index + 1).ToString();
                case BatchNamingSchemes.Alphanumeric:
                    // a to z, then aa, ab and so on.
                    string Name = "";
                    // Bijective base 26. Index 26 gives N 27 and digit (26 % 26) = a, then N 1
                    // gives a, so the name is aa. Index 701 gives N 702 and z, then N 26 gives z,
                    // so the name is zz.
                    for (int N = Index + 1; N > 0; N = (N - 1) / 26) {
                        Name = (char)('a' + (N - 1) % 26) + Name;
                    }
                    return Name;
                default:
                    return Path.GetFileNameWithoutExtension(this.lstFiles.Items[Index].ToString());
            }
        }

        /// <summary>
        /// Converts the images from First to the end of the list and returns how many were
        /// converted.
        /// </summary>
        private int ConvertFrom(int First) {
            ImageFormat Format = Program.Settings.DefaultFormat;
            // Creates the whole output path if it is missing and does nothing when it already
            // exists.
            Directory.CreateDirectory(Program.Settings.OutputDirectory);
            int Converted = 0;
            for (int Index = First; Index < this.lstFiles.Items.Count; Index++) {
                string Input = this.lstFiles.Items[Index].ToString();
                string Output = Path.Combine(
                    Program.Settings.OutputDirectory,
                    this.OutputName(Index) + "." + Program.ImageFormats.GetExtension(Format)
                );
                // The prompt appears only when the target exists and AutoOverwrite is off;
                // answering No skips the file without counting it.
                if (File.Exists(Output) && !Program.Settings.AutoOverwrite
                        && MessageBox.Show(this, "The file '" + Output + "' already exists. Overwrite it?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) {
                    continue;
                }
                // A failed conversion is reported, and the loop goes on with the next file.
                if (Program.ImageFormats.Convert(Input, Output, Format)) {
                    Converted++;
                }
                else {
                    MessageBox.Show(this, "The file '" + Input + "' could not be converted.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            return Converted;
        }

        private void btnOpen_Click(object sender, EventArgs e) {
            if (this.dlgOpen.ShowDialog(this) == DialogResult.OK) {
                foreach (string Filename in this.dlgOpen.FileNames) {
                    this.LoadFile(Filename);
                }
            }
        }

        private void btnBrowse_Click(object sender, EventArgs e) {
            this.dlgFolder.SelectedPath = this.txtOutput.Text;
            if (this.dlgFolder.ShowDialog(this) == DialogResult.OK) {
                this.txtOutput.Text = this.dlgFolder.SelectedPath;
            }
        }

        private void btnConvert_Click(object sender, EventArgs e) {
            // Starts at index 0, so files converted before, for example by LoadFile, are converted
            // again.
            int Converted = this.ConvertFrom(0);
            MessageBox.Show(this, Converted + " of " + this.lstFiles.Items.Count + " images were converted.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void cboFormat_SelectedIndexChanged(object sender, EventArgs e) {
            Program.Settings.DefaultFormat = (ImageFormat)this.cboFormat.SelectedItem;
        }

        private void txtOutput_TextChanged(object sender, EventArgs e) {
            // Settings change in memory only; nothing here saves them.
            Program.Settings.OutputDirectory = this.txtOutput.Text;
        }

        private void cboNaming_SelectedIndexChanged(object sender, EventArgs e) {
            Program.Settings.NamingScheme = (BatchNamingSchemes)this.cboNaming.SelectedIndex;
        }

        private void chkOverwrite_CheckedChanged(object sender, EventArgs e) {
            Program.Settings.AutoOverwrite = this.chkOverwrite.Checked;
        }

        private void chkAutoProcess_CheckedChanged(object sender, EventArgs e) {
            Program.Settings.AutoProcess = this.chkAutoProcess.Checked;
        }

        private void chkAutoProcessManual_CheckedChanged(object sender, EventArgs e) {
            Program.Settings.AutoProcessManual = this.chkAutoProcessManual.Checked;
        }
    }
}
