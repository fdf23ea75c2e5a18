// Stand-in for the maker's AbDownloader library (not served by any registry): the members this
// program calls, written from its callers. It really downloads the file and really keeps the
// download's state in an XML file.
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Xml.Linq;
using AbDownloader.Data;

namespace AbDownloader.Data
{
    public enum DownloadState
    {
        Pending,
        Successful,
        Error,
        Unreachable,
        Aborted,
        IllegalUrl,
        InvalidChecksum
    }

    public class DownloadItemState
    {
        public DownloadState State { get; set; }
    }

    /// <summary>
    /// Where a download comes from and where it goes.
    /// </summary>
    public class DownloadItemData
    {
        public Uri DownloadLocation { get; }
        public string FileDirectory { get; }
        public string FileName { get; }
        public bool Overwrite { get; }
        public string FileDestination => Path.Combine(FileDirectory, FileName);

        public DownloadItemData(Uri downloadLocation, string fileDirectory, string fileName, bool overwrite)
        {
            DownloadLocation = downloadLocation;
            FileDirectory = fileDirectory;
            FileName = fileName;
            Overwrite = overwrite;
        }
    }
}

namespace AbDownloader.Core
{
    public delegate void DownloadStoppedHandler(IDownloadItem sender, EventArgs args);

    public interface IDownloadItem
    {
        event DownloadStoppedHandler Stopped;
        DownloadItemState State { get; }
        DownloadItemData DownloadData { get; }
        void DownloadAsync();
    }

    public class DownloadItem : IDownloadItem
    {
        public event DownloadStoppedHandler Stopped;
        public DownloadItemState State { get; } = new DownloadItemState();
        public DownloadItemData DownloadData { get; }

        public DownloadItem(DownloadItemData data)
        {
            DownloadData = data;
        }

        /// <summary>
        /// Downloads in the background and raises Stopped with the outcome in State.
        /// </summary>
        public void DownloadAsync()
        {
            var uri = DownloadData.DownloadLocation;
            if (uri == null || !(uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            {
                Stop(DownloadState.IllegalUrl);
                return;
            }
            Directory.CreateDirectory(DownloadData.FileDirectory);
            if (DownloadData.Overwrite && File.Exists(DownloadData.FileDestination))
            {
                File.Delete(DownloadData.FileDestination);
            }
            var client = new WebClient();
            client.DownloadFileCompleted += (sender, args) =>
            {
                client.Dispose();
                Stop(Outcome(args));
            };
            client.DownloadFileAsync(uri, DownloadData.FileDestination);
        }

        private static DownloadState Outcome(AsyncCompletedEventArgs args)
        {
            if (args.Cancelled) return DownloadState.Aborted;
            if (args.Error == null) return DownloadState.Successful;
            var status = (args.Error as WebException)?.Status;
            return status == WebExceptionStatus.NameResolutionFailure || status == WebExceptionStatus.ConnectFailure || status == WebExceptionStatus.ProtocolError
                ? DownloadState.Unreachable
                : DownloadState.Error;
        }

        private void Stop(DownloadState state)
        {
            State.State = state;
            Stopped?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Keeps a download's source, target and state in an XML file, so it can be picked up again.
    /// </summary>
    public static class DownloadStateSerializer
    {
        public static void Serialize(IDownloadItem item, string path)
        {
            var data = item.DownloadData;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            new XElement("Download",
                new XElement("Url", data.DownloadLocation),
                new XElement("Directory", data.FileDirectory),
                new XElement("FileName", data.FileName),
                new XElement("Overwrite", data.Overwrite),
                new XElement("State", item.State.State)).Save(path);
        }

        public static IDownloadItem Deserialize(string path)
        {
            var root = XElement.Load(path);
            var item = new DownloadItem(new DownloadItemData(new Uri((string)root.Element("Url")), (string)root.Element("Directory"), (string)root.Element("FileName"), (bool)root.Element("Overwrite")));
            item.State.State = (DownloadState)Enum.Parse(typeof(DownloadState), (string)root.Element("State"));
            return item;
        }
    }
}
