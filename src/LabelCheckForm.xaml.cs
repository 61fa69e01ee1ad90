/*
 * Asks the operator to scan the label just printed, and closes with a true dialog result only when
 * the scan equals the QR text passed in. The preview handler gathers scanned characters as they
 * arrive, and the Return key triggers the comparison. The reprint button resends the print file
 * through MainWindow.
 */
using BkLogger;
using System;
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BumPlate
{
    /// <summary>
    /// LabelCheckForm.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class LabelCheckForm : Window
    {
        MainWindow mainWindow;
        /// <summary>
        /// Set only by the cancel button, so the caller can tell a cancel apart from other ways the
        /// dialog closed.
        /// </summary>
        public bool IsCanceled;
        string printedQR = "";
        /// <summary>
        /// Holds every character seen by txtInput_PreviewTextInput since the last mismatch; it is
        /// the text compared on Return.
        /// </summary>
        string InputString = "";
        public LabelCheckForm(MainWindow wnd, string qrCode)
        {
            mainWindow = wnd;
            printedQR = qrCode;
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.btnReprint.IsEnabled = mainWindow.config.RePrintEnable;
            this.txtInput.Focus();
        }

        private void txtInput_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                Logger.Instance.Debug("input string : " + InputString);
                Logger.Instance.Debug("txtInput : " + txtInput.Text);
                Logger.Instance.Debug("printedQR : " + printedQR);

                // When the gathered text is blank after trimming, the comparison falls back to the
                // text box contents, and a mismatch clears the box.
                if (InputString.TrimEnd(new char[] { '\r' }).Trim() == "") // bulk 또는 개별 타이핑일 경우
                {
                    if (txtInput.Text == printedQR)
                    {
                        Logger.Instance.Info("출력된 라벨과 스캔 값이 일치합니다.");
                        DialogResult = true;
                        
                    }
                    else
                    {
                        Logger.Instance.Warn("Barcode doesn't match!");
                        BKMessageBox.ShowDialog("Barcode doesn't match!");
                        this.txtInput.Text = "";
                    }

                }
                else
                {
                    // Only carriage returns at either end are stripped, so a scan of "ABC\r"
                    // matches a printed value of "ABC". On a mismatch the buffer is emptied so the
                    // next scan starts fresh, but the text box keeps its text.
                    if (InputString.Trim(new char[] { '\r' }) == printedQR)
                    {
                        Logger.Instance.Info("출력된 라벨과 스캔 값이 일치합니다.");
                        DialogResult = true;
                    }
                    else
                    {
                        Logger.Instance.Warn("Barcode doesn't match!");
                        BKMessageBox.ShowDialog("Barcode doesn't match!");
                        InputString = "";
                    }
                }
            }
        }

        private void txtInput_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            InputString += e.Text;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            IsCanceled = true;
            DialogResult = false;
        }

        private void btnReprint_Click(object sender, RoutedEventArgs e)
        {
            string file = System.Environment.CurrentDirectory + "\\toPrint.prn";
            mainWindow.PrintPrn(file);
        }
    }
}
