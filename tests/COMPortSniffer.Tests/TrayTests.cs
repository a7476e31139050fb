/*
 * Drives CustomApplicationContext through its private tray menu items and handlers, reached by
 * reflection. Covers start, stop and single-click toggling with the menu availability that follows
 * the state, and Exit stopping recording. Also covers the log folder item creating the folder of
 * the first Info file target, the settings item keeping one dialog open, and Main returning when
 * the single-instance mutex is already held. Each test writes its own settings and usually its own
 * log configuration first.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using com.aldalin.brasalordriver.ApplicationCommons.Application.Mutex;
using com.aldalin.brasalordriver.ApplicationCommons.Application.States;
using com.aldalin.brasalordriver.COMPortSniffer;
using com.aldalin.brasalordriver.COMPortSniffer.Classes;
using com.aldalin.brasalordriver.COMPortSniffer.Classes.Domain;
using com.aldalin.brasalordriver.COMPortSniffer.Forms;
using NLog;
using NLog.Config;
using NLog.Targets;
using Xunit;

namespace com.aldalin.brasalordriver.Tests
{
    public class TrayTests
    {
        /// <summary>
        /// Fetches the named menu item field and raises its Click handlers through PerformClick.
        /// </summary>
        private static void Click(CustomApplicationContext context, string item)
        {
            TestUi.Member<ToolStripMenuItem>(context, item).PerformClick();
        }

        [Fact]
        public void MenuItemsAndSingleClickStartAndStopRecordingAndExitStopsIt()
        {
            using (var links = new VirtualLinks())
            using (var context = NewContext(links))
            {
                var manager = TestUi.Member<ApplicationManager>(context, "ApplicationManager");
                var start = TestUi.Member<ToolStripMenuItem>(context, "tsmiStartItem");
                var stop = TestUi.Member<ToolStripMenuItem>(context, "tsmiStopItem");
                var settings = TestUi.Member<ToolStripMenuItem>(context, "tsmiSettingsItem");
                Assert.Equal(ApplicationState.Started, manager.CurrentState);
                // While started, Start is hidden, Stop is shown and Settings is disabled; stopping
                // flips all three.
                Assert.Equal(new[] { false, true, false }, new[] { start.Available, stop.Available, settings.Enabled });

                Click(context, "tsmiStopItem");
                Assert.Equal(ApplicationState.Stopped, manager.CurrentState);
                Assert.Equal(new[] { true, false, true }, new[] { start.Available, stop.Available, settings.Enabled });
                Assert.Equal("Приложение остановлено", TestUi.Member<ToolStripLabel>(context, "tslApplicationStatus").Text);

                Click(context, "tsmiStartItem");
                Assert.Equal(ApplicationState.Started, manager.CurrentState);

                // A single left click on the icon toggles once the double-click time has passed.
                typeof(CustomApplicationContext).GetMethod("notifyIcon_MouseClick", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(context, new object[] { null, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0) });
                // The toggle is expected to land later, so the state is polled with the message
                // loop pumped; the sender passed to the handler is null.
                Assert.True(TestUi.PumpUntil(() => manager.CurrentState == ApplicationState.Stopped));

                Click(context, "tsmiStartItem");
                // Exit from the started state must stop recording and hide the tray icon.
                Click(context, "tsmiExitItem");
                Assert.Equal(ApplicationState.Stopped, manager.CurrentState);
                Assert.False(TestUi.Member<NotifyIcon>(context, "notifyIcon").Visible);
            }
        }

        [Fact]
        public void OpenLogFolderCreatesTheFolderOfTheFirstInfoFileTarget()
        {
            // A unique folder, so that only subfolders made during this test are listed.
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            TestSettings.Use();
            var configuration = new LoggingConfiguration();
            // One Warn-only target and two Info-only targets; only the folder of the first Info
            // target is expected to appear.
            configuration.AddRule(LogLevel.Warn, LogLevel.Warn, new FileTarget("warnings") { FileName = Path.Combine(folder, "warnings", "w.log") });
            configuration.AddRule(LogLevel.Info, LogLevel.Info, new FileTarget("traffic") { FileName = Path.Combine(folder, "traffic", "t.log") });
            configuration.AddRule(LogLevel.Info, LogLevel.Info, new FileTarget("second") { FileName = Path.Combine(folder, "second", "s.log") });
            LogManager.Configuration = configuration;
            using (var context = new CustomApplicationContext())
            {
                var manager = TestUi.Member<ApplicationManager>(context, "ApplicationManager");
                // No ports are configured, so startup ends in ErrorOccured.
                Assert.True(TestUi.PumpUntil(() => manager.CurrentState == ApplicationState.ErrorOccured));
                // Flushing and then deleting removes any folders made by startup logging, so only
                // the menu click can recreate one.
                LogManager.Flush();
                Directory.Delete(folder, true);

                // The shell hand-off fails under Mono and the program shows its error box: close it.
                using (var closer = new Timer { Interval = 500 })
                {
                    // The timer ticks inside the error box's own message loop and closes every
                    // open form, so PerformClick returns.
                    closer.Tick += delegate { Application.OpenForms.Cast<Form>().ToList().ForEach(x => x.Close()); };
                    closer.Start();
                    Click(context, "tsmiOpenLogFolderItem");
                }
                // Only "traffic" exists: neither the Warn target nor the second Info target got a
                // folder.
                Assert.Equal(new[] { "traffic" }, Directory.GetDirectories(folder).Select(Path.GetFileName));
                context.ExitThread();
            }
            // Dropping the configuration stops NLog from writing into the folder deleted next.
            LogManager.Configuration = null;
            Directory.Delete(folder, true);
        }

        [Fact]
        public void SettingsItemOpensOneDialogAtATime()
        {
            // With no keys, startup ends in ErrorOccured, and the settings item is clicked in that
            // state.
            TestSettings.Use();
            using (var context = new CustomApplicationContext())
            {
                var manager = TestUi.Member<ApplicationManager>(context, "ApplicationManager");
                Assert.True(TestUi.PumpUntil(() => manager.CurrentState == ApplicationState.ErrorOccured));
                Click(context, "tsmiSettingsItem");
                var dialog = TestUi.Member<SettingsForm>(context, "settingsForm");
                Click(context, "tsmiSettingsItem");
                // A second click while the dialog is open keeps the same instance and opens no
                // second form.
                Assert.Same(dialog, TestUi.Member<SettingsForm>(context, "settingsForm"));
                Assert.Single(Application.OpenForms.OfType<SettingsForm>());
                dialog.Close();
                // Closing the dialog clears the field, so a later click can create a new one.
                Assert.Null(TestUi.Member<SettingsForm>(context, "settingsForm"));
                context.ExitThread();
            }
        }

        [Fact]
        public void SecondStartInTheSameProcessLogsTheMutexFailureAndReturns()
        {
            var log = TestLog.Capture();
            // This process holds the mutex first, so Main cannot obtain it; the log must then hold
            // only the DEBUG line before Main returns.
            Assert.True(MutexManager<Program>.ObtainMutex());
            typeof(Program).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
            Assert.StartsWith("DEBUG|Не смогли получить MUTEX для приложения", Assert.Single(log.Lines()));
            // Releasing the mutex lets later tests start the program.
            MutexManager<Program>.ReleaseMutex();
        }

        private static CustomApplicationContext NewContext(VirtualLinks links)
        {
            // Each context gets fresh settings pointing at the links and a new captured log.
            TestSettings.Use("HostConfiguration.COMPortName", links.HostPort, "DeviceConfiguration.COMPortName", links.DevicePort);
            TestLog.Capture();
            return new CustomApplicationContext();
        }
    }
}
