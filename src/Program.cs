/*
 * Starts the desktop application with a single-instance guard, global exception logging and
 * startup initialization before the main window runs. A named mutex decides whether this is the
 * first instance, with a loopback port as an extra guard on Mono. Initialization loads the
 * interface name list and engine build information before MainWindow is created, and the mutex and
 * port are released after the message loop returns.
 */
using DalneTec.Model;
using DalneTec.MessageProcessor;
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;

namespace DalneTec
{
    static class Program
    {
        /// <summary>
        /// Loopback port that the first instance holds under Mono; any program already bound to it
        /// makes startup report a running instance.
        /// </summary>
        private const int InstanceGuardPort = 47391;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            bool createNew;
            // initiallyOwned is true, so when createNew comes back true this process owns the
            // mutex until ReleaseMutex.
            Mutex instance = new Mutex(true, "DalneTec", out createNew);
            // Mono keeps a named mutex inside its own process, so there the first instance also
            // holds a listening port on this machine, which a second process cannot take.
            TcpListener instanceGuard = null;
            if (createNew && Type.GetType("Mono.Runtime") != null)
            {
                try
                {
                    instanceGuard = new TcpListener(IPAddress.Loopback, InstanceGuardPort);
                    instanceGuard.Start();
                }
                catch (SocketException)
                {
                    createNew = false;
                }
            }
            // A second instance shows the notice and exits before any handler or window is set up.
            if (!createNew)
            {
                string message = string.Format("{0} is running!", "BranoRex");
                string title = "Information";

                MessageBox.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            // Both handlers log through ConverterManager's logger, so it must be usable whenever
            // an exception reaches them.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Runs before MainWindow is constructed, so the interface list and build information
            // are already loaded.
            Initialize();
            Application.Run(new MainWindow());
            instance.ReleaseMutex();
            if (instanceGuard != null)
            {
                instanceGuard.Stop();
            }
        }

        static void Initialize()
        {
            // The file is opened by a relative name, so it is resolved against the current working
            // directory.
            using (StreamReader sr = new StreamReader("GaldaviaInterface.txt"))
            {
                string interfaceText = sr.ReadToEnd();
                // Splits on spaces only, dropping empty entries; "a  b" gives two names, but a
                // newline stays inside a name.
                Constants.InterfaceList = interfaceText.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            }
            EngineInvoker.InvokeEngineGetBuildInfo();
        }

        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            ConverterManager.Instance.CurrentLogger.Error("CurrentDomain_UnhandledException: " + e.ExceptionObject.ToString());
        }
        static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            ConverterManager.Instance.CurrentLogger.ErrorException("Application_ThreadException: ", e.Exception);
        }
    }
}
