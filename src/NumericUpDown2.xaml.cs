/*
 * Holds a whole number in MinValue..MaxValue, shows it in txtDeger, and raises ValueChanged only
 * when the number really changes. The buttons step by one and stop at the bounds. Typed text is
 * taken only when it parses and lies in range, and leaving the box puts back the last value that
 * was taken.
 */
using System.Windows;
using System.Windows.Controls;

namespace EnergyAnalyzer
{
    /// <summary>
    /// A whole number with up and down buttons, within MinValue..MaxValue.
    /// </summary>
    public partial class NumericUpDown2 : UserControl
    {
        public int MinValue = 1;
        // Modbus' last slave address.
        public int MaxValue = 247;
        public event RoutedEventHandler ValueChanged;

        private int deger = 1;

        public NumericUpDown2()
        {
            InitializeComponent();
            txtDeger.Text = deger.ToString();
        }

        public int Value
        {
            get { return deger; }
            // The setter does not check MinValue..MaxValue; only the buttons and typed text do.
            // Writing txtDeger.Text raises TextChanged, which sets the same number again, so
            // degisti is false and no second event is raised.
            set
            {
                bool degisti = (deger != value);
                deger = value;
                txtDeger.Text = value.ToString();
                if (degisti && ValueChanged != null)
                {
                    ValueChanged(this, new RoutedEventArgs());
                }
            }
        }

        private void btnArttir_Click(object sender, RoutedEventArgs e)
        {
            if (deger < MaxValue)
            {
                Value = deger + 1;
            }
        }

        private void btnAzalt_Click(object sender, RoutedEventArgs e)
        {
            if (deger > MinValue)
            {
                Value = deger - 1;
            }
        }

        // Typed text becomes the value only while it is a number in range.
        private void txtDeger_TextChanged(object sender, TextChangedEventArgs e)
        {
            int sayi;
            // With MaxValue 247, typing "24" is taken, while "300", "" or "-" leaves deger as it
            // was.
            if (int.TryParse(txtDeger.Text, out sayi) && sayi >= MinValue && sayi <= MaxValue)
            {
                Value = sayi;
            }
        }

        private void txtDeger_LostFocus(object sender, RoutedEventArgs e)
        {
            // Example: "300" left in the box reverts to the last value taken, such as 24.
            txtDeger.Text = deger.ToString();
        }
    }
}
