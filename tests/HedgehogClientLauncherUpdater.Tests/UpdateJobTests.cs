using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace Hedgehog.Client.Launcher.Updater.Tests
{
    public class UpdateJobTests : UpdaterTest
    {
        private readonly StringResourceManager _srm = new StringResourceManager();

        [Fact]
        public async Task InstallsTheLauncherThenFindsNoUpdateAndKeepsTheLauncherSettingsAcrossAChangedPack()
        {
            var pack = NewPack(withLauncher: true);
            Paths.ServerBaseAddress = Serve(pack);
            var processor = new Processor(new SettingsService());

            // CheckForUpdateAsync gives a flag and the path of the downloaded zip, which RunUpdate
            // installs.
            var (hasUpdate, zipFile) = await processor.CheckForUpdateAsync();
            Assert.True(hasUpdate);
            processor.RunUpdate(zipFile);

            Assert.True(File.Exists(InstalledLauncherExe));
            // The stored timestamp must equal the server's: the newest write time among the pack
            // files, in Unix milliseconds.
            Assert.Equal(UpdateServer.UpdateServer.TimeStamp(pack), SavedSettings().ClientLauncherAppPackTimeStamp);
            Assert.Equal(FileVersionInfo.GetVersionInfo(InstalledLauncherExe).FileVersion, SavedSettings().ClientLauncherVersion);
            // With the same pack still served, the check reports no update and a null zip path.
            Assert.Equal((false, null), await processor.CheckForUpdateAsync());

            // the user's own launcher setting survives the update of a changed pack
            var installed = ConfigurationManager.OpenExeConfiguration(InstalledLauncherExe);
            installed.AppSettings.Settings["InstalledNamedBaseAddress1"].Value = "http://named.example/";
            installed.Save(ConfigurationSaveMode.Modified);
            // The new file raises the newest write time in the pack, so the served timestamp
            // changes and the next check reports an update.
            File.AppendAllText(Path.Combine(pack, "changes.txt"), "changed");

            (hasUpdate, zipFile) = await processor.CheckForUpdateAsync();
            Assert.True(hasUpdate);
            processor.RunUpdate(zipFile);

            Assert.True(File.Exists(Path.Combine(Paths.LauncherAppDir, "changes.txt")));
            // The value edited in the installed .exe.config after the first install must still be
            // there after the reinstall.
            Assert.Equal("http://named.example/",
                ConfigurationManager.OpenExeConfiguration(InstalledLauncherExe).AppSettings.Settings["InstalledNamedBaseAddress1"].Value);
        }

        [Fact]
        public async Task AServerThatDoesNotAnswerGivesTheTimestampError()
        {
            Paths.ServerBaseAddress = ClosedPortAddress();
            var processor = new Processor(new SettingsService());

            var error = await Assert.ThrowsAnyAsync<System.Exception>(() => processor.CheckForUpdateAsync());

            // The expected text is the timestamp error format filled in with the no-response
            // message.
            Assert.Equal(string.Format(_srm.GetString("ERR-GET-TIMESTAMP-FAIL"), _srm.GetString("ERR-SERVER-NO-RESPONSE")), error.Message);
        }

        [Fact]
        public async Task APackWithoutTheLauncherGivesExtractedAppNotFoundAndKeepsTheInstalledLauncher()
        {
            Paths.ServerBaseAddress = Serve(NewPack(withLauncher: false));
            var processor = new Processor(new SettingsService());
            // A working launcher is installed first, so the test can check that the failed update
            // leaves it in place.
            Directory.Move(NewPack(withLauncher: true), Paths.LauncherAppDir);

            var (_, zipFile) = await processor.CheckForUpdateAsync();
            var error = Assert.Throws<FileNotFoundException>(() => processor.RunUpdate(zipFile));

            Assert.Equal(_srm.GetString("ERR-EXTRACTED-APP-NOT-FOUND"), error.Message);
            Assert.True(File.Exists(InstalledLauncherExe));
        }

        [Fact]
        public void LaunchingWithNothingInstalledGivesLauncherNotFound()
        {
            // The launcher-not-found message comes as a FileNotFoundException.
            var error = Assert.Throws<FileNotFoundException>(() => new Processor(new SettingsService()).RunLaunchTarget());

            Assert.Equal(_srm.GetString("ERR-HHCL-NOT-FOUND"), error.Message);
        }
    }
}
