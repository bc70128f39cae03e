/*
 * Shows the updater's progress by copying Program's shared state into the labels, progress bar,
 * message box and file list on each timer tick.
 */
using System;
using System.Windows.Forms;

namespace DrameLia.Support.Updater.V1.UI
{
    /// <summary>
    /// The updater's window. Program.Sleep sets its timer going; each tick shows Program's state.
    /// </summary>
    public partial class frmUpdate : Form
    {
        public frmUpdate()
        {
            InitializeComponent();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // The timer turns itself off, so each start gives exactly one refresh.
            timer.Enabled = false;
            lblStatus.Text = Program.Status;
            lblAction.Text = Program.CurrentAction;
            // A maximum of at least 1 and a value capped at it keep the bar in range: TotalCount 0
            // and CompletedCount 0 give maximum 1 and value 0.
            prgProgress.Maximum = Math.Max(Program.TotalCount, 1);
            prgProgress.Value = Math.Min(Program.CompletedCount, prgProgress.Maximum);
            txtMessage.Text = Program.UpdateMessage;
            while (Program.CurrentFile.Count > 0) lstFiles.Items.Add(Program.CurrentFile.Dequeue());
        }
    }
}
