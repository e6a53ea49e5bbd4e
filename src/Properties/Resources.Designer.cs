namespace Hedgehog.Client.Launcher.Updater.Properties
{
    /// <summary>
    /// Strongly-typed accessor of Properties/Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("Hedgehog.Client.Launcher.Updater.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap _1480
        {
            get
            {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("1480")));
            }
        }
    }
}
