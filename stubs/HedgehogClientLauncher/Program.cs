// Stand-in for the client launcher app (not part of the updater): a plain window that
// shows that it runs and the BaseAddress that the updater wrote into its .exe.config.
using System;
using System.Configuration;
using System.Windows.Forms;

namespace HedgehogClientLauncher
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            var form = new Form { Text = "Client Launcher (stand-in)", Width = 420, Height = 120 };
            form.Controls.Add(new Label
            {
                Dock = DockStyle.Fill,
                Text = "Client launcher is running.\nBaseAddress: " + ConfigurationManager.AppSettings["BaseAddress"]
            });
            Application.Run(form);
        }
    }
}
