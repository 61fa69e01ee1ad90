using System.Windows;

namespace BumPlate
{
    /// <summary>
    /// 작업자에게 메시지를 보여주고 OK 여부를 돌려준다. DoWork 작업 스레드에서도 호출된다.
    /// </summary>
    public static class BKMessageBox
    {
        public static bool ShowDialog(string msg)
        {
            return MessageBox.Show(msg, "Plate Assy", MessageBoxButton.OK) == MessageBoxResult.OK;
        }
    }
}
