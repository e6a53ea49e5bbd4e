/*
 * Performs the network and file work of an update: it gets the server's current pack timestamp,
 * decides whether the installed launcher is out of date, downloads and installs the pack, and
 * starts the launcher. CheckForUpdateAsync runs first; it downloads the zip into a per-process
 * temp folder and holds the server timestamp in memory. RunUpdate then installs from that zip and
 * persists the settings. The temp folder holds the download, the extraction and a backup of the
 * old launcher exe and config, and RestoreLauncherConfiguration reads that backup before RunUpdate
 * deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Diagnostics;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Hedgehog.Client.Launcher.Updater
{
    public class Processor
    {
        private SettingsService _settingsService;

        private StringResourceManager _srm = new StringResourceManager();

        public Processor(SettingsService settingsService)
        {
            _settingsService = settingsService;
        }

        private async Task<long> GetCurrentTimeStampAsync()
        {
            try
            {
                // A slash is inserted only when the base lacks a trailing one, so exactly one
                // slash joins the base and the API path either way.
                var webApiPath = (Paths.ServerBaseAddress.EndsWith("/") ? string.Empty : "/") + Paths.LauncherAppPackTimeStampApiPath;

                using HttpClient client = new HttpClient();
                using HttpResponseMessage response = await client.GetAsync(Paths.ServerBaseAddress + webApiPath);
                if (!response.IsSuccessStatusCode)
                {
                    // This is neither an HttpRequestException nor a TaskCanceledException, so the
                    // filter below lets it propagate unchanged.
                    throw new Exception(string.Format(_srm.GetString("ERR-GET-TIMESTAMP-FAIL"), response.StatusCode));
                }
                return await response.Content.ReadAsAsync<long>();
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException)
            {
                // Connection failures and timeouts, which HttpClient raises as
                // TaskCanceledException, are rewrapped with a no-response text so callers see one
                // message format.
                var hostResponse = _srm.GetString("ERR-SERVER-NO-RESPONSE");
                throw new Exception(string.Format(_srm.GetString("ERR-GET-TIMESTAMP-FAIL"), hostResponse));
            }
        } 

        /// <summary>
        /// Returns (true, zip path) when an update was downloaded, otherwise (false, null).
        /// Timestamp errors propagate to the caller as thrown.
        /// </summary>
        public async Task<(bool, string)> CheckForUpdateAsync()
        {
            try
            {
                long currentTimeStamp = await GetCurrentTimeStampAsync();

                // check if launcher app pack executable does not exist or timestamp has changed
                var hasUpdate = false;

                // The checks run in order and stop at the first that finds an update: a missing
                // exe, then a changed server timestamp, then a file version that differs from the
                // recorded one.
                if (!File.Exists(Path.Combine(Paths.LauncherAppDir, Paths.LauncherAppExeName)))
                    hasUpdate = true;

                if (!hasUpdate)
                    hasUpdate = currentTimeStamp != _settingsService.Settings.ClientLauncherAppPackTimeStamp;

                // or version check failure when exe file exists
                if (!hasUpdate)
                {
                    Version clientLauncherVersion = new Version(_settingsService.Settings.ClientLauncherVersion);
                    hasUpdate = _settingsService.GetInstalledVersion() != clientLauncherVersion;
                }

                // download zip file
                if (hasUpdate)
                {
                    var webApiPath = (Paths.ServerBaseAddress.EndsWith("/") ? string.Empty : "/") + Paths.LauncherAppPackDownloadApiPath;

                    // DownloadFile blocks on its HTTP calls, so its failures arrive here wrapped
                    // in AggregateException.
                    var zipFile = DownloadFile(Paths.ServerBaseAddress + webApiPath);
                    // The new timestamp is held only in memory here. It reaches disk when
                    // RunUpdate calls SaveSettings, so if installation fails before that, the next
                    // run compares against the old value again.
                    _settingsService.Settings.ClientLauncherAppPackTimeStamp = currentTimeStamp;
                    return (true, zipFile);
                }
            }
            catch (AggregateException ex)
            {
                // Unwraps the AggregateException from the blocking download so the caller sees the
                // original error.
                throw (ex.InnerException ?? ex);
            }

            return (false, null);
        }

        public void RunUpdate(string zipFile)
        {
            if (string.IsNullOrEmpty(zipFile) || !File.Exists(zipFile))
                throw new FileNotFoundException(_srm.GetString("ERR-DWNLD-ZIP-NOT-EXIST"));

            var launcherAppExePath = Path.Combine(Paths.LauncherAppDir, Paths.LauncherAppExeName);
            if (File.Exists(launcherAppExePath))
            {
                // kill all instances of the launcher app
                Process[] localByName = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(Paths.LauncherAppExeName));
                foreach (Process process in localByName)
                {
                    // Each running launcher is killed and awaited, so its files are no longer in
                    // use when the launcher folder is deleted below.
                    process.Kill();
                    process.WaitForExit();
                }

                // backup current launcher app exe and config files
                var tempLauncherAppExePath = Path.Combine(GetTempFolder(), Paths.LauncherAppExeName);
                // The old exe and its .config are copied to the temp folder.
                // RestoreLauncherConfiguration later opens this copy to carry over the server
                // addresses.
                File.Copy(launcherAppExePath, tempLauncherAppExePath, true);
                File.Copy(launcherAppExePath + ".config", tempLauncherAppExePath + ".config", true);
            }

            // create target extraction folder
            var zipFileParentFolder = Path.Combine(GetTempFolder(), Path.GetFileNameWithoutExtension(zipFile));
            // With the fixed pack name this is the temp folder's ClientLauncherAppPack subfolder.
            // Clearing it keeps files from an earlier run out of the new install.
            if (Directory.Exists(zipFileParentFolder))
                Directory.Delete(zipFileParentFolder, true);

            // extract downloaded file to temp folder
            SafeZipExtractor.Extract(zipFile, zipFileParentFolder);

            // Points to whichever extracted folder holds the launcher exe, which may be nested
            // inside the zip.
            var newLauncherAppFolder = GetExtractedAppFiles(zipFileParentFolder);

            // delete all files in launcher app folder
            if (Directory.Exists(Paths.LauncherAppDir))
                Directory.Delete(Paths.LauncherAppDir, true);

            // re-create launcher app folder
            Directory.CreateDirectory(Paths.LauncherAppDir);

            // copy the new one to launcher app folder
            CopyFiles(newLauncherAppFolder, Paths.LauncherAppDir);

            // This must follow the copy, because the version is read from the newly installed exe.
            // Saving here also persists the timestamp set during the check.
            _settingsService.Settings.ClientLauncherVersion = _settingsService.GetInstalledVersion().ToString();
            _settingsService.SaveSettings();

            // restore any existing launcher configurations
            RestoreLauncherConfiguration();

            // cleanup temp folder
            Directory.Delete(GetTempFolder(), true);
        }

        private string GetExtractedAppFiles(string extractionFolder)
        {
            // Searches all subfolders. If the pack contains several copies of the exe, the first
            // one returned is used.
            var files = Directory.GetFiles(extractionFolder, Paths.LauncherAppExeName, SearchOption.AllDirectories);

            if (files.Length == 0)
                throw new FileNotFoundException(_srm.GetString("ERR-EXTRACTED-APP-NOT-FOUND"));

            return Path.GetDirectoryName(files[0]);
        }

        private string DownloadFile(string url)
        {
            // The file name in the temp folder is always the same, and FileMode.Create overwrites
            // a previous download.
            var zipFile = Path.Combine(GetTempFolder(), Paths.LauncherAppPackZipFile);

            using var httpClient = new HttpClient();
            using HttpResponseMessage response = httpClient.GetAsync(url).Result;
            if (!response.IsSuccessStatusCode)
            {
                throw new Exception(string.Format(_srm.GetString("ERR-DWNLD-FAILED"), response.StatusCode));
            }               

            using FileStream fileStream = new FileStream(zipFile, FileMode.Create, FileAccess.Write);
            // Waiting synchronously and then closing the stream leaves the whole zip on disk
            // before its path is returned.
            response.Content.CopyToAsync(fileStream).Wait();
            fileStream.Close();

            return zipFile;
        }

        /// <summary>
        /// Requires an installed exe, stops any running launcher instances, and starts the exe from
        /// the launcher folder.
        /// </summary>
        public void RunLaunchTarget()
        {
            if (!File.Exists(Path.Combine(Paths.LauncherAppDir, Paths.LauncherAppExeName)))
                throw new FileNotFoundException(_srm.GetString("ERR-HHCL-NOT-FOUND"));

            // if launcher app is running
            Process[] localByName = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(Paths.LauncherAppExeName));
            if (localByName.Length > 0)
            {
                // kill all instances
                foreach (Process process in localByName)
                {
                    process.Kill();
                }
            }

            Process proc = new Process();
            proc.StartInfo.FileName = Path.Combine(Paths.LauncherAppDir, Paths.LauncherAppExeName);
            proc.Start();
        }

        /// <summary>
        /// Carries server address settings from the previous launcher configuration into the newly
        /// installed one. The values come from the backed-up old config when its exe copy exists in
        /// the temp folder, and otherwise from this updater's own app settings when BaseAddress is
        /// set there.
        /// </summary>
        private void RestoreLauncherConfiguration()
        {
            // collect existing settings
            var existingSettings = new List<System.Configuration.KeyValueConfigurationElement>();

            if (File.Exists(Path.Combine(GetTempFolder(), Paths.LauncherAppExeName)))
            {
                // OpenExeConfiguration takes the exe path and opens the matching .config file
                // beside it.
                var tempLauncherConfiguration = System.Configuration.ConfigurationManager.OpenExeConfiguration(
                    Path.Combine(GetTempFolder(), Paths.LauncherAppExeName));

                if (tempLauncherConfiguration.AppSettings.Settings["BaseAddress"] != null)
                {
                    existingSettings.Add(tempLauncherConfiguration.AppSettings.Settings["BaseAddress"]);
                }

                // Besides BaseAddress, only the keys InstalledNamedBaseAddress1 to
                // InstalledNamedBaseAddress3 are carried over.
                for (int i = 1; i <= 3; i++) 
                { 
                    if (tempLauncherConfiguration.AppSettings.Settings[$"InstalledNamedBaseAddress{i}"] != null)
                    {
                        existingSettings.Add(tempLauncherConfiguration.AppSettings.Settings[$"InstalledNamedBaseAddress{i}"]);
                    }
                }
            }
            else if (ConfigurationManager.AppSettings["BaseAddress"] != null)
            {
                existingSettings.Add(new System.Configuration.KeyValueConfigurationElement("BaseAddress", ConfigurationManager.AppSettings["BaseAddress"]));

                for (int i = 1; i <= 3; i++)
                {
                    if (ConfigurationManager.AppSettings[$"InstalledNamedBaseAddress{i}"] != null)
                    {
                        existingSettings.Add(new System.Configuration.KeyValueConfigurationElement($"InstalledNamedBaseAddress{i}", ConfigurationManager.AppSettings[$"InstalledNamedBaseAddress{i}"]));
                    }
                }
            }

            // reset base address to currently configured server address
            var appConfiguration = System.Configuration.ConfigurationManager.OpenExeConfiguration(
                Path.Combine(Paths.LauncherAppDir, Paths.LauncherAppExeName));

            if (appConfiguration.AppSettings.Settings["BaseAddress"] != null)
            {
                // BaseAddress is first pointed at the current server address, but a collected
                // BaseAddress value in the loop below overwrites it.
                appConfiguration.AppSettings.Settings["BaseAddress"].Value = Paths.ServerBaseAddress;
            }

            // restore existing settings
            foreach (var setting in existingSettings)
            {
                // Only keys already present in the new config are written; keys missing from it
                // are not added.
                if (appConfiguration.AppSettings.Settings[setting.Key] != null)
                {
                    appConfiguration.AppSettings.Settings[setting.Key].Value = setting.Value;
                }
            }
   
            appConfiguration.Save(System.Configuration.ConfigurationSaveMode.Modified);
        }

        /// <summary>
        /// Returns the subfolder of the user temp folder named after this process and creates it if
        /// needed. Every call yields the same path, so the download, the extraction and the backup
        /// share it.
        /// </summary>
        private string GetTempFolder()
        {
            // generate a temporary working folder in user profile temp folder
            // in case need to rollback update was unsuccessful
            Process currentProcess = Process.GetCurrentProcess();
            var tempFolder = Path.Combine(Path.GetTempPath(), currentProcess.ProcessName);
            if (!Directory.Exists(tempFolder))
            {
                Directory.CreateDirectory(tempFolder);
            }

            return tempFolder;
        }

        private void CopyFiles(string sourceFolder, string targetFolder)
        {

            //Now Create all of the directories
            foreach (string dirPath in Directory.GetDirectories(sourceFolder, "*", System.IO.SearchOption.AllDirectories))
            {
                // Directories are created first so each file copy below has its parent folder.
                // Each file copy overwrites an existing file.
                Directory.CreateDirectory(dirPath.Replace(sourceFolder, targetFolder));
            }

            //Copy all the files & Replaces any files with the same name
            foreach (string newPath in Directory.GetFiles(sourceFolder, "*.*", System.IO.SearchOption.AllDirectories))
            {
                File.Copy(newPath, newPath.Replace(sourceFolder, targetFolder), true);
            }
        }

    }
}
