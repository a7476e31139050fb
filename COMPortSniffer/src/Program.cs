/*
 * Starts the desktop application by setting debug logging and obtaining a mutex, and quits with a
 * logged failure if that fails. It then registers exception logging, applies the skinned look and
 * runs the message loop on a custom application context until the loop ends. Start and stop are
 * logged around the run, and the mutex is released afterwards.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.brasalordriver.ApplicationCommons.Application.Logging;
using com.aldalin.brasalordriver.ApplicationCommons.Application.Mutex;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using NLog;
using com.aldalin.brasalordriver.COMPortSniffer.Classes;

namespace com.aldalin.brasalordriver.COMPortSniffer
{
    public class Program
    {
        [STAThread]
        private static void Main()
        {
            CommonLogging<Program>.LogLevel = LogLevel.Debug;

            // On failure the method returns before logging a start or a stop and without releasing
            // the mutex.
            if (!MutexManager<Program>.ObtainMutex())
            {
                CommonLogging<Program>.MutexObtainFailed();

                return;
            }

            try
            {
                CommonLogging<Program>.LogApplicationStart();

                Application.ThreadException += Application_ThreadException;
                AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                SkinManager.EnableFormSkins();
                UserLookAndFeel.Default.Style = LookAndFeelStyle.Skin;
                UserLookAndFeel.Default.SetSkinStyle("Office 2003");
                
                // This blocks until the context ends the loop, and the finally block logs the stop
                // even if Run throws.
                Application.Run(new CustomApplicationContext());
            }
            finally
            {
                CommonLogging<Program>.LogApplicationStop();
            }

            MutexManager<Program>.ReleaseMutex();
        }

        /// <summary>
        /// Handling this event makes Windows Forms log UI-thread exceptions here instead of showing
        /// its default error dialog.
        /// </summary>
        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            Log.Error("Application_ThreadException:\r\n{0}", e.Exception);
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Log.Error("CurrentDomain_UnhandledException:\r\n{0}", e.ExceptionObject);
        }
    }
}
