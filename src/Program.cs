/*
 * Entry point that chooses a mode from the command line after an optional language switch. It
 * resets the saved server address, edits it in SettingsForm, or, with no arguments, runs the
 * update-and-launch window. One SettingsService is created first and shared with whichever form
 * runs. Paths.ServerBaseAddress is set to the saved address only in the no-argument mode.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Globalization;

namespace Hedgehog.Client.Launcher.Updater
{
    class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            StringResourceManager srm = new StringResourceManager();

            // creates an instance of the settings manager
            SettingsService settingsService = new SettingsService();

            // get command line arguments
            string[] args = Environment.GetCommandLineArgs();
            // The first element is the program path, so dropping it leaves only the user's
            // arguments.
            args = args.Skip(1).ToArray();

            // check if arg is language switch
            if (args.Length > 0 && (args[0].StartsWith("-l:") || args[0].StartsWith("--lang:")))
            {
                // For -l:fr-CA, the text after the first colon, fr-CA, becomes the UI culture.
                // Values not in the list are ignored, but the argument is still consumed.
                var arg = args[0].Split(new char[] { ':' })[1];
                string[] approvedLanguages = { "fr-CA", "es-US" };
                if (approvedLanguages.Contains(arg))
                {
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo(arg);
                }
                args = args.Skip(1).ToArray();   // shift array for next argument
            }

            string caption = srm.GetString("LBL-APP-TITLE");

            if (args.Length > 0)
            {
                if (args[0] == "-r" || args[0] == "--reset")
                {
                    if (MessageBox.Show(srm.GetString("MSG-SETTING-RESET-CONFIRMATION"), caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        ResetSettings(settingsService);
                        MessageBox.Show(string.Format(srm.GetString("MSG-SETTING-RESET-TO"), Paths.ServerBaseAddress), caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                else if (args[0] == "-s" || args[0] == "--server")
                {
                    // allow update server host server address
                    var serverHostURL = args.Length > 1 ? args[1] : Paths.ServerBaseAddress;
                    // Without a URL argument the form is prefilled with Paths.ServerBaseAddress,
                    // which at this point is still the BaseAddress app setting.
                    Application.Run(new SettingsForm(settingsService, serverHostURL));
                }
                else
                {
                    MessageBox.Show(srm.GetString("MSG-INVALID-CMDLINE-ARG"), caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else
            {
                Paths.ServerBaseAddress = settingsService.Settings.ServerBaseAddress;

                Application.Run(new MainForm(settingsService));
            }
        }

        /// <summary>
        /// Restores the configured BaseAddress in Paths and in the saved settings and zeroes the
        /// stored timestamp. The next update check then sees a timestamp change unless the server
        /// reports 0.
        /// </summary>
        private static void ResetSettings(SettingsService settingsService)
        {
            Paths.ServerBaseAddress = ConfigurationManager.AppSettings["BaseAddress"];

            settingsService.Settings.ServerBaseAddress = Paths.ServerBaseAddress;
            settingsService.Settings.ClientLauncherAppPackTimeStamp = 0L;
            settingsService.SaveSettings();
        }
    }
}
