// Stand-in for the DevExpress WinForms editors: plain System.Windows.Forms controls carrying the
// members COMPortSniffer and ApplicationCommons call, so the settings dialog shows and edits its values.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
	public class PanelControl : Panel, ISupportInitialize
	{
		public void BeginInit() { }

		public void EndInit() { }
	}

	public class GroupControl : GroupBox, ISupportInitialize
	{
		public void BeginInit() { }

		public void EndInit() { }
	}

	public class SimpleButton : Button
	{
	}

	public class LabelControl : Label
	{
	}

	public class ComboBoxEdit : ComboBox
	{
		public ComboBoxEdit()
		{
			Properties = new RepositoryItemComboBox(this);
		}

		public RepositoryItemComboBox Properties { get; private set; }

		public object EditValue
		{
			get { return SelectedItem; }
			set { SelectedItem = value; }
		}

		public bool EnterMoveNextControl { get; set; }
	}

	public class SpinEdit : NumericUpDown
	{
		public SpinEdit()
		{
			Properties = new RepositoryItemSpinEdit(this);
		}

		public RepositoryItemSpinEdit Properties { get; private set; }

		public object EditValue
		{
			get { return Value; }
			set { Value = Convert.ToDecimal(value); }
		}

		public bool EnterMoveNextControl { get; set; }
	}

	/// <summary>
	/// One radio button per item of Properties.Items, stacked top to bottom.
	/// </summary>
	public class RadioGroup : Panel
	{
		public RadioGroup()
		{
			Properties = new RepositoryItemRadioGroup(this);
		}

		public RepositoryItemRadioGroup Properties { get; private set; }

		internal void RebuildButtons()
		{
			Controls.Clear();
			for (var i = 0; i < Properties.Items.Count; i++)
			{
				var item = Properties.Items[i];
				Controls.Add(new RadioButton { Text = item.Description, Tag = item.Value, Top = i * 20, AutoSize = true });
			}
		}
	}
}
