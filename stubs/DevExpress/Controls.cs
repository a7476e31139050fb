// Stand-in for the DevExpress WinForms editors: editor buttons, styles, radio items, format and
// mask settings, and the skinning calls, which keep the plain System.Windows.Forms look.
namespace DevExpress.XtraEditors.Controls
{
	/// <summary>
	/// Each enum here keeps one member, while the DevExpress enums define many.
	/// </summary>
	public enum ButtonPredefines
	{
		Combo
	}

	public enum TextEditStyles
	{
		HideTextEditor
	}

	public class EditorButton
	{
		public EditorButton(ButtonPredefines kind)
		{
			Kind = kind;
		}

		public ButtonPredefines Kind { get; private set; }
	}

	public class RadioGroupItem
	{
		public RadioGroupItem(object value, string description)
		{
			Value = value;
			Description = description;
		}

		public object Value { get; private set; }

		public string Description { get; private set; }
	}
}

namespace DevExpress.XtraEditors.Mask
{
	public class MaskProperties
	{
		public string EditMask { get; set; }
	}
}

namespace DevExpress.Utils
{
	public enum FormatType
	{
		Numeric
	}

	public enum DefaultBoolean
	{
		True
	}

	public class FormatInfo
	{
		public string FormatString { get; set; }

		public FormatType FormatType { get; set; }
	}
}

namespace DevExpress.LookAndFeel
{
	public enum LookAndFeelStyle
	{
		Skin
	}

	public class UserLookAndFeel
	{
		public static readonly UserLookAndFeel Default = new UserLookAndFeel();

		public LookAndFeelStyle Style { get; set; }

		/// <summary>
		/// Empty here, as is EnableFormSkins; DevExpress applies the named skin and enables form
		/// skins.
		/// </summary>
		public void SetSkinStyle(string skinName) { }
	}
}

namespace DevExpress.Skins
{
	public static class SkinManager
	{
		public static void EnableFormSkins() { }
	}
}
