/*
 * Shows any exception left unhandled on the UI dispatcher in an error message box before the
 * default handling runs.
 */
using System.Windows;
using System.Windows.Threading;

namespace ZentaBex.ZuneLcd.Debug
{
    public partial class App : Application
    {
        public App()
        {
            DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(App_DispatcherUnhandledException);
        }

        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // e.Handled stays false, so WPF still treats the exception as unhandled after the box
            // closes.
            MessageBox.Show(e.Exception.Message, "Unhandled Exception", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
