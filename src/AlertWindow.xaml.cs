/*
 * Shows a localized alert dialog placed relative to its owner window; it closes on its OK button
 * or on the Escape key.
 */
using System.Windows;
using System.Reflection;
using System.Globalization;
using System.Resources;
using System.Threading;
using System.Windows.Input;
using System.Windows.Controls;

namespace EnergyAnalyzer
{
    public partial class alertWindow : Window
    {
        CultureInfo ci;
        ResourceManager rm;
        private Assembly asm = Assembly.Load("EnergyAnalyzer");
        
        public alertWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ci = Thread.CurrentThread.CurrentUICulture;
            // The resource set is chosen by the UI language, e.g. "tr" gives base name
            // "EnergyAnalyzer.lang.tr". Owner must be set before the window loads because it is
            // dereferenced below.
            rm = new ResourceManager("EnergyAnalyzer.lang." + ci.TwoLetterISOLanguageName, asm);

            lblAlertTitle.Content = rm.GetString("lblAlertTitle", ci);
            btnOK.Content = rm.GetString("btnOK", ci);

            int bolmeSayisi = 0;
            string[] windowName = Owner.ToString().Split('.');

            // The second dot-separated piece of the owner's text picks the divisor. With owner Top
            // 100 and Height 600 and this Height 200, divisor 2 gives Top 300 (centred) and
            // divisor 4 gives Top 350.
            if (windowName[1] == "MainWindow" || windowName[1] == "setWindow")
                bolmeSayisi = 4;
            else
                bolmeSayisi = 2;

            this.Top = Owner.Top + (Owner.Height / 2) - (this.Height / bolmeSayisi);
            this.Left = Owner.Left + (Owner.Width / 2) - (this.Width / bolmeSayisi);
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
                this.Close();
        }
    }
}
