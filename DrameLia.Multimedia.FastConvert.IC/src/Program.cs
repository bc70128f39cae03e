/*
 * Starts the Windows Forms image converter by filling the shared static state, checking the
 * license, then opening the main form. A command-line file can be loaded and auto-processed first,
 * and the program exits without showing the main window if that processing leaves the form's
 * result as OK. Settings are saved only after the main window closes normally.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using DrameLia.Multimedia.FastConvert.IC;
using DrameLia.Multimedia.FastConvert.IC.V1.UI;
using DrameLia.Multimedia.FastConvert.IC.License.UI;

namespace DrameLia.Multimedia.FastConvert.IC
{
    /// <summary>
    /// The static properties hold program-wide objects and are assigned only in Main.
    /// </summary>
    internal static class Program
    {
        public static ProgramInformation Information { get; private set; }
        public static ProgramPaths Paths { get; private set; }
        public static ProgramSettings Settings { get; private set; }
        internal static SoftwareLicense License { get; private set; }
        public static SupportedImageFormats ImageFormats { get; private set; }

        public static bool Registered { get { return false; } }
        public static string Path { get; private set; }

        [STAThread]
        private static void Main(string[] Arguments)
        {
            //Initialize system variables
            ImageFormats = new SupportedImageFormats();
            Information = new ProgramInformation();
            Paths = new ProgramPaths();
            Settings = new ProgramSettings();
            License = new SoftwareLicense();

            //Enable visual styles
            Application.EnableVisualStyles();
            //Trying to disable ugly not supported TextRender   
            Application.SetCompatibleTextRenderingDefault(false);
            //Store the program path
            Path = Assembly.GetEntryAssembly().Location;
            //Make sure the path ends with a separator
            if (Path.Contains("\\"))
            {
                // Keeps only the folder, so "C:\Apps\conv.exe" becomes "C:\Apps\"; a path with no
                // backslash is left unchanged.
                Path = Path.Substring(0, Path.LastIndexOf("\\"));
                if (!Path.EndsWith("\\")) { Path += "\\"; }
            }


            //Check for license
            if (!License.Valid)
            {
                // Exits if the trial dialog closes without a result, or if the trial has expired.
                Form F = new frmTrialNag();
                Application.Run(F);
                if (F.DialogResult == DialogResult.None) return;
                if (License.TrialExpiration < DateTime.Now) return;
            }

            //Run
            frmMain F2 = new frmMain();

            //Open all images provided from the command line
            bool AutoProcess = Settings.AutoProcess;
            string Filename = null;
            // "/process" matches regardless of case and surrounding spaces; if several existing
            // files are given, the last one wins.
            foreach (string S in Arguments)
            {
                if (S.Trim().ToLower() == "/process")
                {
                    AutoProcess = true;
                }
                else if (File.Exists(S))
                {
                    Filename = S;
                }
            }

            //Load any filenames and autoprocess them as required
            if (Filename != null)
            {
                //Set autoprocess
                bool OldAuto = Settings.AutoProcess;
                // The command-line choice overrides both settings only while the file loads, and
                // restoring them keeps the override out of the later Save.
                bool OldAutoMan = Settings.AutoProcessManual;
                Settings.AutoProcess = AutoProcess;
                Settings.AutoProcessManual = AutoProcess;
                F2.LoadFile(Filename);
                //Restore autoprocess setting
                Settings.AutoProcess = OldAuto;
                Settings.AutoProcessManual = OldAutoMan;

                if (AutoProcess)
                {
                    // Closing here skips both Application.Run and Settings.Save.
                    if (F2.DialogResult == DialogResult.OK)
                    {
                        F2.Close();
                        return;
                    }
                }
            }
            // Blocks until the main form closes.
            Application.Run(F2);
            Settings.Save();
        }
    }

    public enum BatchNamingSchemes
    {
        Original, Numeric, Alphanumeric
    }


}
