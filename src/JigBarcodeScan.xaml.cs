/*
 * Prompts for a jig barcode typed or scanned into a text box and passes it back through strJig and
 * the dialog result. Pressing Return accepts only 19-character input, and Exit cancels.
 */
using BkLogger;
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BumPlate
{
    /// <summary>
    /// JigBarcodeScan.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class JigBarcodeScan : Window
    {
        MainWindow mainWindow;
        /// <summary>
        /// Set only when the entry is accepted, just before the dialog closes.
        /// </summary>
        public string strJig;
        public JigBarcodeScan(MainWindow wnd)
        {
            mainWindow = wnd;
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            txtJigBarcode.Focus();
        }

        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void txtJigBarcode_KeyUp(object sender, KeyEventArgs e)
        {
            if(e.Key == Key.Return)
            {
                // Only the length is checked, so any 19 characters pass.
                if (txtJigBarcode.Text.Length != 19)
                {
                    this.Notice.Content = "Invalid Jig barcode !";
                    return; 
                }
                strJig = txtJigBarcode.Text;
                DialogResult = true;

            }
        }
    }
}
