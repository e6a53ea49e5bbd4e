/*
 * Loads and saves the updater's JSON settings file under local application data, creating it with
 * defaults on the first run. Construction blocks until initialization finishes, so Settings is
 * ready as soon as the constructor returns. Callers change Settings in place and must call
 * SaveSettings to persist; only initialization writes the file on its own.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Hedgehog.Client.Launcher.Updater
{
    public class SettingsService
    {
        private LauncherUpdaterSettings _settings;

        public SettingsService()
        {
            // A constructor cannot await, and the settings must be loaded before any form reads
            // them.
            InitializeAsync().GetAwaiter().GetResult();
        }

        public LauncherUpdaterSettings Settings 
        { 
            get { return _settings; }
        }

        public void SaveSettings()
        {
            File.WriteAllText(Paths.LauncherUpdaterSettingsFile, JsonConvert.SerializeObject(_settings, Formatting.Indented));
        }

        private async Task InitializeAsync()
        {
            // make sure updater settings folder exists
            if (!Directory.Exists(Paths.UpdaterAppDir))
            {
                // Created first so that SaveSettings can write the file on a first run.
                Directory.CreateDirectory(Paths.UpdaterAppDir);
            }

            var saveRequired = false;

            // create settings
            if (!File.Exists(Paths.LauncherUpdaterSettingsFile))
            {
                _settings = await CreateSettingsAsync();
                saveRequired = true;
            }
            else
            {           
                // get settings
                _settings = JsonConvert.DeserializeObject<LauncherUpdaterSettings>(File.ReadAllText(Paths.LauncherUpdaterSettingsFile));

                // in case appconfig setting has changed
                if (_settings.ServerBaseAddress != Paths.ServerBaseAddress && Paths.ServerBaseAddress != ConfigurationManager.AppSettings["BaseAddress"])
                {
                    _settings.ServerBaseAddress = Paths.ServerBaseAddress;
                    _settings.ClientLauncherAppPackTimeStamp = 0;
                    saveRequired = true;
                }
            }

            // save settings in case user has changed something
            if (saveRequired)
                this.SaveSettings();
        }

        private async Task<LauncherUpdaterSettings> CreateSettingsAsync()
        {
            var newSettings = new LauncherUpdaterSettings
            {
                ServerBaseAddress = Paths.ServerBaseAddress,
                ClientLauncherAppPackTimeStamp = 0,
                ClientLauncherVersion = GetInstalledVersion().ToString()
            };

            return newSettings;
        }

        /// <summary>
        /// Reads the launcher exe's four-part file version, such as 2.1.0.5. When the exe is absent
        /// it returns Version(), which prints as 0.0.
        /// </summary>
        public Version GetInstalledVersion()
        {
            if (File.Exists(Path.Combine(Paths.LauncherAppDir, Paths.LauncherAppExeName)))
            {
                var versionInfo = FileVersionInfo.GetVersionInfo(Path.Combine(Paths.LauncherAppDir, Paths.LauncherAppExeName));
                return new Version(versionInfo.FileMajorPart, versionInfo.FileMinorPart, versionInfo.FileBuildPart, versionInfo.FilePrivatePart);
            }

            return new Version();
        }
    }
}
