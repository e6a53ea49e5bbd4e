/*
 * Looks up localized strings by key from the Strings resources in this assembly, using the current
 * UI culture.
 */
using System.Resources;

namespace Hedgehog.Client.Launcher.Updater
{
    public class StringResourceManager
    {
        private ResourceManager resourceManager = new ResourceManager(
                typeof(StringResourceManager).Namespace + ".Strings",
                typeof(StringResourceManager).Assembly);
    
        public string GetString(string key)
        {
            return resourceManager.GetString(key);
        }
    }
}
