/*
 * A yes/no confirmation dialog whose answer is left in the public Onaylandi field for the code
 * that opened it.
 */
using System;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Resources;
using System.Reflection;

namespace EnergyAnalyzer
{
    /// <summary>
    /// onayWindow.xaml etkileşim mantığı
    /// </summary>
    public partial class onayWindow : Window
    {
        private CultureInfo ci;
        private ResourceManager rm;
        /// <summary>
        /// Set true only by OK; Cancel, Escape and any other way of closing leave it false.
        /// </summary>
        public bool Onaylandi = false;
        Assembly asm = Assembly.Load("EnergyAnalyzer");

        public onayWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ci = Thread.CurrentThread.CurrentUICulture;
            rm = new ResourceManager("EnergyAnalyzer.lang." + ci.TwoLetterISOLanguageName, asm);
            lblOnayTitle.Content=rm.GetString("lblAlertTitle", ci);
            btnOK.Content = rm.GetString("btnOK", ci);
            btnCancel.Content = rm.GetString("btnCancel", ci);

            int bolmeSayisi = 0;
            // The second dot-separated piece of the owner's ToString text is compared with two
            // window names.
            string[] list = this.Owner.ToString().Split(new char[] { '.' });
            if (list[1] == "MainWindow" || list[1]=="setWindow")
            {
                // For those owners the dialog is offset by a quarter of its size from their
                // centre, for all others by half.
                bolmeSayisi = 4;
            }
            else
            {
                bolmeSayisi = 2;
            }
            this.Top = (this.Owner.Top + this.Owner.Height / 2) - this.Height / bolmeSayisi;
            this.Left = (this.Owner.Left + this.Owner.Width / 2) - this.Width / bolmeSayisi;
        }

 
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            Onaylandi = true;
            this.Close();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Onaylandi = false;
                this.Close();
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Onaylandi = false;
            this.Close();
        }


    }
}
