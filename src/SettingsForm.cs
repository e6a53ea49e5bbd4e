/*
 * Dialog for changing the saved server address. OK first checks that the text is an absolute http
 * or https URI, then probes the timestamp endpoint at that address. A 200 reply saves the address
 * and closes the dialog. Any other result lets the user save anyway, close without saving, or stay
 * in the dialog. label2 shows a status line while the probe runs.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Hedgehog.Client.Launcher.Updater
{
    public partial class SettingsForm : Form
    {
        private SettingsService _settingsService;

        private StringResourceManager _srm = new StringResourceManager();

        public SettingsForm(SettingsService settingsService, string hostUrl)
        {
            _settingsService = settingsService;

            InitializeComponent();

            this.Text = _srm.GetString("LBL-APP-TITLE");
            label1.Text = _srm.GetString("LBL-HOST-URL");
            okButton.Text = _srm.GetString("LBL-BTN-OK");
            cancelButton.Text = _srm.GetString("LBL-BTN-CANCEL");

            textBox1.Text = hostUrl;
        }

        private async void okButton_Click(object sender, EventArgs e)
        {
            if (!ValidateServerAddress(textBox1.Text))
            {
                MessageBox.Show(_srm.GetString("MSG-URL-NOT-VALID"), _srm.GetString("LBL-APP-TITLE"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            label2.Text = _srm.GetString("MSG-TESTING-CONNECTION");
            // The handler is async void, so the UI thread stays free while the probe is awaited.
            if (await SetServerAddressAsync(textBox1.Text))
            {
                label2.Text = string.Empty;
                _settingsService.Settings.ServerBaseAddress = textBox1.Text;
                _settingsService.SaveSettings();
                MessageBox.Show(_srm.GetString("MSG-URL-UPDATED"), _srm.GetString("LBL-APP-TITLE"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                this.Close();
            }
            else
            {
                label2.Text = string.Empty;
                var result = MessageBox.Show(_srm.GetString("MSG-NO-CONNECT-QUESTION"), _srm.GetString("LBL-APP-TITLE"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);

                // Cancel keeps the dialog open, No closes it without saving, and Yes saves the
                // unverified address and closes.
                if (result == DialogResult.Cancel)
                    return;

                if (result == DialogResult.Yes)
                {
                    _settingsService.Settings.ServerBaseAddress = textBox1.Text;
                    _settingsService.SaveSettings();
                }

                this.Close();
            }
        }

        private bool ValidateServerAddress(string address)
        {
            string[] allowedUriSchemes = { Uri.UriSchemeHttp, Uri.UriSchemeHttps };
            // For example, a relative path or an ftp URI fails; only absolute http and https URIs
            // pass.
            return Uri.TryCreate(address, UriKind.Absolute, out Uri uriResult) && allowedUriSchemes.Contains(uriResult.Scheme);
        }

        /// <summary>
        /// Returns true only for a 200 reply from the timestamp endpoint. Other statuses and any
        /// exception, such as a connection failure, return false. On success it also sets
        /// Paths.ServerBaseAddress.
        /// </summary>
        private async Task<bool> SetServerAddressAsync(string address)
        {
            try
            {
                // Joins the address and the API path with exactly one slash, the same way
                // Processor does.
                var webApiPath = (address.EndsWith("/") ? string.Empty : "/") + Paths.LauncherAppPackTimeStampApiPath;

                using HttpClient client = new HttpClient();
                using HttpResponseMessage response = await client.GetAsync(address + webApiPath);
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    Paths.ServerBaseAddress = address;
                    return true;
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
