/*
 * Tests the updater's threaded downloader and the program's static handlers against a loopback
 * HTTP server that each test instance starts. Each test fills the Files map, drives a
 * ThreadedDownloader or the program's members, and pumps Windows Forms messages so that events are
 * delivered. The server logs every requested path in Requests, so tests can check order and
 * retries. Non-public program state is set through reflection before each call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DrameLia.Support.Updater.V1;
using DrameLia.Support.Updater.V1.UI;
using Xunit;
using UpdaterProgram = DrameLia.Support.Updater.V1.Program;

/// <summary>
/// xUnit builds a new instance for each test, so every test gets its own server, port and Files
/// map, and Dispose closes them.
/// </summary>
public class UpdaterTests : IDisposable
{
    // A server on 127.0.0.1 that serves Files by path and answers 404 to anything else.
    readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
    /// <summary>
    /// Holds paths without the leading slash in arrival order, including those answered 404. It is
    /// guarded by the Files lock.
    /// </summary>
    readonly List<string> Requests = new List<string>();
    readonly HttpListener Server = new HttpListener();
    readonly string Url;

    public UpdaterTests()
    {
        // Binding to port 0 makes the OS pick a free port. The listener is stopped so that
        // HttpListener can take that port.
        TcpListener Free = new TcpListener(IPAddress.Loopback, 0);
        Free.Start();
        Url = "http://127.0.0.1:" + ((IPEndPoint)Free.LocalEndpoint).Port + "/";
        Free.Stop();
        Server.Prefixes.Add(Url);
        Server.Start();
        new Thread(() =>
        {
            while (true)
            {
                HttpListenerContext Context;
                // GetContext throws once Dispose closes the server, which ends this loop and the
                // thread.
                try { Context = Server.GetContext(); } catch { return; }
                // For example, "/product/2/b.dat" becomes "product/2/b.dat", matching the key
                // stored in Files.
                string Name = Context.Request.Url.AbsolutePath.TrimStart('/');
                byte[] Data;
                lock (Files)
                {
                    Requests.Add(Name);
                    // The lock is needed because a test handler adds files while requests are
                    // being served. A missing name leaves Data null, so the 404 goes out with an
                    // empty body.
                    if (!Files.TryGetValue(Name, out Data)) Context.Response.StatusCode = 404;
                }
                if (Data != null) Context.Response.OutputStream.Write(Data, 0, Data.Length);
                Context.Response.Close();
            }
        }) { IsBackground = true }.Start();
        // The program creates its downloader on the window's thread.
        SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
    }

    public void Dispose()
    {
        Server.Close();
    }

    static void Pump(ThreadedDownloader Downloader)
    {
        // Spins Application.DoEvents so that callbacks posted to this thread's synchronization
        // context can run. After 20 seconds the assertion fails the test instead of hanging it.
        DateTime Limit = DateTime.Now.AddSeconds(20);
        while (Downloader.Running && DateTime.Now < Limit) Application.DoEvents();
        Assert.False(Downloader.Running);
    }

    [Fact]
    public void DownloadsQueuedFilesInOrderOnTheCreatingThread()
    {
        Files["product/a.dat"] = new byte[] { 1, 2, 3 };
        Files["product/2/b.dat"] = new byte[] { 4 };
        // The prefix "product/" is joined to each queued name, so AddFile("a.dat") requests
        // "product/a.dat".
        ThreadedDownloader Downloader = new ThreadedDownloader(Url, "product/");
        Thread Creator = Thread.CurrentThread;
        List<string> Events = new List<string>();
        List<DownloadedFileEventArgs> Done = new List<DownloadedFileEventArgs>();
        Downloader.DownloadStarted += (s, e) => Events.Add("started " + e.Filename);
        Downloader.DownloadComplete += (s, e) =>
        {
            Events.Add("complete " + e.Filename + (Thread.CurrentThread == Creator ? "" : " elsewhere"));
            Done.Add(e);
        };
        Downloader.AddFile("a.dat");
        Downloader.AddFile("2/b.dat");
        // Running must already be true right after queuing, before any messages are pumped.
        Assert.True(Downloader.Running);
        Pump(Downloader);

        Assert.Equal(new[] { "started a.dat", "complete a.dat", "started 2/b.dat", "complete 2/b.dat" }, Events);
        Assert.Equal(new byte[] { 1, 2, 3 }, Done[0].Data);
        Assert.Equal(1, Done[1].Size);
    }

    [Fact]
    public void AFailedFileIsTriedAgainOnlyWhenTheHandlerAsks()
    {
        ThreadedDownloader Downloader = new ThreadedDownloader(Url, "");
        List<string> Failed = new List<string>();
        List<string> Done = new List<string>();
        Downloader.DownloadFailed += (s, e) =>
        {
            Failed.Add(e.Message);
            lock (Files) Files["late.dat"] = new byte[] { 9 };
            // Trace: the first late.dat gets a 404, the handler adds the file, and Retry=true
            // refetches it successfully. gone.dat then fails with Failed.Count 2, so Retry=false
            // skips it. The last late.dat succeeds, giving the four requests asserted below.
            e.Retry = Failed.Count == 1;
        };
        Downloader.DownloadComplete += (s, e) => Done.Add(e.Filename);
        Downloader.AddFile("late.dat");
        Downloader.AddFile("gone.dat");
        Downloader.AddFile("late.dat");
        Pump(Downloader);

        Assert.Equal(2, Failed.Count);
        Assert.Equal(new[] { "late.dat", "late.dat" }, Done);
        Assert.Equal(new[] { "late.dat", "late.dat", "gone.dat", "late.dat" }, Requests);
    }

    [Fact]
    public void StopFromAHandlerEndsTheDownloads()
    {
        Files["a.dat"] = new byte[] { 1 };
        ThreadedDownloader Downloader = new ThreadedDownloader(Url, "");
        List<string> Done = new List<string>();
        // Stop is called inside the first DownloadStarted, so no file may complete and at most one
        // request may reach the server.
        Downloader.DownloadStarted += (s, e) => Downloader.Stop();
        Downloader.DownloadComplete += (s, e) => Done.Add(e.Filename);
        Downloader.AddFile("a.dat");
        Downloader.AddFile("a.dat");
        Pump(Downloader);

        Assert.Empty(Done);
        Assert.True(Requests.Count <= 1);
    }

    static void Set(string Name, object Value)
    {
        // GetProperty returns null for an unknown name, so a renamed property makes this throw
        // rather than silently do nothing.
        typeof(UpdaterProgram).GetProperty(Name, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, Value);
    }

    [Fact]
    public void SleepShowsTheProgramsStateInTheWindow()
    {
        frmUpdate Window = new frmUpdate();
        Set("Interface", Window);
        Set("Status", "Updating");
        Set("CompletedCount", 1);
        Set("TotalCount", 2);
        Set("CurrentFile", new Queue<string>(new[] { "a.txt" }));
        // Sleep is expected to copy the status, the completed count as progress value, and the
        // queued names into the window, draining CurrentFile.
        UpdaterProgram.Sleep(10);

        Assert.False(Window.timer.Enabled);
        Assert.Equal("Updating", Window.Controls["lblStatus"].Text);
        Assert.Equal(1, ((ProgressBar)Window.Controls["prgProgress"]).Value);
        Assert.Equal("a.txt", ((ListBox)Window.Controls["lstFiles"]).Items[0]);
        Assert.Empty(UpdaterProgram.CurrentFile);
    }

    [Fact]
    public void SleepWithTheWindowClosedStillLetsTheDownloadsThrough()
    {
        frmUpdate Window = new frmUpdate();
        // The window is disposed before Sleep runs, yet Sleep must still pump messages so that the
        // download can finish within 100 tries of 50 ms.
        Window.Dispose();
        Set("Interface", Window);
        Files["a.dat"] = new byte[] { 1 };
        ThreadedDownloader Downloader = new ThreadedDownloader(Url, "");
        List<string> Done = new List<string>();
        Downloader.DownloadComplete += (s, e) => Done.Add(e.Filename);
        Downloader.AddFile("a.dat");
        for (int Tries = 0; Downloader.Running && Tries < 100; Tries++) UpdaterProgram.Sleep(50);

        Assert.Equal(new[] { "a.dat" }, Done);
    }

    static void Complete(string Name, string Text)
    {
        // Calls the private completion handler directly with a null sender, as if the downloader
        // had just fetched Name with Text as its body.
        typeof(UpdaterProgram).GetMethod("Downloader_DownloadComplete", BindingFlags.Static | BindingFlags.NonPublic)
            .Invoke(null, new object[] { null, new DownloadedFileEventArgs(Name, Encoding.Default.GetBytes(Text)) });
    }

    [Fact]
    public void TheNextReleaseIsFoundAndOnlyListedFilesInsideTheirFolderAreWritten()
    {
        string Folder = FastConvertTests.Folder() + "/";
        ThreadedDownloader Downloader = new ThreadedDownloader(Url, "FastConvertIC/");
        Downloader.Stop();
        Set("Downloader", Downloader);
        Set("Interface", null);
        Set("Path", Folder);
        Set("CurrentRelease", 1);
        Set("CurrentFile", new Queue<string>());
        Set("Files", new List<string>());
        typeof(UpdaterProgram).GetField("paths", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, new Hashtable());

        // With CurrentRelease 1, a "1.dat" body of "2\n" must yield nextUpdate "2/" and
        // AvailableRelease 2.
        Complete("1.dat", "2\n");
        Assert.Equal("2/", UpdaterProgram.nextUpdate);
        Assert.Equal(2, UpdaterProgram.AvailableRelease);

        // Lines take the form "name|destination". Only a.txt and d.txt should count toward
        // TotalCount 2. The escaping names, the escaping and absolute destinations, the line with
        // no separator and the blank line are all expected to be dropped.
        string[] List = { "a.txt|<EXECUTABLE>", "../up.txt|<EXECUTABLE>", "b.txt|<EXECUTABLE>sub/../../", "c.txt|/tmp/", "no separator", "d.txt|<EXECUTABLE>", "" };
        Complete("2/update.lst", string.Join(Environment.NewLine, List));
        Assert.Equal(2, UpdaterProgram.TotalCount);
        Complete("2/files/a.txt", "new");
        Complete("2/files/../up.txt", "outside");

        Assert.Equal("new", File.ReadAllText(Folder + "a.txt"));
        Assert.Equal(1, UpdaterProgram.CompletedCount);
        // The escaping file must not be written, and CompletedCount stays at 1.
        Assert.False(File.Exists(Folder + "../up.txt"));
    }
}
