/*
 * Downloads an application update named by an API event and readies it to be installed. Prepare
 * reads the URL and version from the event's JSON and deletes any earlier setup file, and Validate
 * checks what Prepare stored. ExecuteInternal then resumes or starts the download, saving its
 * state to an XML file beside it. When the download succeeds, the handler extracts a zip archive
 * into the download folder, checks the result, and flags the main window view model so an update
 * command can restart the app through its launcher.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using AbCommons.Commands;
using AbCommons.Helper;
using AbCommons.Models;
using AbDefault;
using AbDownloader.Core;
using AbDownloader.Data;
using AbLog.Commons.Interfaces;
using AbApi.Models;
using Newtonsoft.Json.Linq;
using pccleaner.ViewModel.ViewModels;

namespace pccleaner.Helper
{
    public class DownloadUpdateHandler : AbApiEventHandler
    {
        /// <summary>
        /// Version text from the event JSON, used only in the success log line.
        /// </summary>
        private string _version;
        private IDownloadItem _downloadItem;
        private Uri _uri;
        /// <summary>
        /// File name taken from the URL path; ExecuteInternal appends ".xml" to it to name the
        /// saved download state.
        /// </summary>
        private string _stateFileName;
        private string _appName;
        private string _downloadDirectory;

        public override void Prepare()
        {
            var json = Data.Data;
            // Casting a missing key gives null, which makes Uri.TryCreate fail below, so Validate
            // rejects the event.
            var url = (string) json["url"];
            var version = (string) json["version"];
            _version = version;
            _appName = Data.AppName;
            // The null check keeps Path.Combine from throwing when no app name is set; Validate
            // still rejects the empty name.
            _downloadDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Obrotia", _appName ?? string.Empty, "Download");
            if (Uri.TryCreate(url, UriKind.Absolute, out _uri) && (_uri.Scheme == Uri.UriSchemeHttp || _uri.Scheme == Uri.UriSchemeHttps))
            {
                try
                {
                    _stateFileName = Path.GetFileName(_uri.LocalPath);
                    if (!string.IsNullOrWhiteSpace(_stateFileName))
                    {
                        var toBeDownloadedFile = Path.Combine(_downloadDirectory, "setup" + Path.GetExtension(_stateFileName));

                        if (File.Exists(toBeDownloadedFile))
                        {
                            Logger?.Info($"To be downloaded file \"{_stateFileName}\" already exists. Deleting file now");
                            File.Delete(toBeDownloadedFile);
                        }
                    }
                }
                catch (ArgumentException e)
                {
                   // Path methods throw ArgumentException on invalid characters; clearing _uri
                   // here makes Validate fail, so ExecuteInternal never runs with a bad path.
                   AbstractApplication.Log?.Error(e);
                    _uri = null;
                    _stateFileName = null;
                }
            }
            else
            {
                _uri = null;
            }
        }

        public override bool Validate()
        {
            // _stateFileName is not checked here, so only a usable URL, app name and download
            // folder are required.
            return _uri != null && !string.IsNullOrWhiteSpace(_appName) && !string.IsNullOrWhiteSpace(_downloadDirectory);
        }

        public override void ExecuteInternal()
        {
            var downloadStateFile = Path.Combine(_downloadDirectory, _stateFileName + ".xml");
            // A saved state file means an earlier download of the same URL was interrupted, so
            // that item is reloaded to resume it; otherwise a new item is created that writes
            // "setup" plus the URL's extension into the download folder.
            _downloadItem = File.Exists(downloadStateFile)? DownloadStateSerializer.Deserialize(downloadStateFile) : new DownloadItem(new DownloadItemData(_uri, _downloadDirectory, "setup" + Path.GetExtension(_uri.LocalPath), true));
            // The state is written right away, so a download cut short later can be found and
            // resumed on the next run.
            DownloadStateSerializer.Serialize(_downloadItem, downloadStateFile);
            // The handler is attached before DownloadAsync starts, so no outcome is missed; each
            // final state is logged, and only Successful goes on to extract and offer the update.
            _downloadItem.Stopped += (sender, args) =>
            {
                switch (sender.State.State)
                {
                    case DownloadState.Error:
                        Logger?.Error("Error while downloading an update. File: " + sender.DownloadData?.DownloadLocation);
                        break;
                    case DownloadState.Unreachable:
                        Logger?.Error("Could not find the update to be downloaded. File: " + sender.DownloadData?.DownloadLocation);
                        break;
                    case DownloadState.Aborted:
                        Logger?.Info("Update download has been stopped. File: " + sender.DownloadData?.DownloadLocation);
                        break;
                    case DownloadState.Successful:
                        // Deleting the state file first means a later event for the same URL
                        // starts a new download instead of resuming a finished one.
                        File.Delete(downloadStateFile);
                        UnzipFile(sender.DownloadData);
                        Logger?.Info("Successfully downloaded file for " + _appName + " " + _version + ". File: " + sender.DownloadData?.DownloadLocation);
                        var vm = VMContainer.Get<MainWindowViewModel>();
                        vm.FreeUpdate = true;
                        vm.PaidUpdate = false;
                        vm.Update = true;
                        // The command first uses the launcher path from the settings and falls
                        // back to the registry lookup; if both fail, it logs an error and starts
                        // cmd with an empty path.
                        vm.UpdateCommand = new RelayCommandGeneric<object>(a =>
                        {
                            var abLauncherPath = VMContainer.Get<SettingsViewModel>().AbLauncherExePath;
                            if (abLauncherPath == null)
                            {
                                var appInformation = AbstractApplication.AppInformation.DeepCopy();
                                abLauncherPath = ApplicationPathHelper.GetAbLauncherPath(appInformation);
                                if (abLauncherPath == null)
                                {
                                    AbstractApplication.Log.Error("Cannot start AbLauncher.exe as AppId " + appInformation.SetupAppId + " is not found in registry");
                                }
                            }
                            // Quotes are stripped so the path can be wrapped in exactly one pair
                            // of quotes in the command line.
                            var quotedLauncherPath = (abLauncherPath ?? string.Empty).Replace("\"", string.Empty);
                            var info = new ProcessStartInfo
                            {
                                Arguments = "/C choice /C Y /N /D Y /T 3 & START \"\" \"" + quotedLauncherPath + "\"",
                                WindowStyle = ProcessWindowStyle.Hidden,
                                CreateNoWindow = true,
                                UseShellExecute = true,
                                FileName = "cmd.exe"
                            };
                            // "choice /T 3 /D Y" makes the hidden shell wait three seconds before
                            // START runs the launcher, which gives the kill on the next line time
                            // to end this process first.
                            Process.Start(info);
                            Process.GetCurrentProcess().Kill();
                        }, a =>
                        {
                            // The command can always run once it is set.
                            return true;
                        });
                        break;
                    case DownloadState.IllegalUrl:
                        Logger?.Error("Download URL is not reachable. File: " + sender.DownloadData?.DownloadLocation);
                        break;
                    case DownloadState.InvalidChecksum:
                        Logger?.Error("Checksum of downloaded file is not correct. File: " + sender.DownloadData?.DownloadLocation);
                        break;
                    default:
                        // Any state not listed above is treated as unexpected and thrown from
                        // inside the event handler.
                        throw new ArgumentOutOfRangeException();
                }
            };
            _downloadItem.DownloadAsync();
        }

        private string FindInstallLocation()
        {
            return null;
        }

        private void UnzipFile(DownloadItemData itemData)
        {
            // Non-zip downloads are left in place as they are.
            if (!itemData.FileName.EndsWith(@".zip"))
            {
                return;
            }

            //clean download directory to only have the zip file
            CleanDownloadDirectory(itemData);

            // Stays true only if every entry was written; the archive is deleted at the end only
            // in that case.
            var zipExtractionWasComplete = true;
            try
            {
                using (var zipArchive = ZipFile.Open(itemData.FileDestination, ZipArchiveMode.Read))
                {
                    try
                    {
                        foreach (var entry in zipArchive.Entries)
                        {
                            var fileName = entry.FullName;
                            var isDirectory = fileName.EndsWith(@"/");
                            if (isDirectory)
                            {
                                // Directory entries end in "/", which is trimmed before the path
                                // is resolved.
                                fileName = fileName.Substring(0, fileName.Length - 1);
                            }

                            var targetPath = GetExtractionPath(itemData.FileDirectory, fileName);
                            if (targetPath == null)
                            {
                                Logger?.Error("Zip entry points outside of the download directory: " + entry.FullName);
                                zipExtractionWasComplete = false;
                                continue;
                            }

                            if (isDirectory)
                            {
                                Directory.CreateDirectory(targetPath);
                                continue;
                            }

                            // A zip need not list the folders of its files as entries of their own.
                            Directory.CreateDirectory(Path.GetDirectoryName(targetPath));
                            // ExtractToFile without overwrite throws IOException if the file
                            // exists, which is why the folder is cleaned first and why the catch
                            // below ends the whole loop.
                            entry.ExtractToFile(targetPath);
                        }
                    }
                    catch (IOException e)
                    {
                        // Zip file trying to create a duplicate file. This is most likely because the Zip file contained
                        // uppercase and lowercase variations of a file name.
                        AbstractApplication.Log?.Error(e);
                        zipExtractionWasComplete = false;
                    }
                }

                //Check if zip extraction is valid, if not -> delete download folder
                if (!ValidateUnpackedZip(itemData))
                {
                    // Cleaning removes the partial output but keeps the archive itself.
                    Logger?.Error("Invalid extraction of download: " + itemData.FileName);
                    CleanDownloadDirectory(itemData);
                }

                if (zipExtractionWasComplete)
                {
                    File.Delete(itemData.FileDestination);
                }
            }
            catch (InvalidDataException e)
            {
                // ZipFile.Open throws InvalidDataException for a corrupt or non-zip file; the
                // download is then left as it is.
                if (Logger != null)
                {
                    Logger.Error("Could not unzip " + itemData.FileDestination);
                    Logger.Error(e);
                }
            }
        }

        /// <summary>
        /// Reopens the archive and returns false at the first entry that is missing on disk or
        /// resolves outside the folder, so a single skipped or failed entry fails the whole check.
        /// </summary>
        private bool ValidateUnpackedZip(DownloadItemData itemData)
        {
            var isValid = true;
            using (var zipArchive = ZipFile.Open(itemData.FileDestination, ZipArchiveMode.Read))
            {
                try
                {
                    foreach (var entry in zipArchive.Entries)
                    {
                        var fileName = entry.FullName;
                        if (fileName.EndsWith(@"/"))
                        {
                            fileName = fileName.Substring(0, fileName.Length - 1);
                            var directoryPath = GetExtractionPath(itemData.FileDirectory, fileName);
                            if (directoryPath == null || !Directory.Exists(directoryPath))
                            {
                                isValid = false;
                                break;
                            }

                            continue;
                        }

                        var filePath = GetExtractionPath(itemData.FileDirectory, fileName);
                        if (filePath == null || !File.Exists(filePath))
                        {
                            isValid = false;
                            break;
                        }
                    }
                }
                catch (IOException e)
                {
                    Logger?.Error("Error while validating unzipped download. Message: " + e.Message);
                    isValid = false;
                }
            }

            return isValid;
        }

        /// <summary>
        /// Returns the full path for an entry, or null when it escapes the directory. With
        /// directory "C:\D" and entry "..\x", basePath is "C:\D\" and the result "C:\x" does not
        /// start with it, so null is returned. The added trailing separator stops "C:\D2\a" from
        /// matching the base "C:\D".
        /// </summary>
        private static string GetExtractionPath(string directory, string entryName)
        {
            var basePath = Path.GetFullPath(directory);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                basePath += Path.DirectorySeparatorChar;
            }

            var fullPath = Path.GetFullPath(Path.Combine(basePath, entryName));
            // Case is ignored to match how Windows compares paths.
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase) ? fullPath : null;
        }

        /// <summary>
        /// deletes everything from <see cref="DownloadItemData.FileDirectory"/> that is not <see cref="DownloadItemData.FileName"/>
        /// </summary>
        /// <param name="itemData"></param>
        private static void CleanDownloadDirectory(DownloadItemData itemData)
        {
            // A null, blank or missing directory is treated as having nothing to clean.
            if (string.IsNullOrWhiteSpace(itemData?.FileDirectory) || !Directory.Exists(itemData.FileDirectory))
            {
                return;
            }

            var directoryInfo = new DirectoryInfo(itemData.FileDirectory);

            foreach (var fileInfo in directoryInfo.GetFiles())
            {
                //delete every file except the download item itself
                if (!fileInfo.FullName.Equals(itemData.FileDestination))
                {
                    // The comparison is an exact string match against FileDestination, so the
                    // archive survives only if both paths are spelled the same way.
                    fileInfo.Delete();
                }
            }

            foreach (var subDirectory in directoryInfo.GetDirectories())
            {
                // Deletes each subdirectory recursively, including folders left by an earlier
                // extraction.
                subDirectory.Delete(true);
            }
        }
    }
}
