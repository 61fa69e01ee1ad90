/*
 * Prompts for a password, records in bSuccess whether it matched a fixed string, and closes the
 * window on a match. Pressing Return in the box and clicking the login button run the same
 * comparison. A wrong entry shows a message and leaves the window open for another try.
 */
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BumPlate
{
    /// <summary>
    /// PasswordWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PasswordWindow : Window
    {
        /// <summary>
        /// Read by the caller after the window closes; it stays false if the window is closed
        /// without a correct entry.
        /// </summary>
        public bool bSuccess { get; set; }
        public PasswordWindow()
        {
            bSuccess = false;
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.txtPassword.Focus();
        }

        private void txtPassword_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (this.txtPassword.Password == "<PASSWORD>")
                {
                    this.bSuccess = true;
                    this.Close();
                    return;
                }
                else
                {
                    this.bSuccess = false;
                    // The box is not cleared, so the operator can edit the entry and try again.
                    this.Label1.Content = "Wrong password!";
                }
            }
        }

        private void Login_Click(object sender, RoutedEventArgs e)
        {
            if (this.txtPassword.Password == "<PASSWORD>")
            {
                this.bSuccess = true;
                this.Close();
                return;
            }
            else
            {
                this.bSuccess = false;
                this.Label1.Content = "Wrong password!";
            }
        }
        #region "Window Style commands"
        /// <summary>
        /// All window commands are always enabled.
        /// </summary>
        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e) { e.CanExecute = true; }
        private void CommandBinding_Minimize(object sender, ExecutedRoutedEventArgs e) { SystemCommands.MinimizeWindow(this); }
        private void CommandBinding_Maximize(object sender, ExecutedRoutedEventArgs e) { SystemCommands.MaximizeWindow(this); }
        private void CommandBinding_Restore(object sender, ExecutedRoutedEventArgs e) { SystemCommands.RestoreWindow(this); }
        private void CommandBinding_Close(object sender, ExecutedRoutedEventArgs e) { SystemCommands.CloseWindow(this); }
        #endregion
    }
}
