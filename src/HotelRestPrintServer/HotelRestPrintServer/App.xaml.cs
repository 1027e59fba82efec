/*
 * Keeps the startup command-line arguments in Globals, where MainWindow later reads its ini name.
 */
using System.Windows;

namespace HotelRestPrintServer
{
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            //MainWindow reads /ini:name from these
            Globals.CommandLineArgs = e.Args;
        }
    }
}
