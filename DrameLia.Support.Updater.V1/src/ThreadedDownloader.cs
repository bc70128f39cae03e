using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;

namespace DrameLia.Support.Updater.V1
{
    /// <summary>
    /// Downloads the queued files one after another on a worker thread. Its events are raised on
    /// the thread that created it, and the worker waits for each handler before it goes on.
    /// </summary>
    internal sealed class ThreadedDownloader
    {
        private readonly string url;
        private readonly Queue<string> queue = new Queue<string>();
        private readonly SynchronizationContext context;
        private Thread worker;
        private bool stopped;

        public event EventHandler<DownloadStartedEventArgs> DownloadStarted;
        public event EventHandler<DownloadedFileEventArgs> DownloadComplete;
        public event EventHandler<DownloadFailedEventArgs> DownloadFailed;

        public ThreadedDownloader(string Url, string Folder)
        {
            url = Url + Folder;
            context = SynchronizationContext.Current ?? new SynchronizationContext();
        }

        /// <summary>
        /// True while a file is queued or being downloaded and the downloader is not stopped.
        /// </summary>
        public bool Running
        {
            get { lock (queue) return worker != null && !stopped; }
        }

        public void AddFile(string Name)
        {
            lock (queue)
            {
                queue.Enqueue(Name);
                if (worker != null || stopped) return;
                worker = new Thread(Work);
                worker.IsBackground = true;
                worker.Start();
            }
        }

        public void Stop()
        {
            lock (queue)
            {
                stopped = true;
                queue.Clear();
            }
        }

        private void Work()
        {
            string name = Next(null);
            while (name != null)
            {
                Raise(DownloadStarted, new DownloadStartedEventArgs(name));
                DownloadFailedEventArgs failure = null;
                try
                {
                    byte[] data = new WebClient().DownloadData(url + name);
                    Raise(DownloadComplete, new DownloadedFileEventArgs(name, data));
                }
                catch (WebException ex)
                {
                    failure = new DownloadFailedEventArgs(ex.Message);
                    Raise(DownloadFailed, failure);
                }
                name = Next(failure != null && failure.Retry ? name : null);
            }
        }

        /// <summary>
        /// The file to download next: Again when given, else the head of the queue; null, and the
        /// worker ends, when there is none or the downloader is stopped.
        /// </summary>
        private string Next(string Again)
        {
            lock (queue)
            {
                if (!stopped && (Again != null || queue.Count > 0)) return Again ?? queue.Dequeue();
                worker = null;
                return null;
            }
        }

        private void Raise<T>(EventHandler<T> Handler, T Args) where T : EventArgs
        {
            if (Handler != null && !stopped) context.Send(state => Handler(this, Args), null);
        }
    }

    internal sealed class DownloadStartedEventArgs : EventArgs
    {
        public DownloadStartedEventArgs(string Filename) { this.Filename = Filename; }

        public string Filename { get; private set; }
    }

    internal sealed class DownloadedFileEventArgs : EventArgs
    {
        public DownloadedFileEventArgs(string Filename, byte[] Data)
        {
            this.Filename = Filename;
            this.Data = Data;
        }

        public string Filename { get; private set; }

        public byte[] Data { get; private set; }

        public long Size { get { return Data.Length; } }
    }

    internal sealed class DownloadFailedEventArgs : EventArgs
    {
        public DownloadFailedEventArgs(string Message) { this.Message = Message; }

        public string Message { get; private set; }

        public bool Retry { get; set; }
    }
}
