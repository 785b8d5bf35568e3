using System;
using System.Windows.Forms;

namespace TeltaZo
{
	public partial class DataInterface
	{
		// Date columns DataInterfaceBase fills in by itself: the same columns SqlUti.Insert and Update fill.
		public const string FieldIndexDate = "Go_DataInserimento";
		public const string FieldAlterationDate = "Go_DataVariazione";

		/// <summary>
		/// No field-name filter: Record.GetRecord writes every field back.
		/// </summary>
		const string AllFields = null;

		/// <summary>
		/// Empties a control that is not a data field: an editor's value, a check box, or its text.
		/// </summary>
		static void ClearControlText(Control control)
		{
			if (control is DevExpress.XtraEditors.BaseEdit edit)
				edit.EditValue = null;
			else if (control is CheckBox check)
				check.Checked = false;
			else
				control.Text = string.Empty;
		}

		/// <summary>
		/// The typed value of a control that is not a data field.
		/// </summary>
		static object GetControlExactlyValue(Control control)
		{
			switch (control)
			{
				case DevExpress.XtraEditors.BaseEdit edit:
					return edit.EditValue;
				case CheckBox check:
					return check.Checked;
				case DateTimePicker date:
					return date.Value;
				case NumericUpDown number:
					return number.Value;
				case ComboBox combo:
					return combo.SelectedItem;
			}
			return control.Text;
		}
	}
}
