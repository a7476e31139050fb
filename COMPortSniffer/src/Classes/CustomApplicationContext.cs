/*
 * Runs the sniffer as a tray-only application: a NotifyIcon with a context menu starts and stops
 * an ApplicationManager's listening, opens the log folder and shows the settings form. The
 * constructor builds the components, subscribes to StateChanged, repaints once by hand and only
 * then starts listening, so the first state change is already caught. Every state change goes
 * through one handler that swaps the icon, rewrites the tooltip and status label and shows or
 * hides the menu items. A single left click on the icon toggles listening, but only after the
 * double-click interval passes; a double click cancels that pending toggle and opens the log
 * folder instead. Exiting closes any open settings form, stops listening and hides the icon before
 * the message loop ends.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.brasalordriver.ApplicationCommons.Application;
using com.aldalin.brasalordriver.ApplicationCommons.Application.States;
using com.aldalin.brasalordriver.COMPortSniffer.Classes.Domain;
using com.aldalin.brasalordriver.COMPortSniffer.Classes.Settings;
using com.aldalin.brasalordriver.COMPortSniffer.Forms;
using com.aldalin.brasalordriver.COMPortSniffer.Properties;
using NLog;
using NLog.Config;
using NLog.Targets;

namespace com.aldalin.brasalordriver.COMPortSniffer.Classes
{
    public class CustomApplicationContext : ApplicationContext
    {
        private SettingsForm settingsForm = null;
        private ToolStripLabel tslMenuTitle;
        private ToolStripLabel tslApplicationStatus;
        private ToolStripSeparator tssMenuTitleSeparator;
        private ToolStripMenuItem tsmiStartItem;
        private ToolStripMenuItem tsmiStopItem;
        private ToolStripSeparator tssExecutionBlockSeparator;
        private ToolStripMenuItem tsmiOpenLogFolderItem;
        private ToolStripMenuItem tsmiSettingsItem;
        private ToolStripSeparator tssExitBlockSeparator;
        private ToolStripMenuItem tsmiExitItem;
        private ContextMenuStrip contextMenuStrip;
        private NotifyIcon notifyIcon;
        private Timer mouseClickTimer;

        private ApplicationManager ApplicationManager { get; set; }

        private System.ComponentModel.IContainer components = null;

        public CustomApplicationContext()
        {
            InitializeComponents();
            // The timer waits exactly one system double-click interval, so a single click only
            // acts if no second click arrives within that window.
            mouseClickTimer.Interval = SystemInformation.DoubleClickTime;
            tslMenuTitle.Text = ApplicationInfo<Program>.ApplicationDescription;

            ApplicationManager = new ApplicationManager();
	        ApplicationManager.StateChanged += ApplicationManager_OnStateChanged;
			// Calling the handler directly paints the icon, tooltip and menu for the initial
			// state, since no StateChanged event has fired yet at this point.
			ApplicationManager_OnStateChanged(ApplicationManager, EventArgs.Empty);
            ApplicationManager.StartListening();
        }


        /// <summary>
        /// Hiding the icon before the base call takes it out of the tray at once rather than
        /// leaving it there after the process ends.
        /// </summary>
        protected override void ExitThreadCore()
        {
            if (settingsForm != null)
            {
                settingsForm.Close();
            }
            ApplicationManager.StopListening();
            notifyIcon.Visible = false;
            base.ExitThreadCore();
        }

        protected override void Dispose(bool disposing)
        {
            // notifyIcon and mouseClickTimer were created with the components container, so
            // disposing the container disposes both of them.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                if (ApplicationManager != null)
                {
                    ApplicationManager.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Слушаем клики по основному системному трею и меню
		/// <summary>
		/// Only starts the delay; the toggle itself runs in MouseClickTimerTick once the
		/// double-click interval has passed without being cancelled.
		/// </summary>
		private void notifyIcon_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
                mouseClickTimer.Start();
			}
		}
		private void MouseClickTimerTick(object sender, EventArgs eventArgs)
		{
			// Stopping first makes the timer fire once per click instead of repeating every
			// interval.
			mouseClickTimer.Stop();
			this.ToggleApplicationActivity();
		}

		private void notifyIcon_MouseDoubleClick(object sender, MouseEventArgs e)
        {
			if (e.Button == MouseButtons.Left)
            {
				// Stopping the timer cancels the toggle queued by the first click of this double
				// click, so a double click opens the folder without also starting or stopping
				// listening.
				mouseClickTimer.Stop();
				this.OpenLogFolder();
            }
        }

		private void tsmiStartItem_Click(object sender, EventArgs e)
        {
	        this.StartApplicationActivity();
        }

        private void tsmiStopItem_Click(object sender, EventArgs e)
        {
			this.StopApplicationActivity();
        }

        private void tsmiOpenLogFolderItem_Click(object sender, EventArgs e)
        {
			this.OpenLogFolder();
        }

        private void tsmiSettingsItem_Click(object sender, EventArgs e)
        {
            this.ShowSettingsForm();
        }
        
        private void tsmiExitItem_Click(object sender, EventArgs e)
        {
            this.ExitThread();
        }
		#endregion

        #region Управление отображением
        #region Слушаем событие смены состояния приложения
        /// <summary>
        /// The sender is cast to ApplicationManager, so this handler must only be raised by that
        /// manager or called with it as the sender, as the constructor does.
        /// </summary>
        private void ApplicationManager_OnStateChanged(object sender, EventArgs eventArgs)
        {
			var appManager = (ApplicationManager) sender;
			var currentState = appManager.CurrentState;
			// Code and Description may be null, so "NULL" is logged in their place.
			Log.Debug("Обнаружили изменение состояния работы приложения - новое состояние: ({0}) {1}", currentState.Code() ?? "NULL", ApplicationStateExtensions.Description(currentState) ?? "NULL");

	        var appTitle = ApplicationInfo<Program>.ApplicationDescription;
	        var appState = ApplicationStateExtensions.Description(currentState) ?? "статус не известен";
	        var appIcon = this.GetApplicationIcon(currentState);
			
			notifyIcon.Icon = appIcon;
			// The title is cut to 27 characters and the whole two-line tooltip to 63, matching the
			// 63-character limit NotifyIcon.Text accepts.
			notifyIcon.Text = "{0}{1}{2}".FillWith(appTitle.Truncate(27), Environment.NewLine, appState).Truncate(63);
			
	        if (currentState == ApplicationState.ErrorOccured)
	        {
		        // The balloon is requested for 5000 ms and points the user to the error log.
		        notifyIcon.ShowBalloonTip(5000, currentState.Description, "Во время работы приложения возникла ошибка - подробности см. в error логе приложения.", ToolTipIcon.Error);
	        }
			
			// изменяем видимость и состояние элементов меню
			tslApplicationStatus.Text = appState;
			// Start is offered only when stopped and Stop only when started; Settings is enabled
			// only while stopped, so settings cannot be edited during a listening session.
			tsmiStartItem.Visible = currentState.Stopped();
			tsmiStopItem.Visible = currentState.Started();
			tsmiSettingsItem.Enabled = currentState.Stopped();

            // Forces the menu to re-layout after items were hidden or shown, so its size matches
            // the visible items.
            contextMenuStrip.PerformLayout();
        }

        /// <summary>
        /// Checks run in a fixed order: null gives the default icon, then started, error and
        /// stopped; any state matching none of them throws NotSupportedException.
        /// </summary>
        private System.Drawing.Icon GetApplicationIcon(ApplicationState currentState)
        {
            if (currentState == null) return Resources.DefaultIcon;
            if (currentState.Started()) return Resources.StartedState;
            if (currentState.ErrorOccured()) return Resources.ErrorOccuredState;
            if (currentState.Stopped()) return Resources.StopedState;

            throw new NotSupportedException();
        } 
        #endregion

        /// <summary>
        /// Decides purely from CurrentState.Started(): any state that is not started, including an
        /// error state, leads to a start attempt.
        /// </summary>
        private void ToggleApplicationActivity()
        {
            var isStarted = this.ApplicationManager.CurrentState.Started();
            if (isStarted)
            {
                this.StopApplicationActivity();
            }
            else
            {
                this.StartApplicationActivity();
            }
        }

        private void StartApplicationActivity()
        {
            Log.Debug("Запускаем сессию логирования");
            ApplicationManager.StartListening();
        }

        private void StopApplicationActivity()
        {
            Log.Debug("Завершаем сессию логирования");
            ApplicationManager.StopListening();
        }

        /// <summary>
        /// Finds the log folder from the live NLog configuration instead of a fixed path, and shows
        /// any failure in a message box rather than letting it escape to the tray event.
        /// </summary>
        private void OpenLogFolder()
        {
            try
            {
                var configuration = LogManager.Configuration;
                // Only rules whose levels include Info are considered, and all of their targets
                // are gathered.
                var logTargets = from logRule in configuration.LoggingRules
                                             where logRule.Levels.Contains(LogLevel.Info)
                                             from target in logRule.Targets
                                             select target;
                var logFilePaths = from fileTarget in logTargets.OfType<NLog.Targets.FileTarget>()
                                             let fileName = fileTarget.FileName.Render(new LogEventInfo { TimeStamp = DateTime.Now })
                                             select fileName;
                var logFolderPaths = from filePath in logFilePaths
                                             let logFolderPath = Path.GetDirectoryName(filePath)
                                             select logFolderPath;
                // The first matching folder wins; with no Info file target this is null,
                // Directory.Exists(null) returns false and CreateDirectory(null) throws, which
                // lands in the catch below.
                var logDirectoryPath = logFolderPaths.FirstOrDefault();

                if (!Directory.Exists(logDirectoryPath))
                {
                    Directory.CreateDirectory(logDirectoryPath);
                }
                // Passing a directory path to Process.Start opens it in the shell's file browser.
                Process.Start(logDirectoryPath);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Не можем открыть директорию логирования", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Log.Error(ex);
            }
        }

        /// <summary>
        /// Keeps at most one settings form: a new one is created only when none is open, and an
        /// existing one is just brought to the front.
        /// </summary>
        private void ShowSettingsForm()
        {
            if (settingsForm == null)
            {
                settingsForm = new SettingsForm();
                settingsForm.Closed += settingsForm_Closed;
                settingsForm.Show();
            }
            settingsForm.Activate();
        }

        private void settingsForm_Closed(object sender, EventArgs e)
        {
            // Clearing the field lets the next request create a fresh form instead of activating a
            // closed one.
            settingsForm = null;
        }
        #endregion

        #region Component Designer generated code
        private void InitializeComponents()
        {
			// Only notifyIcon and mouseClickTimer are registered with this container; the menu
			// strip and its items are not.
			this.components = new System.ComponentModel.Container();
			this.tslMenuTitle = new System.Windows.Forms.ToolStripLabel();
			this.tslApplicationStatus = new System.Windows.Forms.ToolStripLabel();
			this.tssMenuTitleSeparator = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiStartItem = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiStopItem = new System.Windows.Forms.ToolStripMenuItem();
			this.tssExecutionBlockSeparator = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiOpenLogFolderItem = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiSettingsItem = new System.Windows.Forms.ToolStripMenuItem();
			this.tssExitBlockSeparator = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiExitItem = new System.Windows.Forms.ToolStripMenuItem();
			this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip();
			this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
			this.mouseClickTimer = new System.Windows.Forms.Timer(this.components);
			// 
			// tslMenuTitle
			// 
			this.tslMenuTitle.Name = "tslMenuTitle";
			// A bold copy of the label's own default font marks the application title in the menu.
			this.tslMenuTitle.Font = new System.Drawing.Font(this.tslMenuTitle.Font, System.Drawing.FontStyle.Bold);
			// 
			// tslApplicationStatus
			// 
			this.tslApplicationStatus.Name = "tslApplicationStatus";
			// 
			// tssMenuTitleSeparator
			// 
			this.tssMenuTitleSeparator.Name = "tssMenuTitleSeparator";
			// 
			// tsmiStartItem
			// 
			this.tsmiStartItem.Name = "tsmiStartItem";
			this.tsmiStartItem.Text = "Запустить";
			this.tsmiStartItem.Click += new System.EventHandler(this.tsmiStartItem_Click);
			// 
			// tsmiStopItem
			// 
			this.tsmiStopItem.Name = "tsmiStopItem";
			this.tsmiStopItem.Text = "Остановить";
			this.tsmiStopItem.Click += new System.EventHandler(this.tsmiStopItem_Click);
			// 
			// tssExecutionBlockSeparator
			// 
			this.tssExecutionBlockSeparator.Name = "tssExecutionBlockSeparator";
			// 
			// tsmiOpenLogFolderItem
			// 
			this.tsmiOpenLogFolderItem.Name = "tsmiOpenLogFolderItem";
			this.tsmiOpenLogFolderItem.Text = "Открыть директорию логирования";
			this.tsmiOpenLogFolderItem.Click += new System.EventHandler(this.tsmiOpenLogFolderItem_Click);
			// 
			// tsmiSettingsItem
			// 
			this.tsmiSettingsItem.Name = "tsmiSettingsItem";
			this.tsmiSettingsItem.Text = "Настройки";
			this.tsmiSettingsItem.Click += new System.EventHandler(this.tsmiSettingsItem_Click);
			// 
			// tssExitBlockSeparator
			// 
			this.tssExitBlockSeparator.Name = "tssExitBlockSeparator";
			// 
			// tsmiExitItem
			// 
			this.tsmiExitItem.Name = "tsmiExitItem";
			this.tsmiExitItem.Text = "Выход";
			this.tsmiExitItem.Click += new System.EventHandler(this.tsmiExitItem_Click);
			// 
			// contextMenuStrip
			// 
			this.contextMenuStrip.Items.Add(this.tslMenuTitle);
			this.contextMenuStrip.Items.Add(this.tslApplicationStatus);
			this.contextMenuStrip.Items.Add(this.tssMenuTitleSeparator);
			this.contextMenuStrip.Items.Add(this.tsmiStartItem);
			this.contextMenuStrip.Items.Add(this.tsmiStopItem);
			this.contextMenuStrip.Items.Add(this.tssExecutionBlockSeparator);
			this.contextMenuStrip.Items.Add(this.tsmiOpenLogFolderItem);
			this.contextMenuStrip.Items.Add(this.tsmiSettingsItem);
			this.contextMenuStrip.Items.Add(this.tssExitBlockSeparator);
			this.contextMenuStrip.Items.Add(this.tsmiExitItem);
			this.contextMenuStrip.Name = "contextMenuStrip";
			this.contextMenuStrip.AutoSize = true;
			this.contextMenuStrip.RenderMode = ToolStripRenderMode.Professional;
			this.contextMenuStrip.ShowCheckMargin = false;
			this.contextMenuStrip.ShowImageMargin = false;
			this.contextMenuStrip.ShowItemToolTips = false;
			// 
			// notifyIcon
			// 
			this.notifyIcon.ContextMenuStrip = this.contextMenuStrip;
			this.notifyIcon.Icon = Resources.DefaultIcon;
			// The icon appears in the tray as soon as the components are built, before the first
			// state is applied.
			this.notifyIcon.Visible = true;
			this.notifyIcon.MouseClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon_MouseClick);
			this.notifyIcon.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon_MouseDoubleClick);
			// 
			// mouseClickTimer
			// 
			this.mouseClickTimer.Tick += new EventHandler(MouseClickTimerTick);
		}
        #endregion
    }
}
