/*
 * Persisted updater state: server address, last downloaded pack timestamp, and recorded launcher
 * version.
 */
namespace Hedgehog.Client.Launcher.Updater
{
    public class LauncherUpdaterSettings
    {
        public string ServerBaseAddress { get; set; }
        public long ClientLauncherAppPackTimeStamp { get; set; }
        public string ClientLauncherVersion { get; set; }
    }
}
