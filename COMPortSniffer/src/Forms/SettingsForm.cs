/*
 * Shows and edits serial-port settings for two sides, the host and the device, each with a port
 * name, a baud rate and read and write timeouts. The constructor wraps two list-building methods
 * in caches: port names come from SerialPort.GetPortNames and baud rates from a fixed ascending
 * table. On Load the form binds those lists to both sides' combo boxes and then fills every
 * control from ApplicationSettings.Default. Save writes the controls back into the same settings
 * object, persists it, logs the configuration and closes. Cancel closes without touching the
 * settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Ports;
using System.Linq;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.brasalordriver.ApplicationCommons.Application.Logging;
using com.aldalin.brasalordriver.ApplicationCommons.Helpers;
using com.aldalin.brasalordriver.ApplicationCommons.XtraEditors;
using com.aldalin.brasalordriver.COMPortSniffer.Classes.Settings;
using DataCache = com.aldalin.brasalor.Commons.DataCache;

namespace com.aldalin.brasalordriver.COMPortSniffer.Forms
{
    /// <summary>
    /// Форма настроек COMPortSniffer
    /// </summary>
    public class SettingsForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// The host and device groups hold the same set of controls at the same coordinates. gcHost
        /// sits at the top (5,5) and gcDevice below it (5,61), so a change to one group's layout
        /// usually has to be mirrored in the other.
        /// </summary>
        private DevExpress.XtraEditors.PanelControl pcMain;
        private DevExpress.XtraEditors.SimpleButton sbCancel;
        private DevExpress.XtraEditors.SimpleButton sbOk;
        private DevExpress.XtraEditors.GroupControl gcDevice;
        private DevExpress.XtraEditors.ComboBoxEdit cbeDeviceBaudRate;
        private DevExpress.XtraEditors.LabelControl lcDeviceBaudRate;
        private DevExpress.XtraEditors.SpinEdit spDeviceReadTimeout;
        private DevExpress.XtraEditors.LabelControl lcDeviceReadTimeout;
        private DevExpress.XtraEditors.ComboBoxEdit cbeDeviceCOMName;
        private DevExpress.XtraEditors.LabelControl lcDeviceCOMName;
        private DevExpress.XtraEditors.GroupControl gcHost;
        private DevExpress.XtraEditors.ComboBoxEdit cbeHostBaudRate;
        private DevExpress.XtraEditors.LabelControl lcHostBaudRate;
        private DevExpress.XtraEditors.SpinEdit spHostReadTimeout;
        private DevExpress.XtraEditors.LabelControl lcHostReadTimeout;
        private DevExpress.XtraEditors.ComboBoxEdit cbeHostCOMName;
        private DevExpress.XtraEditors.LabelControl lcHostCOMName;
        private DevExpress.XtraEditors.SpinEdit spHostWriteTimeout;
        private DevExpress.XtraEditors.LabelControl lcHostWriteTimeout;
        private DevExpress.XtraEditors.SpinEdit spDeviceWriteTimeout;
        private DevExpress.XtraEditors.LabelControl lcDeviceWriteTimeout;

        /// <summary>
        /// Dispose releases this container only when disposing and it is non-null;
        /// InitializeComponent here never assigns it.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Поле для хранения источника данных COM портов
        /// </summary>
        private IEnumerable<String> _comPortDataSource;

        /// <summary>
        /// Поле для хранения источника данных скоростей
        /// </summary>
        private IEnumerable<Int32> _baudRateDataSource;

        /// <summary>
        /// Источник данных COM портов
        /// </summary>
        protected IEnumerable<String> COMPortDataSource
        {
            // The constructor sets this to an EnumerationCache built over
            // InitializeCOMPortDataSource. The same instance is handed to both the host and the
            // device port combo boxes.
            get { return _comPortDataSource; }
            set { _comPortDataSource = value; }
        }

        /// <summary>
        /// Источник данных скоростей
        /// </summary>
        protected IEnumerable<Int32> BaudRateDataSource
        {
            // This holds the ten rates from 2400 to 921600, sorted ascending. Both baud combo
            // boxes share this one instance, so their lists match and SelectedItem can be compared
            // against Int32 values from settings.
            get { return _baudRateDataSource; }
            set { _baudRateDataSource = value; }
        }

        /// <summary>
        /// Создает новый экземпляр класса и инициализурует источники данных
        /// </summary>
        public SettingsForm()
        {
            // Инициализация компонентов
            InitializeComponent();
            // Инициализация источника данных COM-портов
            COMPortDataSource = new DataCache.EnumerationCache<String>(InitializeCOMPortDataSource);
            // Инициализация источника данных скоростей
            BaudRateDataSource = new DataCache.EnumerationCache<Int32>(InitializeBaudRateDataSource);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Every timeout spinner accepts whole numbers only (IsFloatValue false, mask "N00"), from
        /// 0 to 600000, stepping by 100. The combo boxes use HideTextEditor, so a value can only be
        /// picked from the list, not typed. sbCancel is also the form's CancelButton, so Esc goes
        /// through the same close path.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsForm));
            this.pcMain = new DevExpress.XtraEditors.PanelControl();
            this.sbCancel = new DevExpress.XtraEditors.SimpleButton();
            this.sbOk = new DevExpress.XtraEditors.SimpleButton();
            this.gcDevice = new DevExpress.XtraEditors.GroupControl();
            this.cbeDeviceBaudRate = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lcDeviceBaudRate = new DevExpress.XtraEditors.LabelControl();
            this.spDeviceReadTimeout = new DevExpress.XtraEditors.SpinEdit();
            this.lcDeviceReadTimeout = new DevExpress.XtraEditors.LabelControl();
            this.cbeDeviceCOMName = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lcDeviceCOMName = new DevExpress.XtraEditors.LabelControl();
            this.gcHost = new DevExpress.XtraEditors.GroupControl();
            this.cbeHostBaudRate = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lcHostBaudRate = new DevExpress.XtraEditors.LabelControl();
            this.spHostReadTimeout = new DevExpress.XtraEditors.SpinEdit();
            this.lcHostReadTimeout = new DevExpress.XtraEditors.LabelControl();
            this.cbeHostCOMName = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lcHostCOMName = new DevExpress.XtraEditors.LabelControl();
            this.spHostWriteTimeout = new DevExpress.XtraEditors.SpinEdit();
            this.lcHostWriteTimeout = new DevExpress.XtraEditors.LabelControl();
            this.spDeviceWriteTimeout = new DevExpress.XtraEditors.SpinEdit();
            this.lcDeviceWriteTimeout = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.pcMain)).BeginInit();
            this.pcMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gcDevice)).BeginInit();
            this.gcDevice.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbeDeviceBaudRate.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spDeviceReadTimeout.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbeDeviceCOMName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gcHost)).BeginInit();
            this.gcHost.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbeHostBaudRate.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spHostReadTimeout.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbeHostCOMName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spHostWriteTimeout.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spDeviceWriteTimeout.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // pcMain
            // 
            this.pcMain.Controls.Add(this.sbCancel);
            this.pcMain.Controls.Add(this.sbOk);
            this.pcMain.Controls.Add(this.gcDevice);
            this.pcMain.Controls.Add(this.gcHost);
            this.pcMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pcMain.Location = new System.Drawing.Point(0, 0);
            this.pcMain.Name = "pcMain";
            this.pcMain.Size = new System.Drawing.Size(671, 145);
            this.pcMain.TabIndex = 0;
            // 
            // sbCancel
            // 
            this.sbCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.sbCancel.Location = new System.Drawing.Point(579, 117);
            this.sbCancel.Name = "sbCancel";
            this.sbCancel.Size = new System.Drawing.Size(80, 23);
            this.sbCancel.TabIndex = 3;
            this.sbCancel.Text = "Отмена";
            this.sbCancel.Click += new System.EventHandler(this.sbCancel_Click);
            // 
            // sbOk
            // 
            this.sbOk.Location = new System.Drawing.Point(493, 117);
            this.sbOk.Name = "sbOk";
            this.sbOk.Size = new System.Drawing.Size(80, 23);
            this.sbOk.TabIndex = 2;
            this.sbOk.Text = "Сохранить";
            this.sbOk.Click += new System.EventHandler(this.sbOk_Click);
            // 
            // gcDevice
            // 
            this.gcDevice.Controls.Add(this.spDeviceWriteTimeout);
            this.gcDevice.Controls.Add(this.lcDeviceWriteTimeout);
            this.gcDevice.Controls.Add(this.cbeDeviceBaudRate);
            this.gcDevice.Controls.Add(this.lcDeviceBaudRate);
            this.gcDevice.Controls.Add(this.spDeviceReadTimeout);
            this.gcDevice.Controls.Add(this.lcDeviceReadTimeout);
            this.gcDevice.Controls.Add(this.cbeDeviceCOMName);
            this.gcDevice.Controls.Add(this.lcDeviceCOMName);
            this.gcDevice.Location = new System.Drawing.Point(5, 61);
            this.gcDevice.Name = "gcDevice";
            this.gcDevice.Size = new System.Drawing.Size(660, 50);
            this.gcDevice.TabIndex = 1;
            this.gcDevice.Text = "Подключение к устройству";
            // 
            // cbeDeviceBaudRate
            // 
            this.cbeDeviceBaudRate.EditValue = "";
            this.cbeDeviceBaudRate.EnterMoveNextControl = true;
            this.cbeDeviceBaudRate.Location = new System.Drawing.Point(216, 24);
            this.cbeDeviceBaudRate.Name = "cbeDeviceBaudRate";
            this.cbeDeviceBaudRate.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbeDeviceBaudRate.Properties.NullText = "значение не указано";
            this.cbeDeviceBaudRate.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.cbeDeviceBaudRate.Size = new System.Drawing.Size(80, 20);
            this.cbeDeviceBaudRate.TabIndex = 3;
            // 
            // lcDeviceBaudRate
            // 
            this.lcDeviceBaudRate.Location = new System.Drawing.Point(158, 27);
            this.lcDeviceBaudRate.Name = "lcDeviceBaudRate";
            this.lcDeviceBaudRate.Size = new System.Drawing.Size(52, 13);
            this.lcDeviceBaudRate.TabIndex = 2;
            this.lcDeviceBaudRate.Text = "Скорость:";
            // 
            // spDeviceReadTimeout
            // 
            this.spDeviceReadTimeout.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.spDeviceReadTimeout.EnterMoveNextControl = true;
            this.spDeviceReadTimeout.Location = new System.Drawing.Point(393, 24);
            this.spDeviceReadTimeout.Name = "spDeviceReadTimeout";
            this.spDeviceReadTimeout.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spDeviceReadTimeout.Properties.DisplayFormat.FormatString = "N00";
            this.spDeviceReadTimeout.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.spDeviceReadTimeout.Properties.EditFormat.FormatString = "N00";
            this.spDeviceReadTimeout.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.spDeviceReadTimeout.Properties.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.spDeviceReadTimeout.Properties.IsFloatValue = false;
            this.spDeviceReadTimeout.Properties.Mask.EditMask = "N00";
            this.spDeviceReadTimeout.Properties.MaxValue = new decimal(new int[] {
            600000,
            0,
            0,
            0});
            this.spDeviceReadTimeout.Properties.NullText = "значение не указано";
            this.spDeviceReadTimeout.Size = new System.Drawing.Size(80, 20);
            this.spDeviceReadTimeout.TabIndex = 5;
            // 
            // lcDeviceReadTimeout
            // 
            this.lcDeviceReadTimeout.Location = new System.Drawing.Point(302, 27);
            this.lcDeviceReadTimeout.Name = "lcDeviceReadTimeout";
            this.lcDeviceReadTimeout.Size = new System.Drawing.Size(85, 13);
            this.lcDeviceReadTimeout.TabIndex = 4;
            this.lcDeviceReadTimeout.Text = "Таймаут чтения:";
            // 
            // cbeDeviceCOMName
            // 
            this.cbeDeviceCOMName.EditValue = "";
            this.cbeDeviceCOMName.EnterMoveNextControl = true;
            this.cbeDeviceCOMName.Location = new System.Drawing.Point(72, 24);
            this.cbeDeviceCOMName.Name = "cbeDeviceCOMName";
            this.cbeDeviceCOMName.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbeDeviceCOMName.Properties.NullText = "значение не указано";
            this.cbeDeviceCOMName.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.cbeDeviceCOMName.Size = new System.Drawing.Size(80, 20);
            this.cbeDeviceCOMName.TabIndex = 1;
            // 
            // lcDeviceCOMName
            // 
            this.lcDeviceCOMName.Location = new System.Drawing.Point(12, 27);
            this.lcDeviceCOMName.Name = "lcDeviceCOMName";
            this.lcDeviceCOMName.Size = new System.Drawing.Size(54, 13);
            this.lcDeviceCOMName.TabIndex = 0;
            this.lcDeviceCOMName.Text = "COM порт:";
            // 
            // gcHost
            // 
            this.gcHost.Controls.Add(this.spHostWriteTimeout);
            this.gcHost.Controls.Add(this.lcHostWriteTimeout);
            this.gcHost.Controls.Add(this.cbeHostBaudRate);
            this.gcHost.Controls.Add(this.lcHostBaudRate);
            this.gcHost.Controls.Add(this.spHostReadTimeout);
            this.gcHost.Controls.Add(this.lcHostReadTimeout);
            this.gcHost.Controls.Add(this.cbeHostCOMName);
            this.gcHost.Controls.Add(this.lcHostCOMName);
            this.gcHost.Location = new System.Drawing.Point(5, 5);
            this.gcHost.Name = "gcHost";
            this.gcHost.Size = new System.Drawing.Size(660, 50);
            this.gcHost.TabIndex = 0;
            this.gcHost.Text = "Подключение к хосту";
            // 
            // cbeHostBaudRate
            // 
            this.cbeHostBaudRate.EditValue = "";
            this.cbeHostBaudRate.EnterMoveNextControl = true;
            this.cbeHostBaudRate.Location = new System.Drawing.Point(216, 24);
            this.cbeHostBaudRate.Name = "cbeHostBaudRate";
            this.cbeHostBaudRate.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbeHostBaudRate.Properties.NullText = "значение не указано";
            this.cbeHostBaudRate.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.cbeHostBaudRate.Size = new System.Drawing.Size(80, 20);
            this.cbeHostBaudRate.TabIndex = 3;
            // 
            // lcHostBaudRate
            // 
            this.lcHostBaudRate.Location = new System.Drawing.Point(158, 27);
            this.lcHostBaudRate.Name = "lcHostBaudRate";
            this.lcHostBaudRate.Size = new System.Drawing.Size(52, 13);
            this.lcHostBaudRate.TabIndex = 2;
            this.lcHostBaudRate.Text = "Скорость:";
            // 
            // spHostReadTimeout
            // 
            this.spHostReadTimeout.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.spHostReadTimeout.EnterMoveNextControl = true;
            this.spHostReadTimeout.Location = new System.Drawing.Point(393, 24);
            this.spHostReadTimeout.Name = "spHostReadTimeout";
            this.spHostReadTimeout.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spHostReadTimeout.Properties.DisplayFormat.FormatString = "N00";
            this.spHostReadTimeout.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.spHostReadTimeout.Properties.EditFormat.FormatString = "N00";
            this.spHostReadTimeout.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.spHostReadTimeout.Properties.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.spHostReadTimeout.Properties.IsFloatValue = false;
            this.spHostReadTimeout.Properties.Mask.EditMask = "N00";
            this.spHostReadTimeout.Properties.MaxValue = new decimal(new int[] {
            600000,
            0,
            0,
            0});
            this.spHostReadTimeout.Properties.NullText = "значение не указано";
            this.spHostReadTimeout.Size = new System.Drawing.Size(80, 20);
            this.spHostReadTimeout.TabIndex = 5;
            // 
            // lcHostReadTimeout
            // 
            this.lcHostReadTimeout.Location = new System.Drawing.Point(302, 27);
            this.lcHostReadTimeout.Name = "lcHostReadTimeout";
            this.lcHostReadTimeout.Size = new System.Drawing.Size(85, 13);
            this.lcHostReadTimeout.TabIndex = 4;
            this.lcHostReadTimeout.Text = "Таймаут чтения:";
            // 
            // cbeHostCOMName
            // 
            this.cbeHostCOMName.EditValue = "";
            this.cbeHostCOMName.EnterMoveNextControl = true;
            this.cbeHostCOMName.Location = new System.Drawing.Point(72, 24);
            this.cbeHostCOMName.Name = "cbeHostCOMName";
            this.cbeHostCOMName.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
            this.cbeHostCOMName.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbeHostCOMName.Properties.NullText = "значение не указано";
            this.cbeHostCOMName.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.cbeHostCOMName.Size = new System.Drawing.Size(80, 20);
            this.cbeHostCOMName.TabIndex = 1;
            // 
            // lcHostCOMName
            // 
            this.lcHostCOMName.Location = new System.Drawing.Point(12, 27);
            this.lcHostCOMName.Name = "lcHostCOMName";
            this.lcHostCOMName.Size = new System.Drawing.Size(54, 13);
            this.lcHostCOMName.TabIndex = 0;
            this.lcHostCOMName.Text = "COM порт:";
            // 
            // spHostWriteTimeout
            // 
            this.spHostWriteTimeout.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.spHostWriteTimeout.EnterMoveNextControl = true;
            this.spHostWriteTimeout.Location = new System.Drawing.Point(568, 24);
            this.spHostWriteTimeout.Name = "spHostWriteTimeout";
            this.spHostWriteTimeout.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spHostWriteTimeout.Properties.DisplayFormat.FormatString = "N00";
            this.spHostWriteTimeout.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.spHostWriteTimeout.Properties.EditFormat.FormatString = "N00";
            this.spHostWriteTimeout.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.spHostWriteTimeout.Properties.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.spHostWriteTimeout.Properties.IsFloatValue = false;
            this.spHostWriteTimeout.Properties.Mask.EditMask = "N00";
            this.spHostWriteTimeout.Properties.MaxValue = new decimal(new int[] {
            600000,
            0,
            0,
            0});
            this.spHostWriteTimeout.Properties.NullText = "значение не указано";
            this.spHostWriteTimeout.Size = new System.Drawing.Size(80, 20);
            this.spHostWriteTimeout.TabIndex = 7;
            // 
            // lcHostWriteTimeout
            // 
            this.lcHostWriteTimeout.Location = new System.Drawing.Point(479, 27);
            this.lcHostWriteTimeout.Name = "lcHostWriteTimeout";
            this.lcHostWriteTimeout.Size = new System.Drawing.Size(83, 13);
            this.lcHostWriteTimeout.TabIndex = 6;
            this.lcHostWriteTimeout.Text = "Таймаут записи:";
            // 
            // spDeviceWriteTimeout
            // 
            this.spDeviceWriteTimeout.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.spDeviceWriteTimeout.EnterMoveNextControl = true;
            this.spDeviceWriteTimeout.Location = new System.Drawing.Point(568, 24);
            this.spDeviceWriteTimeout.Name = "spDeviceWriteTimeout";
            this.spDeviceWriteTimeout.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spDeviceWriteTimeout.Properties.DisplayFormat.FormatString = "N00";
            this.spDeviceWriteTimeout.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.spDeviceWriteTimeout.Properties.EditFormat.FormatString = "N00";
            this.spDeviceWriteTimeout.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.spDeviceWriteTimeout.Properties.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.spDeviceWriteTimeout.Properties.IsFloatValue = false;
            this.spDeviceWriteTimeout.Properties.Mask.EditMask = "N00";
            this.spDeviceWriteTimeout.Properties.MaxValue = new decimal(new int[] {
            600000,
            0,
            0,
            0});
            this.spDeviceWriteTimeout.Properties.NullText = "значение не указано";
            this.spDeviceWriteTimeout.Size = new System.Drawing.Size(80, 20);
            this.spDeviceWriteTimeout.TabIndex = 7;
            // 
            // lcDeviceWriteTimeout
            // 
            this.lcDeviceWriteTimeout.Location = new System.Drawing.Point(479, 27);
            this.lcDeviceWriteTimeout.Name = "lcDeviceWriteTimeout";
            this.lcDeviceWriteTimeout.Size = new System.Drawing.Size(83, 13);
            this.lcDeviceWriteTimeout.TabIndex = 6;
            this.lcDeviceWriteTimeout.Text = "Таймаут записи:";
            // 
            // SettingsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.sbCancel;
            this.ClientSize = new System.Drawing.Size(671, 145);
            this.Controls.Add(this.pcMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingsForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "COMPortSniffer - Настройки приложения";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.SettingsForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pcMain)).EndInit();
            this.pcMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gcDevice)).EndInit();
            this.gcDevice.ResumeLayout(false);
            this.gcDevice.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbeDeviceBaudRate.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spDeviceReadTimeout.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbeDeviceCOMName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gcHost)).EndInit();
            this.gcHost.ResumeLayout(false);
            this.gcHost.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbeHostBaudRate.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spHostReadTimeout.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbeHostCOMName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spHostWriteTimeout.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spDeviceWriteTimeout.Properties)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Создат и инициализирует источник данных COM-портов
        /// </summary>
        /// <returns>Источник данных COM-портов</returns>
        protected IEnumerable<String> InitializeCOMPortDataSource()
        {
            // Создаем источник данных COM-портов
            return SerialPort.GetPortNames().OrderAsNumeric("COM").ToList();
        }

        /// <summary>
        /// Создат и инициализирует источник данных скоростей
        /// </summary>
        /// <returns>Источник данных скоростей</returns>
        protected IEnumerable<Int32> InitializeBaudRateDataSource()
        {
            // Создаем источник данных скоростей и поочередно проставляем полученные значения
            return new[]
                   {
                       2400, 4800, 9600, 19200, 38400, 57600, 115200, 230400, 460800, 921600
                   }.OrderBy(x => x).ToList();
        }

        /// <summary>
        /// Обработчик события Load
        /// </summary>
        private void SettingsForm_Load(object sender, EventArgs e)
        {
            // The data sources must be bound first, so that the list items already exist when
            // InitializeDefaults assigns SelectedItem from the stored settings.
            InitializeDataSources();
            InitializeDefaults();
        }

        /// <summary>
        /// Устанавливает источники данных элементам отображения COM-порта и скорости
        /// </summary>
        private void InitializeDataSources()
        {
            // Настройка COM-порта хоста
            cbeHostCOMName.SetDataSource(COMPortDataSource);
            // Настройка скорости хоста
            cbeHostBaudRate.SetDataSource(BaudRateDataSource);
            // Настройка COM-порта устройства
            cbeDeviceCOMName.SetDataSource(COMPortDataSource);
            // Настройка скорости устройства
            cbeDeviceBaudRate.SetDataSource(BaudRateDataSource);
        }

        /// <summary>
        /// Проставляет дефолтные значения элементам формы
        /// </summary>
        protected void InitializeDefaults()
        {
            // Управление COM портом хоста
            cbeHostCOMName.SelectedItem = ApplicationSettings.Default.HostCOMPortName;
            // Управление скоростью хоста
            cbeHostBaudRate.SelectedItem = ApplicationSettings.Default.HostBaudRate;
            // Управление таймаутом чтения хоста
            spHostReadTimeout.Value = ApplicationSettings.Default.HostReadTimeout;
            // Управление таймаутом записи хоста
            spHostWriteTimeout.Value = ApplicationSettings.Default.HostWriteTimeout;
            // Управление COM портом устройства
            cbeDeviceCOMName.SelectedItem = ApplicationSettings.Default.DeviceCOMPortName;
            // Управление скоростью устройства
            cbeDeviceBaudRate.SelectedItem = ApplicationSettings.Default.DeviceBaudRate;
            // Управление таймаутом чтения устройства
            spDeviceReadTimeout.Value = ApplicationSettings.Default.DeviceReadTimeout;
            // Управление таймаутом записи устройства
            spDeviceWriteTimeout.Value = ApplicationSettings.Default.DeviceWriteTimeout;
        }

        /// <summary>
        /// Обработчик события Click кнопки sbOk
        /// </summary>
        private void sbOk_Click(Object sender, EventArgs e)
        {
            // Сохраняем в конфигурационный файл
            Log.Debug("Сохраняем изменения в конфигурационном файле приложения");
            // Настройки хоста
            ApplicationSettings.Default.HostCOMPortName = (String)cbeHostCOMName.SelectedItem;
            // This unboxing cast needs an Int32 item to be selected. A null selection throws
            // NullReferenceException here, before Save is reached, which leaves the file unchanged
            // even though the host port name has already been copied into Default.
            ApplicationSettings.Default.HostBaudRate = (Int32)cbeHostBaudRate.SelectedItem;
            // The spinner's decimal Value is cast to Int32. The editor allows only whole numbers
            // from 0 to 600000, so the value fits, for example 1500m becomes 1500.
            ApplicationSettings.Default.HostReadTimeout = (Int32)spHostReadTimeout.Value;
            ApplicationSettings.Default.HostWriteTimeout = (Int32)spHostWriteTimeout.Value;
            // Настройки устройства
            ApplicationSettings.Default.DeviceCOMPortName = (String)cbeDeviceCOMName.SelectedItem;
            // The device baud rate follows the same rule as the host: a null selection throws
            // here, before the remaining device values are copied.
            ApplicationSettings.Default.DeviceBaudRate = (Int32)cbeDeviceBaudRate.SelectedItem;
            // The device timeouts use the same 0 to 600000 whole-number range as the host
            // spinners, so the cast keeps the value exactly.
            ApplicationSettings.Default.DeviceReadTimeout = (Int32)spDeviceReadTimeout.Value;
            ApplicationSettings.Default.DeviceWriteTimeout = (Int32)spDeviceWriteTimeout.Value;
            // Сохранем
            ApplicationSettings.Save();
            // Логируем конфигурацию
            CommonLogging<Program>.LogConfiguration(CommonLogging<Program>.ApplicationConfiguration);
            // Закрываемся
            Close();
        }

        /// <summary>
        /// Обработчик события Click кнопки sbCancel
        /// </summary>
        private void sbCancel_Click(Object sender, EventArgs e)
        {
            // Only the form is closed. The edited values were never copied into
            // ApplicationSettings.Default, so nothing changes and Save is not called.
            Close();
        }
    }
}
