using System.Globalization;
using System.Threading;
using System.Windows;

namespace EnergyAnalyzer
{
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            // Every window opens the resource set of this culture's language, and infoWindow
            // writes its NumberDecimalSeparator, so it is a writable culture with a set: Turkish
            // for a Turkish system, else English.
            if (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "tr")
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("tr-TR");
            }
            else
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
            }
            base.OnStartup(e);
        }
    }
}
