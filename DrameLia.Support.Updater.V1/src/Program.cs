/*
 * Runs a self-elevating updater. It reads the install's update.dat (server URL, product code and
 * current release number) and asks the server for the file named after that release. If a newer
 * release exists, it fetches that release's details, message and file list, then downloads each
 * listed file into a folder resolved from a token. The downloader's event handlers drive each next
 * step by queueing more files and by setting static flags. Main polls Updating and UpdateComplete
 * through Sleep, then runs the form, starts the optional .exe given as the first argument, and
 * kills its own process.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Diagnostics;
using DrameLia.Support.Updater.V1.UI;
using System.Threading;

namespace DrameLia.Support.Updater.V1
{
    public static class Program
    {
        #region MEMBERS

        /// <summary>
        /// Maps each accepted list entry's file name to its resolved target folder; filled by the
        /// update.lst handler and looked up when each payload file arrives.
        /// </summary>
        private static Hashtable paths;
        /// <summary>
        /// Executable taken from the first argument, started on the exit paths that check it; null
        /// when no valid one was given.
        /// </summary>
        private static string RunOnFinish = null;
        /// <summary>
        /// Server folder prefix of the available release, e.g. "8/"; it stays empty until the
        /// release file answers, and the last branch of the completion handler ignores downloads
        /// while it is empty.
        /// </summary>
        internal static string nextUpdate = "";

        #endregion

        #region PROPERTIES

        internal static ThreadedDownloader Downloader { get; private set; }

        internal static String Path { get; private set; }

        internal static String UpdateUrl { get; private set; }

        internal static String ProductCode { get; private set; }

        internal static Int32 CurrentRelease { get; private set; }

        internal static Int32 AvailableRelease { get; private set; }

        internal static frmUpdate Interface { get; private set; }

        internal static String Status { get; private set; }

        internal static Boolean Updating { get; private set; }

        internal static Boolean UpdateComplete { get; private set; }

        internal static String UpdateMessage { get; private set; }

        internal static String UpdateDetails { get; private set; }

        internal static Queue<String> CurrentFile { get; private set; }

        internal static String CurrentAction { get; private set; }

        internal static Int32 TotalCount { get; private set; }

        internal static Int32 CompletedCount { get; private set; }

        internal static bool Cancelled { get; private set; }

        internal static List<string> Files { get; private set; }

        #endregion

        #region METHODS

        /// <summary>
        /// Waits without freezing the form when it can. If the form is missing or disposed, or its
        /// timer is already running, the thread simply blocks. Otherwise the form's timer is armed
        /// with the delay and messages are pumped until its Enabled turns false.
        /// </summary>
        public static void Sleep(int Milliseconds)
        {
            if (Interface == null || Interface.IsDisposed || Interface.timer.Enabled)
            {
                Thread.Sleep(Milliseconds);
                if (Interface != null && Interface.IsDisposed) Application.DoEvents();
                return;
            }

            Interface.timer.Interval = Milliseconds;
            Interface.timer.Enabled = true;

            while (Interface.timer.Enabled) Application.DoEvents();
        }

        [STAThread]
        public static void Main(String[] Arguments)
        {
            // Relaunches the same executable with the runas verb to request elevation, passing
            // only the first argument, re-quoted; this unelevated instance then returns at once.
            if (!UacHelper.IsProcessElevated)
            {
                ProcessStartInfo info = new ProcessStartInfo();
                info.Verb = "runas";
                info.FileName = Assembly.GetEntryAssembly().Location;
                if (Arguments != null && Arguments.Length > 0) info.Arguments = "\"" + Arguments[0] + "\"";
                Process.Start(info);
                return;
            }

            CurrentFile = new Queue<string>();
            UpdateMessage = "No additional information.";

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            Assembly a = Assembly.GetEntryAssembly();
            Path = a.Location.Substring(0, a.Location.LastIndexOf("\\") + 1);
            Files = new List<string>();

            if (Arguments != null && Arguments.Length > 0)
            {
                // The first argument counts only if it is longer than four characters, names an
                // existing file and ends in .exe in any letter case; otherwise nothing is launched
                // at the end.
                if (Arguments[0].Length > 4 &&
                    File.Exists(Arguments[0]) &&
                    Arguments[0].Substring(Arguments[0].Length - 4, 4).ToLower() == ".exe")
                {
                    RunOnFinish = Arguments[0];
                }
            }

            Interface = new frmUpdate();
            Interface.Show();
            Interface.BringToFront();
            // Toggling TopMost raises the window above others once without leaving it pinned
            // there.
            Interface.TopMost = true;
            Interface.TopMost = false;

            while (!Interface.Visible) Application.DoEvents();

            Sleep(100);

            Status = "Loading Software Information";
            if (!File.Exists(Path + "update.dat"))
            {
                MessageBox.Show(Interface, "The software details data file could not be located. Your installation of this product may be corrupt.", "DrameLia Updater", MessageBoxButtons.OK, MessageBoxIcon.Error);
                if (RunOnFinish != null) { try { Process.Start(RunOnFinish); } catch { } }
                return;
            }

            // update.dat must hold the server URL, product code and an integer release number on
            // its first three lines; a short file or a non-numeric release lands in the catch
            // below.
            String[] lines = File.ReadAllLines(Path + "update.dat");

            try
            {
                UpdateUrl = lines[0];
                ProductCode = lines[1];
                CurrentRelease = Convert.ToInt32(lines[2]);
            }
            catch
            {
                MessageBox.Show(Interface, "The software details data file does not appear to be valid. Your installation of this product may be corrupt.", "DrameLia Updater", MessageBoxButtons.OK, MessageBoxIcon.Error);
                if (RunOnFinish != null) { try { Process.Start(RunOnFinish); } catch { } }
                return;
            }

            Sleep(500);

            Status = "Connecting to Update Server";
            Downloader = new ThreadedDownloader(UpdateUrl, ProductCode + "/");
            Downloader.DownloadStarted += new EventHandler<DownloadStartedEventArgs>(Downloader_DownloadStarted);
            Downloader.DownloadComplete += new EventHandler<DownloadedFileEventArgs>(Downloader_DownloadComplete);
            Downloader.DownloadFailed += new EventHandler<DownloadFailedEventArgs>(Downloader_DownloadFailed);

            paths = new Hashtable();

            Sleep(500);

            Status = "Checking Release Information";
            // Asks for the file named after the installed release, e.g. 7.dat; its reply either
            // says current or names the next release.
            Downloader.AddFile(CurrentRelease + ".dat");

            // The loop ends when the downloader stops or is nulled, as on the up-to-date path, or
            // as soon as the user accepts the update and Updating turns true.
            while (Downloader != null && Downloader.Running)
            {
                Sleep(50);
                if (Updating) break;
            }

            if (Updating)
            {
                // UpdateComplete is set either when the last payload file is written or on
                // cancellation.
                while (!UpdateComplete)
                {
                    Sleep(50);
                }

                if (Downloader != null) Downloader.Stop();
                Downloader = null;

                // Hands the still-open form to a message loop so it stays up until closed, and
                // only then is the finishing executable started.
                if (Interface != null && !Interface.IsDisposed) Application.Run(Interface);
                if (RunOnFinish != null) { try { Process.Start(RunOnFinish); } catch { } }
            }

            // Every path reaching here ends the process outright, including the up-to-date and
            // declined cases where Updating stayed false.
            Process.GetCurrentProcess().Kill();
        }

        static void Downloader_DownloadFailed(object sender, DownloadFailedEventArgs e)
        {
            // Retry sets e.Retry for the downloader; Cancel needs confirming, and answering No to
            // that also retries.
            if (MessageBox.Show(Interface, "The file download failed." + Environment.NewLine + Environment.NewLine + e.Message, "DrameLia Updater", MessageBoxButtons.RetryCancel, MessageBoxIcon.Error) == DialogResult.Retry)
            {
                e.Retry = true;
            }
            else
            {
                if (MessageBox.Show(Interface, "Are you sure you want to cancel? Cancelling now may cause this program to no longer function properly.", "DrameLia Updater", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                {
                    e.Retry = true;
                    return;
                }

                // Setting UpdateComplete along with Cancelled releases Main's wait loop, so it
                // shuts down the same way as a finished update.
                Status = "Cancelled";
                Updating = false;
                UpdateComplete = true;
                Cancelled = true;
                Downloader.Stop();
            }

        }

        static void Downloader_DownloadComplete(object sender, DownloadedFileEventArgs e)
        {
            // Dispatches by file name in the order the files are queued: release answer, details,
            // message, list, then payload files.
            if (e.Filename == CurrentRelease.ToString() + ".dat")
            {
                // The release file holds either the word current, compared case-insensitively
                // after trimming, or the next release number; e.g. 8 makes nextUpdate "8/" and
                // AvailableRelease 8.
                string newRelease = Encoding.Default.GetString(e.Data).Trim();
                if (newRelease.ToLower() == "current")
                {
                    MessageBox.Show(Interface, "You already have the most recent update.", "DrameLia Updater", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    if (RunOnFinish != null) { try { Process.Start(RunOnFinish); } catch { } }
                    // Stopping and nulling the downloader ends Main's polling loop, which then
                    // exits without updating.
                    Downloader.Stop();
                    Downloader = null;
                    return;
                }

                nextUpdate = newRelease + "/";
                AvailableRelease = Convert.ToInt32(newRelease);
                Status = "Update Available - Retrieving Details";

                Downloader.AddFile(nextUpdate + "update.dat");
            }
            else if (e.Filename == nextUpdate + "update.dat")
            {
                UpdateDetails = Encoding.Default.GetString(e.Data);

                // Shows the details text to the user; declining stops the downloader, so Main's
                // loop falls through to exit.
                if (MessageBox.Show(Interface, "A new update is available. Would you like to download it now?" + Environment.NewLine + Environment.NewLine + "Details: " + Environment.NewLine + UpdateDetails, "DrameLia Updater", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                {
                    Status = "Update Cancelled";
                    Sleep(50);
                    Downloader.Stop();
                    if (RunOnFinish != null) { try { Process.Start(RunOnFinish); } catch { } }
                    return;
                }

                // Updating must turn true so that Main moves on to waiting for UpdateComplete.
                Updating = true;
                Downloader.AddFile(nextUpdate + "update.msg");
                Downloader.AddFile(nextUpdate + "update.lst");
            }
            else if (e.Filename == nextUpdate + "update.msg")
            {
                UpdateMessage = Encoding.Default.GetString(e.Data);
            }
            else if (e.Filename == nextUpdate + "update.lst")
            {
                if (Status != "Updating") Status = "Updating";

                // Each line is name|folder. TotalCount starts at every line, blanks included, and
                // is reduced for each skipped entry, so it ends equal to the number of files
                // queued.
                string[] files = Regex.Split(Encoding.Default.GetString(e.Data), Environment.NewLine);
                TotalCount = files.Length;
                CompletedCount = 0;

                Sleep(500);

                foreach (string s in files)
                {
                    string[] i = Regex.Split(s, @"[|]");
                    // An entry names its folder by a token, and its file stays inside that folder.
                    string folder = i.Length < 2 ? null : Regex.Replace(i[1], "^<(EXECUTABLE|SYSTEM|WINDOWS)>", "");
                    // An entry is kept only if its second field begins with one of the three
                    // tokens and the remaining folder plus name is relative with no .. segment.
                    // For example, app.dll|<EXECUTABLE>bin\ gives bin\app.dll and is kept. By
                    // contrast, app.dll|D:\x\ leaves the folder unchanged and is skipped, as is a
                    // trailing empty line.
                    if (folder == null || folder == i[1] || System.IO.Path.IsPathRooted(folder + i[0]) || Regex.IsMatch(folder + i[0], @"(^|[\\/])\.\.([\\/]|$)"))
                    {
                        TotalCount--;
                        continue;
                    }

                    // Tokens become absolute folders ending in a backslash, so <EXECUTABLE>bin\
                    // turns into the updater's own directory followed by bin\.
                    if (i[1].Contains("<EXECUTABLE>")) i[1] = i[1].Replace("<EXECUTABLE>", Path);
                    if (i[1].Contains("<SYSTEM>")) i[1] = i[1].Replace("<SYSTEM>", Environment.GetFolderPath(Environment.SpecialFolder.System) + "\\");
                    if (i[1].Contains("<WINDOWS>")) i[1] = i[1].Replace("<WINDOWS>", Environment.GetEnvironmentVariable("SystemRoot") + "\\");

                    // The key is the bare name, which is also the path under files/ on the server
                    // and the last part of the local target.
                    paths.Add(i[0], i[1]);
                    Downloader.AddFile(nextUpdate + "files/" + i[0]);
                }
            }
            else if (nextUpdate != null && nextUpdate.Length > 0)
            {
                string filename = e.Filename;
                // Strips the release's files/ prefix so the name matches a key in paths; with
                // nextUpdate 8/, 8/files/app.dll becomes app.dll.
                if (filename.StartsWith(nextUpdate + "files/")) { filename = filename.Substring((nextUpdate + "files/").Length); }
                if (paths.Contains(filename))
                {
                    // The target is folder plus name, e.g. the updater directory, then bin\, then
                    // app.dll.
                    string path = paths[filename].ToString() + filename;
                    CurrentAction = string.Format("Writing {0}", filename);
                    // The old file must be gone before writing. A failed delete asks the user, and
                    // Retry, or a declined cancel confirmation, loops back to try again.
                    while (File.Exists(path))
                    {
                        try
                        {
                            File.Delete(path);
                        }
                        catch
                        {
                            if (MessageBox.Show(Interface, "The file '" + filename + "' is still in use. Please close all applications associated with this program.", "DrameLia Updater", MessageBoxButtons.RetryCancel, MessageBoxIcon.Error) == DialogResult.Cancel)
                            {
                                bool YesCancel = true;
                                // Before any file has been written there is nothing half-updated,
                                // so cancelling needs no confirmation.
                                if (CompletedCount == 0)
                                {
                                    YesCancel = true;
                                }
                                else
                                {
                                    YesCancel = (MessageBox.Show(Interface, "Are you sure you want to cancel? Cancelling now may cause this program to no longer function properly.", "DrameLia Updater", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes);
                                }

                                if (YesCancel)
                                {
                                    Status = "Cancelled";
                                    Updating = false;
                                    UpdateComplete = true;
                                    Cancelled = true;
                                    Downloader.Stop();
                                    return;
                                }
                            }
                        }
                    }

                    // Writes e.Size bytes of the payload into the new file, then records the path
                    // in Files and in the CurrentFile queue.
                    FileStream fs = File.OpenWrite(path);
                    fs.Write(e.Data, 0, Convert.ToInt32(e.Size));
                    fs.Close();
                    Files.Add(path);
                    CurrentFile.Enqueue(path);
                    CompletedCount++;

                    // The install record moves on only once every accepted entry is written:
                    // update.dat is rewritten with the available release, so the next run checks
                    // from there.
                    if (CompletedCount == TotalCount)
                    {
                        UpdateComplete = true;
                        CurrentAction = "Complete";
                        Status = "Update Complete!";

                        File.WriteAllLines(Path + "update.dat", new string[] { UpdateUrl, ProductCode, AvailableRelease.ToString() });

                        MessageBox.Show(Interface, "Your update has completed successfully.", "DrameLia Updater", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
            }
        }

        static void Downloader_DownloadStarted(object sender, DownloadStartedEventArgs e)
        {
            string filename = e.Filename;
            // Payload files are labelled with their bare name, while the release, details, message
            // and list files share one generic label.
            if (filename.StartsWith(nextUpdate + "files/"))
            {
                filename = filename.Substring((nextUpdate + "files/").Length);
                CurrentAction = string.Format("Downloading {0}", filename);
            }
            else
            {
                CurrentAction = "Downloading Updater File";
            }
        }

        #endregion
    }
}
