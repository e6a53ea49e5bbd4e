/*
 * Checks that one resource key gives French text under fr-CA and Spanish under es-US, while de-DE
 * falls back to the default English text.
 */
using System.Globalization;
using System.Threading;
using Xunit;

namespace Hedgehog.Client.Launcher.Updater.Tests
{
    public class LanguageTests
    {
        [Fact]
        public void StringsResolveInTheApprovedLanguagesAndFallBackToTheDefault()
        {
            var srm = new StringResourceManager();
            // The UI culture is restored in finally, so a failing assert does not leave later code
            // on this thread running under another culture.
            var saved = Thread.CurrentThread.CurrentUICulture;
            try
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("fr-CA");
                Assert.Equal("Annuler", srm.GetString("LBL-BTN-CANCEL"));
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("es-US");
                Assert.Equal("Cancelar", srm.GetString("LBL-BTN-CANCEL"));
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("de-DE");
                Assert.Equal("Cancel", srm.GetString("LBL-BTN-CANCEL"));
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = saved;
            }
        }
    }
}
