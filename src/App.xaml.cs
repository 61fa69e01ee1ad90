/*
 * Starts the program only when no other process named BumPlateKr is running; otherwise it
 * maximizes and raises the window of each other such process and exits. It then loads the
 * configuration through MainWindow and shows the login dialog for that window. The main window
 * appears only if both succeed, and the program exits at once on either failure.
 */
using System.Windows;
using System.Diagnostics;
using System;
using System.Runtime.InteropServices;


namespace BumPlate
{
    /// <summary>
    /// App.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Win32 calls from user32.dll, used to bring the already running instance's main window to
        /// the front.
        /// </summary>
        [DllImport("user32.dll")]
        static extern bool SetForegroundWindow(IntPtr handle);

        [DllImport("user32.dll")]
        private static extern int ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("User32.dll")]
        static extern void BringWindowToTop(IntPtr hWnd);

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            Process[] processes = Process.GetProcessesByName("BumPlateKr"); //동일한 이름을 갖고 있는 프로세스가 실행중인지

            // The list includes this process too, so more than one entry means another copy is
            // already running.
            if (processes.Length > 1)
            {
                BKMessageBox.ShowDialog("Application is already running!");
                foreach (Process process in processes) //이미 실행중인 프로세스(첫번째 실행 프로세스)
                {

                    if (process.Id != Process.GetCurrentProcess().Id) //다른 프로세스라면( 중복실행된 프로세스)
                    {

                        // 3 is the Win32 show command for a maximized window.
                        ShowWindow(process.MainWindowHandle, 3);
                        SetForegroundWindow(process.MainWindowHandle);
                        BringWindowToTop(process.MainWindowHandle);
                    }
                }
                Environment.Exit(0);
                return;

            }

            MainWindow wnd = new MainWindow();
            if(!wnd.ReadConfig()) //콘피그 읽고 DB와 연결
            {
                Environment.Exit(0);
                return;
            }

                LoginForm login = new LoginForm(wnd);
            login.ShowDialog();  // dialog 
            if (login.DialogResult == false)
            {
                Environment.Exit(0);
                return; // 이 로그인 창에서 cancel 되면 시스템 종료

            }
            wnd.Show();
        }
    }
}
