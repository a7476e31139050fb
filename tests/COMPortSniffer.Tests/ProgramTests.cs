/*
 * Starts the whole tray application with a settings file that has no keys. It pumps the message
 * loop until the manager reports ErrorOccured. It then checks the menu title built from the
 * assembly title and version, the error status text, the visible tray icon and the session start
 * line in the captured log.
 */
using System.Windows.Forms;
using com.aldalin.brasalordriver.ApplicationCommons.Application.States;
using com.aldalin.brasalordriver.COMPortSniffer.Classes;
using com.aldalin.brasalordriver.COMPortSniffer.Classes.Domain;
using Xunit;

namespace com.aldalin.brasalordriver.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void StartShowsTrayMenuAndRecordingWithUndefinedPortsEndsInError()
        {
            // With no keys, both port names read as [UNDEFINED], so recording cannot start.
            TestSettings.Use();
            var log = TestLog.Capture();
            using (var context = new CustomApplicationContext())
            {
                var manager = TestUi.Member<ApplicationManager>(context, "ApplicationManager");
                // The state is polled while the message loop runs rather than asserted at once.
                Assert.True(TestUi.PumpUntil(() => manager.CurrentState == ApplicationState.ErrorOccured));

                Assert.Equal("COMPortSniffer v1.0.0.0", TestUi.Member<ToolStripLabel>(context, "tslMenuTitle").Text);
                Assert.Equal("Произошла ошибка", TestUi.Member<ToolStripLabel>(context, "tslApplicationStatus").Text);
                Assert.True(TestUi.Member<NotifyIcon>(context, "notifyIcon").Visible);
                Assert.Contains(log.Lines(), line => line.StartsWith("INFO|Начинаем сессию логирования"));
                context.ExitThread();
            }
        }
    }
}
