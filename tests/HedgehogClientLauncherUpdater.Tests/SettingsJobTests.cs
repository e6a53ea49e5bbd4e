/*
 * Tests the updater's settings handling through non-public members reached by reflection. It
 * covers the server address checks on SettingsForm, the reset in Program, and a damaged settings
 * file.
 */
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Xunit;

namespace Hedgehog.Client.Launcher.Updater.Tests
{
    public class SettingsJobTests : UpdaterTest
    {
        /// <summary>
        /// Finds a non-public instance or static method by name. Pass a Type for a static method or
        /// an object for an instance one. The result is cast to T, so an async method comes back as
        /// Task&lt;bool&gt; for the caller to await.
        /// </summary>
        private static T Call<T>(object target, string method, params object[] args) =>
            (T)(target as System.Type ?? target.GetType())
                .GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static)
                .Invoke(target is System.Type ? null : target, args);

        [Fact]
        public async Task TheServerAddressIsTestedAgainstTheServerAndMustBeHttp()
        {
            var address = Serve(NewPack(withLauncher: true));
            // no message loop runs here to take the form's awaits back
            System.Windows.Forms.WindowsFormsSynchronizationContext.AutoInstall = false;
            using (var form = new SettingsForm(new SettingsService(), address))
            {
                Assert.False(Call<bool>(form, "ValidateServerAddress", "ftp://x"));
                Assert.True(Call<bool>(form, "ValidateServerAddress", address));

                // With nothing listening on the port the address is refused. The served address is
                // accepted and then found in Paths.ServerBaseAddress.
                Assert.False(await Call<Task<bool>>(form, "SetServerAddressAsync", ClosedPortAddress()));
                Assert.True(await Call<Task<bool>>(form, "SetServerAddressAsync", address));
                Assert.Equal(address, Paths.ServerBaseAddress);
            }
        }

        [Fact]
        public void ResetPutsTheAppConfigAddressBackWithTimestampZero()
        {
            var settingsService = new SettingsService();
            settingsService.Settings.ServerBaseAddress = "http://elsewhere.example/";
            settingsService.Settings.ClientLauncherAppPackTimeStamp = 42;
            settingsService.SaveSettings();

            // ResetSettings is static, so the Type is the target and Invoke gets null as the
            // instance.
            Call<object>(typeof(Program), "ResetSettings", settingsService);

            var saved = SavedSettings();
            // The reset replaces the saved address and the timestamp 42 with the app config's
            // BaseAddress and 0.
            Assert.Equal(ConfigurationManager.AppSettings["BaseAddress"], saved.ServerBaseAddress);
            Assert.Equal(0, saved.ClientLauncherAppPackTimeStamp);
        }

        [Fact]
        public void ACorruptSettingsFileFailsAtStartWithItsOwnError()
        {
            new SettingsService();
            File.WriteAllText(Paths.LauncherUpdaterSettingsFile, "{ \"ServerBaseAddress\": ");

            // ThrowsAny also accepts subtypes of JsonException, such as a reader error for the
            // cut-off JSON.
            Assert.ThrowsAny<Newtonsoft.Json.JsonException>(() => new SettingsService());
        }
    }
}
