// Stand-in for the DevExpress WinForms editors: the Properties objects of the stand-in editors,
// which pass the settings the designer code makes on to the underlying System.Windows.Forms control.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;

namespace DevExpress.XtraEditors.Repository
{
	public class RepositoryItem : ISupportInitialize
	{
		public RepositoryItem()
		{
			Buttons = new List<EditorButton>();
		}

		public List<EditorButton> Buttons { get; private set; }

		public string NullText { get; set; }

		public void BeginInit() { }

		public void EndInit() { }
	}

	public class RepositoryItemComboBox : RepositoryItem
	{
		private readonly ComboBoxEdit owner;

		public RepositoryItemComboBox(ComboBoxEdit owner)
		{
			this.owner = owner;
		}

		public ComboBox.ObjectCollection Items
		{
			get { return owner.Items; }
		}

		public DefaultBoolean AllowNullInput { get; set; }

		/// <summary>
		/// HideTextEditor leaves only the drop-down list, so a value can be picked but not typed.
		/// </summary>
		public TextEditStyles TextEditStyle
		{
			set { owner.DropDownStyle = value == TextEditStyles.HideTextEditor ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown; }
		}
	}

	public class RepositoryItemSpinEdit : RepositoryItem
	{
		private readonly SpinEdit owner;

		public RepositoryItemSpinEdit(SpinEdit owner)
		{
			this.owner = owner;
			DisplayFormat = new FormatInfo();
			EditFormat = new FormatInfo();
			Mask = new MaskProperties();
		}

		public FormatInfo DisplayFormat { get; private set; }

		public FormatInfo EditFormat { get; private set; }

		public MaskProperties Mask { get; private set; }

		public decimal Increment
		{
			get { return owner.Increment; }
			set { owner.Increment = value; }
		}

		public decimal MaxValue
		{
			get { return owner.Maximum; }
			set { owner.Maximum = value; }
		}

		/// <summary>
		/// False keeps the editor to whole numbers.
		/// </summary>
		public bool IsFloatValue
		{
			get { return owner.DecimalPlaces > 0; }
			set { owner.DecimalPlaces = value ? 2 : 0; }
		}
	}

	public class RepositoryItemRadioGroup : RepositoryItem
	{
		public RepositoryItemRadioGroup(RadioGroup owner)
		{
			Items = new RadioGroupItemCollection(owner);
		}

		public RadioGroupItemCollection Items { get; private set; }
	}

	/// <summary>
	/// Every change redraws the owner's radio buttons.
	/// </summary>
	public class RadioGroupItemCollection : Collection<RadioGroupItem>
	{
		private readonly RadioGroup owner;

		public RadioGroupItemCollection(RadioGroup owner)
		{
			this.owner = owner;
		}

		protected override void InsertItem(int index, RadioGroupItem item)
		{
			base.InsertItem(index, item);
			owner.RebuildButtons();
		}

		protected override void ClearItems()
		{
			base.ClearItems();
			owner.RebuildButtons();
		}
	}
}
