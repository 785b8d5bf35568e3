/*
 * Binds WinForms controls to the columns of one table and copies values between those controls,
 * plain objects and the database. CollectField matches controls to schema columns and caches the
 * result in vField. OnAutoEnable, ClearField and GetValue supply the control-specific behaviour
 * that the base class calls. The static helpers each create a short-lived DataInterface, do one
 * populate, clear, save or write, and dispose it in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Data.Common;

namespace TeltaZo
{
	public partial class DataInterface : DataInterfaceBase<Control>
	{
		public DataInterface(string tableName, DbConnection connection)
			: base(tableName, null, null, connection)
		{
		}
		public DataInterface(string tableName, string sql, DbConnection connection)
			: base(tableName, sql, null, connection)
		{
		}

		public DataInterface(string tableName, Control parent, DbConnection connection)
			: base(tableName, null, parent, connection) { }

		public DataInterface(string tableName, string sql, Control parent, DbConnection connection)
			: base(tableName, sql, parent, connection)
		{ }

		public DataInterface(string tableName, Control parent, Type objectType)
			: base(tableName, parent, objectType)
		{ }

		/// <summary>
		/// Disabling a control also tags it with PluginFactory.TxtDataType and sets the field's
		/// value to DBNull. Enabling turns back on only controls carrying that tag, so controls
		/// that were disabled some other way stay disabled.
		/// </summary>
		protected override void OnAutoEnable(Control control, bool enable, IRDataField df)
		{
			if (enable)
			{
				if (control.Tag != null)
					if (control.Tag.ToString() == PluginFactory.TxtDataType)
					{
						control.SetEnable(true);
						return;
					}
				return;
			}
			control.SetEnable(false);
			control.Tag = PluginFactory.TxtDataType;
			df.DataValue = DBNull.Value;
		}


		protected override void ClearField(Control control)
		{
			ClearControlText(control);
			// The caption is cleared only for controls that expose a text box.
			if (control.GetTextBox() != null)
				control.GetCaptionControl().Text = string.Empty;
		}


		/// <summary>
		/// A control with a text box always yields its Text string, whatever the column type; any
		/// other control goes through GetControlExactlyValue.
		/// </summary>
		protected override object GetValue(Control control)
		{
			var ctrl = control.GetTextBox();
			if (ctrl != null)
				return ctrl.Text;
			return GetControlExactlyValue(control);
		}

		/// <summary>
		/// Builds the field map only once. When there is no parent control, vField stays null and
		/// no fields are collected.
		/// </summary>
		protected override void MakeFields(object o = null)
		{
			if (vField != null || parent == null)
				return;
			vField = CollectField(parent, o);
		}

		Dictionary<string, DataInterfaceBase<Control>.FieldInfo> CollectField(Control parent, object o = null)
		{
			// MakeSchema must run first, because the loop below reads columns from dtSchema.
			MakeSchema(o);
			var dicField = new Dictionary<string, DataInterfaceBase<Control>.FieldInfo>();
			if (parent == null)
				return dicField;

			foreach (var control in parent.GetControls(null, true))
			{
				var df = control as IRDataField;
				if (df == null)
					continue;
				if (string.IsNullOrEmpty(df.TableName))
					continue;
				if (string.IsNullOrEmpty(df.FieldName))
					continue;
				// Skipped controls keep their enabled state. Only controls bound to this table
				// whose field name is missing from the schema get disabled at the end of the loop.
				if (df.TableName != tableName)
					continue;

				var columnIndex = dtSchema.Columns.IndexOf(df.FieldName);
				if (columnIndex >= 0)
				{
					var column = dtSchema.Columns[columnIndex];
					DataInterfaceBase<Control>.FieldInfo fi;
					// Several controls may share one field name; they all land in the same
					// FieldInfo's vEdits list.
					if (!dicField.ContainsKey(df.FieldName))
					{
						var vfi = new DataInterfaceBase<Control>.FieldInfo();
						vfi.Field = column;
						fi = vfi;

						dicField.Add(df.FieldName, fi);
					}
					else
						fi = dicField[df.FieldName];
					fi.vEdits.Add(control);
					var rdf = control as IRWDataField;
					if (rdf != null)
					{
						if (column.DataType == typeof(string))
						{
							// The limit is copied only for string columns when 0 < MaxLength <
							// 255. A column of length 50 sets the control's MaxLength to 50. A
							// length of 255, or an unset length of -1, leaves the control
							// unchanged.
							if (column.MaxLength > 0)
							{
								if (column.MaxLength < 255)
								{
									rdf.MaxLength = column.MaxLength;
								}
							}
						}
					}
					continue;
				}
				control.SetEnable(false);
			}
			return dicField;
		}

		public new static void Populate<T>(string tableName, Control c, T o, Dictionary<object, double> vScale = null, bool useEnable = false, Action<BeforePopulateArg> onBeforePopulate = null)
		{
			var di = new DataInterface(tableName, c, typeof(T));
			try
			{
				// A null object clears every field and, with useEnable, disables the controls
				// instead of populating them.
				if (o == null)
				{
					di.ClearFields();
					if (useEnable)
					{
						di.Enable(false);
						return;
					}
					return;
				}
				if (useEnable)
					di.Enable(true);
				di.Populate((object)o, vScale, onBeforePopulate);
			}
			finally
			{
				if (di != null)
					di.Dispose();
			}
		}
		public new static void Clear<T>(string tableName, Control c)
			where T : class
		{
			var di = new DataInterface(tableName, c, typeof(T));
			try
			{
				di.ClearFields();
			}
			finally
			{
				if (di != null)
				{
					di.Dispose();
				}
			}
		}
		public new static void Save(string tableName, Control c, object o, Dictionary<object, double> vScale = null)
		{
			// A null object does nothing. Otherwise the field map is built from o's runtime type.
			if (o == null)
				return;

			var di = new DataInterface(tableName, c, o.GetType());
			try
			{
				di.GetRecord(vScale, true).GetRecord(o, null, AllFields);
			}
			finally
			{
				if (di != null)
					di.Dispose();
			}
		}


		public new static void SaveField(string tableName, string fieldName, Control c, object o, Dictionary<object, double> vScale = null)
		{
			if (o == null)
				return;

			var di = new DataInterface(tableName, c, o.GetType());
			try
			{
				di.GetRecord(vScale, true).GetRecord(o, null, fieldName);
			}
			finally
			{
				if (di != null)
					di.Dispose();
			}
		}
		public new static int Write<T>(string tableName, T o, int id, DbConnection connection)
		{
			// This instance has no parent control, so no controls are collected and the record is
			// filled only from o.
			var di = new DataInterface(tableName, connection);
			try
			{
				DataInterfaceBase<Control>.Record data = di.GetRecord((object)null, false);
				data.SetRecord((object)o, false);
				return data.Save(id, true);
			}
			finally
			{
				if (di != null)
				{
					di.Dispose();
				}
			}
		}

		public new static int Write<T>(string tableName, T o, DbConnection connection)
		{
			// The id is read from o's public instance member named by PluginFactory.MinutesName,
			// then passed to the overload above.
			var id = ReflectUti.GetValue<int>(o, PluginFactory.MinutesName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
			return Write(tableName, o, id, connection);
		}
	}
}
