/*
 * Sets up shared fixtures for updater tests. A module initializer points local application data at
 * a fresh temporary folder for the whole run, and each test's constructor wipes the vendor
 * app-data folder and reads the server base address from the test config. Tests then build a pack
 * folder, either with the launcher exe and its config or with only a text file, and serve it over
 * HTTP on a free loopback port; Dispose closes that server. Tests run one at a time because they
 * share static Paths settings and one data folder.
 */
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// The compiler recognises the module initializer attribute by its full name, so this
    /// declaration lets the initializer below run when the module loads.
    /// </summary>
    internal sealed class ModuleInitializerAttribute : Attribute { }
}

namespace Hedgehog.Client.Launcher.Updater.Tests
{
    /// <summary>
    /// Gives each test an empty LocalApplicationData in a temporary folder, and packs served by the stand-in update server.
    /// </summary>
    public abstract class UpdaterTest : IDisposable
    {
        /// <summary>
        /// Runs before any test touches Paths, so the whole run uses one GUID-named folder.
        /// </summary>
        [ModuleInitializer]
        internal static void UseTemporaryLocalApplicationData()
        {
            // under Mono, LocalApplicationData is $XDG_DATA_HOME; Paths reads it once
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "updater-tests-" + Guid.NewGuid()));
        }

        private HttpListener _server;

        protected UpdaterTest()
        {
            // The recursive delete removes settings left by an earlier test.
            if (Directory.Exists(Paths.VendorAppDataDir))
                Directory.Delete(Paths.VendorAppDataDir, true);
            Paths.ServerBaseAddress = ConfigurationManager.AppSettings["BaseAddress"];
        }

        protected static LauncherUpdaterSettings SavedSettings() =>
            JsonConvert.DeserializeObject<LauncherUpdaterSettings>(File.ReadAllText(Paths.LauncherUpdaterSettingsFile));

        protected static string InstalledLauncherExe => Path.Combine(Paths.LauncherAppDir, Paths.LauncherAppExeName);

        /// <summary>A pack folder holding the stand-in launcher's exe and config, or only a text file.</summary>
        protected static string NewPack(bool withLauncher)
        {
            var pack = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "pack-" + Guid.NewGuid())).FullName;
            if (withLauncher)
            {
                var launcher = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Paths.LauncherAppExeName);
                File.Copy(launcher, Path.Combine(pack, Paths.LauncherAppExeName));
                File.Copy(launcher + ".config", Path.Combine(pack, Paths.LauncherAppExeName + ".config"));
            }
            else
            {
                File.WriteAllText(Path.Combine(pack, "readme.txt"), "no launcher here");
            }
            return pack;
        }

        /// <summary>Starts the stand-in update server for the pack and returns its address.</summary>
        protected string Serve(string pack)
        {
            var port = FreePort();
            _server = UpdateServer.UpdateServer.Start(port, pack);
            return $"http://localhost:{port}/";
        }

        /// <summary>
        /// The port is released before returning, so requests to this address find no listener.
        /// </summary>
        protected static string ClosedPortAddress() => $"http://localhost:{FreePort()}/";

        private static int FreePort()
        {
            // Port 0 asks the OS for an unused port, which the caller reuses after Stop.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            // Null when Serve was never called.
            _server?.Close();
        }
    }
}
