/*
 * Small progress window that runs the whole update cycle once shown and then closes itself. The
 * Shown handler awaits DoVersionCheckAndDownload, which asks Processor whether a newer launcher
 * pack exists, installs it if one was downloaded, and finally starts the launcher. Each stage
 * reports its own failure and does not stop the later stages, so the launcher start is attempted
 * even when the check or the install failed.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Hedgehog.Client.Launcher.Updater
{
    public partial class MainForm : Form
    {
        private Processor _processor;

        private StringResourceManager _srm = new StringResourceManager();

        public MainForm(SettingsService settingsService)
        {
            InitializeComponent();

            this.Text = _srm.GetString("LBL-APP-TITLE");

            progressLabel.Text = string.Empty;

            _processor = new Processor(settingsService);
        }

        private async Task DoVersionCheckAndDownload()
        {
            // check for update
            await UpdateProgressAsync(_srm.GetString("MSG-CHK-UPDATE"));
            // The two-second pause keeps each status message readable before the next step starts.
            await Task.Delay(2000);

            string zipFile = null;
            bool hasUpdate = false;

            try
            {
                (hasUpdate, zipFile) = await _processor.CheckForUpdateAsync();
            }
            catch
            {
                // On failure hasUpdate stays false and zipFile stays null, so the install step is
                // skipped and only the launch below runs.
                await UpdateProgressAsync(_srm.GetString("MSG-UNABLE-GET-UPDATE"));
            }

            // download
            if (hasUpdate && !string.IsNullOrEmpty(zipFile))
            {
                await UpdateProgressAsync(_srm.GetString("MSG-DWNLD-UPDATE"));
                await Task.Delay(2000);

                try
                {
                    _processor.RunUpdate(zipFile);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, _srm.GetString("DLG-TITLE-ERR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            // run launch target
            try
            {
                await UpdateProgressAsync(_srm.GetString("MSG-STARTING-LAUNCHER"));
                _processor.RunLaunchTarget();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, _srm.GetString("DLG-TITLE-ERR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private async Task UpdateProgressAsync(string message)
        {
            this.progressLabel.Text = message;
            // Refresh repaints the label at once, because the work that follows runs on the UI
            // thread.
            this.progressLabel.Refresh();
        }

        private async void MainForm_Shown(object sender, EventArgs e)
        {
            await DoVersionCheckAndDownload();
            // Closing the main form ends Application.Run in Main, so the updater exits after the
            // launcher has been started.
            this.Close();
        }
    }
}
