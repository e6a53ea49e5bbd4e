/*
 * Shared locations and endpoint paths used by the updater. All fields are static and mutable, and
 * ServerBaseAddress is reassigned at run time by Program and SettingsForm.
 */
using System;
using System.IO;


namespace Hedgehog.Client.Launcher.Updater
{
    class Paths
    {
        internal static string VendorAppDataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Bramblefield Apps");
        internal static string UpdaterAppDir = Path.Combine(VendorAppDataDir, "HedgehogClientLauncherUpdater");
        internal static string LauncherAppDir = Path.Combine(VendorAppDataDir, "HedgehogClientLauncher");

        internal static string LauncherAppExeName = "HedgehogClientLauncher.exe";

        internal static string LauncherUpdaterSettingsFile = Path.Combine(UpdaterAppDir, "LauncherUpdaterSettings.json");

        /// <summary>
        /// Starts as the BaseAddress app setting. Program later replaces it with the saved address
        /// before the update check runs.
        /// </summary>
        internal static string ServerBaseAddress = System.Configuration.ConfigurationManager.AppSettings["BaseAddress"];

        internal static string LauncherAppPackTimeStampApiPath = "api/v0/clientlauncher/app/timestamp";
        internal static string LauncherAppPackDownloadApiPath = "api/v0/clientlauncher/app/download";
        internal static string LauncherAppPackZipFile = "ClientLauncherAppPack.zip";
    }
}
