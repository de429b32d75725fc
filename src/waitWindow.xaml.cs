using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows;
using System.Windows.Input;

namespace EnergyAnalyzer
{
    /// <summary>
    /// waitWindow.xaml etkileşim mantığı
    /// </summary>
    public partial class waitWindow : Window
    {
        private CultureInfo ci;
        private ResourceManager rm;
        private Assembly asm = Assembly.Load("EnergyAnalyzer");

        /// <param name="belirsiz">progWait's IsIndeterminate</param>
        public waitWindow(bool belirsiz)
        {
            InitializeComponent();
            progWait.IsIndeterminate = belirsiz;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ci = Thread.CurrentThread.CurrentUICulture;
            rm = new ResourceManager("EnergyAnalyzer.lang." + ci.TwoLetterISOLanguageName, asm);
            // A caller may have set its own message before showing the window.
            if (string.IsNullOrEmpty(lblwaitMessage.Text))
            {
                lblwaitMessage.Text = rm.GetString("msgWait", ci);
            }
            lblESC.Text = rm.GetString("lblESC", ci);
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Cancels cnnWindow's scan; its RunWorkerCompleted closes this window only when
                // the scan was not cancelled.
                cnnWindow cW = this.Owner as cnnWindow;
                if (cW != null && cW.workerWait != null && cW.workerWait.IsBusy)
                {
                    cW.workerWait.CancelAsync();
                }
                this.Close();
            }
        }
    }
}
