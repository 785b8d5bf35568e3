/*
 * Maps a database table's columns to bound controls of type T and to plain objects, and moves
 * values between them through a value bag keyed by column name. A schema DataTable (dtSchema) is
 * built once, either from the database with SqlUti.GetTableSchema or by reflecting over an
 * object's members. Members of types IsSupported rejects are walked recursively under a "name."
 * prefix. Subclasses implement MakeFields, and the code expects vField to be filled afterwards,
 * linking each column to the controls that edit it; this is why most entry points call MakeFields
 * first. Populate pushes values from an object or a RecordInterface into the controls. Save and
 * GetRecord read the controls back into a Record, whose Insert and Update build parameterised SQL
 * and stamp audit columns when the schema has them.
 */
#region System Libraries

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Reflection;
using System.Collections;

#endregion

namespace TeltaZo
{
	/// <summary>
	/// Classe utile per fare interfacce da un db provider esterno
	/// </summary>
	public abstract class DataInterfaceBase<T> : IDisposable where T : class
	{
		/// <summary>
		/// importFrom holds the SELECT used to read the schema from the database; the
		/// reflection-based constructor leaves it null.
		/// </summary>
		private string _tableName, _internalName, importFrom;
		protected T parent;
		/// <summary>
		/// Built lazily and only once: MakeSchema returns early when it is set, so the first object
		/// or type seen fixes the column set.
		/// </summary>
		protected DataTable dtSchema;

		/// <summary>
		/// Pairs a schema column with the controls bound to it. vEdits can hold several controls
		/// for one column, and each of them gets the same value on Populate.
		/// </summary>
		protected class FieldInfo
		{
			public DataColumn Field;
			public List<T> vEdits = new List<T>();
		}
		/// <summary>
		/// Keyed by the names ReflectUti.Name produces, including the dotted prefix of nested
		/// members, so lookups in Populate must build names the same way MakeSchemaClass did.
		/// </summary>
		protected Dictionary<string, FieldInfo> vField;

		private DbConnection _dbConn;
		/// <summary>
		/// Set only by the reflection constructor; MakeSchema and Populate fall back to it when no
		/// instance is supplied.
		/// </summary>
		private Type _objectType;

		// pure virtual function
		protected abstract void MakeFields(object o = null);

		/// <summary>
		/// With no query, importFrom becomes SELECT * FROM the surrounded table name.
		/// </summary>
		public DataInterfaceBase(string tableName, DbConnection connection)
			: this(tableName, null, null, connection)
		{
		}

		/// <summary>
		/// sql may be a full query or a bare table name; the chained constructor tells them apart
		/// by whether it contains a space.
		/// </summary>
		public DataInterfaceBase(string tableName, string sql, DbConnection connection)
			: this(tableName, sql, null, connection)
		{
		}

		public bool forceEnglish = true;

		/// <summary>
		/// Passed to ReflectUti.Name to pick member names. Populate(RecordInterface) sets it to
		/// false and never restores it, so later calls on the same instance use the other naming.
		/// </summary>
		public bool preferSerialize = true;

		protected DataInterfaceBase(string tableName, string sql, T parent, DbConnection connection)
		{
			this.parent = parent;
			internalName = tableName;
			this.tableName = tableName;

			_dbConn = connection;

			// There are three cases. With no sql, the query reads all of tableName. A sql with no
			// space is taken as another table name and replaces tableName, while internalName
			// keeps the original; for example ("Orders", "OrdersView") writes to OrdersView. Any
			// other text is used verbatim as the schema query, and writes still target tableName.
			if (StringUti.IsNull(sql))
				this.importFrom = "SELECT * FROM " + SqlUti.SurroundField(tableName, connection);
			else
				if (!sql.Contains(" "))
				{
					this.tableName = sql;
					this.importFrom = "SELECT * FROM " + SqlUti.SurroundField(sql, connection);
				}
				else
					this.importFrom = sql;
		}

		/// <summary>
		/// No connection is stored, so _dbConn stays null: MakeSchema builds columns from
		/// objectType, and Save does not force writes but respects IHasModified.
		/// </summary>
		protected DataInterfaceBase(string tableName, T parent, Type objectType)
		{
			this.parent = parent;
			internalName = tableName;
			this.tableName = tableName;
			this.importFrom = null;
			this._objectType = objectType;
		}

		/// <summary>
		/// Only drops references; the connection is not closed here, so its lifetime stays with the
		/// caller.
		/// </summary>
		public virtual void Dispose()
		{
			dtSchema = null;
			vField = null;
			_dbConn = null;
			parent = null;
		}

		/// <summary>
		/// The internal name of the interface
		/// </summary>
		public string internalName
		{
			get { return _internalName; }
			set { _internalName = value; }
		}

		/// <summary>
		/// The name of the linked table
		/// </summary>
		public string tableName
		{
			get { return _tableName; }
			set { _tableName = value; }
		}

		/// <summary>
		/// returns whether the field is valid
		/// </summary>
		/// <param name="fieldName">Field name</param>
		public bool HasField(string fieldName)
		{
			// Returns false for any name until a schema exists. DataColumnCollection.Contains
			// matches names without regard to case.
			if (dtSchema != null) return dtSchema.Columns.Contains(fieldName);
			return false;
		}

		#region Actual DB and Interface Management Methods

		// Auto Enable
		protected virtual void OnAutoEnable(T control, bool enable, IRDataField df)
		{
		}

		/// <summary>
		/// Hook for controls that are not IRDataField; ClearFields calls it in place of assigning
		/// null.
		/// </summary>
		protected virtual void ClearField(T control)
		{
		}

		/// <summary>
		/// Hook used by Save for controls that are not IRDataField; a null result means the column
		/// is not written.
		/// </summary>
		protected virtual object GetValue(T control)
		{
			return null;
		}

		protected virtual void SetValue(T control, object value)
		{
		}

		/// <summary>
		/// Prepares an interface in order to save valid fields for objects in the schema (if needed)
		/// </summary>
		public void	Init()
		{
			MakeFields();
		}

		/// <summary>
		/// Enables or disables any field mapped with the interface
		/// </summary>
		/// <param name="Enable">Flag that allows to enable or disable fields</param>
		public void Enable(bool Enable)
		{
			// Only controls implementing IRWDataField are toggled; read-only fields are left as
			// they are.
			MakeFields();
			foreach (FieldInfo fi in vField.Values)
			{
				foreach (object o in fi.vEdits)
				{
					IRWDataField rw = o as IRWDataField;
					if (rw != null)
					{
						rw.Enabled = Enable;
					}
				}
			}
		}

		/// <summary>
		/// Enables or disables any field mapped with the interface
		/// </summary>
		/// <param name="func">Function that tells whether each field must be enabled</param>
		public void Enable(Func<IRWDataField, bool> func)
		{
			// The predicate is called once per writable control, so one column with two controls
			// is evaluated twice.
			MakeFields();
			foreach (FieldInfo fi in vField.Values)
			{
				foreach (object o in fi.vEdits)
				{
					IRWDataField rw = o as IRWDataField;
					if (rw != null)
					{
						rw.Enabled = func(rw);
					}
				}
			}
		}

		/// <summary>
		/// Create a schema that allows to translate object properties to db fields
		/// </summary>
		/// <param name="o"></param>
		protected void MakeSchema(object o = null)
		{
			// A schema that already exists is kept, even if a different object is passed later.
			if (dtSchema != null) return;
			// With no instance and no reflection type, the schema comes from the database via
			// importFrom. If there is also no connection, dtSchema stays null and HasField answers
			// false.
			if (o == null)
			{
				if (_objectType == null)
				{
					if (_dbConn != null)
						dtSchema = SqlUti.GetTableSchema(tableName, importFrom, _dbConn);
					return;
				}
			}

			// The runtime type of o is preferred over _objectType, so members declared on a
			// derived class also become columns.
			dtSchema = new DataTable();
			MakeSchemaClass(o, o != null ? o.GetType() : _objectType, null);
		}

		/// <summary>
		/// Adds one column per member of a supported type and recurses into unsupported members,
		/// prefixing their names with the parent name and a dot. Below the top level, only members
		/// carrying a Serialize, Visible or Name attribute are considered. When two members resolve
		/// to the same name, the first column added is kept.
		/// </summary>
		protected void MakeSchemaClass(object o, Type objectType, string prefix)
		{
			foreach (MemberInfo mi in ReflectUti.EnumFields(objectType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy, true))
			{
				if (prefix != null)
				{
					if (!ReflectUti.HasAttribute<SerializeAttribute>(mi) && !ReflectUti.HasAttribute<VisibleAttribute>(mi) && !ReflectUti.HasAttribute<NameAttribute>(mi))
					{
						continue;
					}
				}

				// A member marked Visible(false) never gets a column.
				if (ReflectUti.HasAttribute<VisibleAttribute>(mi) && !ReflectUti.Attribute<VisibleAttribute>(mi).visible) continue;
				if (ReflectUti.HasAttribute<System.SerializableAttribute>(mi) && !ReflectUti.Attribute<SerializeAttribute>(mi).visible) continue;

				// An empty resolved name means the member is not mapped.
				string name = ReflectUti.Name(mi, prefix, false, preferSerialize);
				if (StringUti.IsNull(name)) continue;

				// A NoSerialize member of a supported type skips column creation, and the
				// recursion below only handles unsupported types, so such a member gets nothing.
				if (!ReflectUti.HasAttribute<NoSerializeAttribute>(mi))
				{
					if (IsSupported(ReflectUti.FieldType(mi)))
					{
						if (dtSchema.Columns.Contains(name) || (!ReflectUti.HasAttribute<NameAttribute>(mi) && ReflectUti.HasAttribute<VisibleAttribute>(mi) && !ReflectUti.Attribute<VisibleAttribute>(mi).visible))
							continue;
						DataColumn dc = new DataColumn();
						dc.ColumnName = name;
						// The column type is the member's declared type; Save later picks its
						// conversion by this DataType.
						dc.DataType = ReflectUti.FieldType(mi);
						dtSchema.Columns.Add(dc);
						continue;
					}
				}

				// Unsupported types are walked only if they carry a mapping attribute. The nested
				// instance's runtime type is used when one exists, and the declared type is used
				// otherwise.
				if (!IsSupported(ReflectUti.FieldType(mi)))
				{
					if (ReflectUti.HasAttribute<NameAttribute>(mi) || ReflectUti.HasAttribute<SerializeAttribute>(mi) || ReflectUti.HasAttribute<VisibleAttribute>(mi))
					{
						object o2 = (o != null) ? ReflectUti.GetValue(mi, o) : null;
						Type ot = (o2 != null) ? o2.GetType() : ReflectUti.FieldType(mi);
						MakeSchemaClass(o2, ot, name + ".");
					}
				}
			}
		}

		/// <summary>
		/// Scalar types stored in a single column are string, decimal, any enum, Color, DateTime,
		/// TimeSpan, Angle and the CLR primitives. Everything else, including Nullable&lt;&gt;
		/// structs, is treated as a nested object by the schema and populate walks.
		/// </summary>
		internal static bool IsSupported(Type type)
		{
			if (type == typeof(string))
				return true;
			else
				if (type == typeof(decimal))
				return true;
			else
				if (type.IsEnum)
					return true;
			else
				if (type == typeof(Color))
					return true;
			else
				if (type == typeof(DateTime))
					return true;
			else
				if (type == typeof(TimeSpan))
					return true;
			else
				if (type == typeof(Angle))
					return true;
			else
				if (type.IsPrimitive)
				{
					if (type.IsGenericType)
						return type.GetGenericTypeDefinition() != typeof(Nullable<>);
					return true;
				}
			return false;
		}

		/// <summary>
		/// Each call appends ", " plus the surrounded column name to sFields, and ", " plus the
		/// value text to sValues. A null or DBNull value becomes the text NULL. Callers either
		/// strip the leading comma or let it follow the identity column.
		/// </summary>
		private void AddFieldToCommand(string sFieldName, object value, ref string sFields, ref string sValues)
		{
			sFields += ", ";
			sValues += ", ";
			sFields += SqlUti.SurroundField(sFieldName, _dbConn);
			object v = (value != null && value != DBNull.Value) ? value : "NULL";
			sValues = sValues + v.ToString();
		}

		/// <summary>
		/// This method Populates the interface with an specified DataRow, the object must have the Hashtable attribute
		/// in all fields which must be mapped with db table fields
		/// </summary>
		/// <param name="ri">The DataRow with which the object is populated</param>
		public void Populate(RecordInterface ri)
		{
			// The naming switch must precede MakeFields so that field names are built with
			// preferSerialize false. At Eof every bound control is cleared instead of populated.
			preferSerialize = false;
			MakeFields();
			if (!ri.Eof)
				Populate(ri, vField);
			else
				ClearFields();
		}

		/// <summary>
		/// Lets the caller inspect or replace a value per field. The argument carries the table and
		/// field name, and whatever value the callback leaves in it replaces the original.
		/// </summary>
		private void OnBeforePopulate(string fieldName, ref object value, Action<BeforePopulateArg> onBeforePopulate)
		{
			if (onBeforePopulate == null) return;
			BeforePopulateArg arg = new BeforePopulateArg() { tableName = tableName, fieldName = fieldName, value = value };
			onBeforePopulate(arg);
			value = arg.value;
		}

		/// <summary>
		/// This method Populates the interface with a specified record
		/// </summary>
		/// <param name="o">The object which is populated</param>
		/// <param name="vScale">Scale dictionary</param>
		/// <param name="onBeforePopulate">On before populate</param>
		public void Populate(object o, Dictionary<object, double> vScale = null, Action<BeforePopulateArg> onBeforePopulate = null)
		{
			// MakeFields receives o so a subclass can build fields from it. With o null, the walk
			// uses _objectType with no instance, and controls only get OnAutoEnable(false).
			MakeFields(o);
			Type t = (o != null) ? o.GetType() : _objectType;
			Populate(t, o, vField, vScale, null, onBeforePopulate);
		}

		/// <summary>
		/// Repeats the member walk of MakeSchemaClass so the names it builds match vProp keys. For
		/// each supported member with bound controls, every IRDataField control receives the
		/// member's value after scaling and rounding. Change events are suspended while assigning,
		/// and the modified flag is reset, so populating is not seen as a user edit.
		/// </summary>
		private void Populate(Type t, object x, Dictionary<string, FieldInfo> vProp, Dictionary<object, double> vScale = null, string prefix = null, Action<BeforePopulateArg> onBeforePopulate = null)
		{
			if (t == null) return;
			foreach (MemberInfo mi in ReflectUti.EnumFields(t, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy, true))
			{
				if (prefix != null)
				{
					if (!ReflectUti.HasAttribute<SerializeAttribute>(mi) && !ReflectUti.HasAttribute<VisibleAttribute>(mi) && !ReflectUti.HasAttribute<NameAttribute>(mi))
						continue;
				}

				if (ReflectUti.HasAttribute<VisibleAttribute>(mi) && !ReflectUti.Attribute<VisibleAttribute>(mi).visible) continue;
				if (ReflectUti.HasAttribute<System.SerializableAttribute>(mi) && !ReflectUti.Attribute<SerializeAttribute>(mi).visible) continue;

				string name = ReflectUti.Name(mi, prefix, false, preferSerialize);
				if (StringUti.IsNull(name)) continue;

				if (!ReflectUti.HasAttribute<NoSerializeAttribute>(mi))
				{
					if (IsSupported(ReflectUti.FieldType(mi)))
					{
						// Members without any bound control are skipped.
						if ((ReflectUti.HasAttribute<VisibleAttribute>(mi) && !ReflectUti.Attribute<VisibleAttribute>(mi).visible) || !vProp.ContainsKey(name))
							continue;

						FieldInfo fieldInfo = vProp[name];
						// Here "numeric" means any type other than string, enum or Color; only
						// these types go through the decimals rounding below.
						bool isNumeric = ReflectUti.FieldType(mi) != typeof(string) && !ReflectUti.FieldType(mi).IsEnum && ReflectUti.FieldType(mi) != typeof(Color);
						foreach (T t2 in fieldInfo.vEdits)
						{
							IRDataField df = t2 as IRDataField;
							if (df != null)
							{
								T control = (T)df;
								SerializeAttribute serAttr = ReflectUti.Attribute<SerializeAttribute>(mi);
								if (x != null)
								{
									try
									{
										// Events are suspended before the value is read and
										// assigned; the finally block resumes them even if scaling
										// or assignment throws.
										ICanSuspendChangeEvent css = df as ICanSuspendChangeEvent;
										if (css != null) css.SuspendChangedEvent();
										object value = ReflectUti.GetValue(mi, x);
										OnBeforePopulate(name, ref value, onBeforePopulate);
										// A control may name another member whose value becomes
										// its default. If that name starts with the current
										// prefix, the prefix is removed before the lookup on the
										// current type t. For example, prefix "Size." and name
										// "Size.Width" look up "Width". A null default leaves the
										// control's previous default in place.
										IHasDefault hd = t2 as IHasDefault;
										if (hd != null)
										{
											if (!StringUti.IsNull(hd.FieldNameDefaultValue))
											{
												string dn = hd.FieldNameDefaultValue;
												Type t3 = t;
												string prefix2;
												if (StringUti.IsNull(prefix))
												{
													prefix2 = dn;
												}
												else
												{
													if (dn.StartsWith(prefix))
													{
														prefix2 = dn.Substring(prefix.Length);
													}
													else
													{
														prefix2 = dn;
													}
												}
												MemberInfo mf = ReflectUti.FindField(t3, prefix2, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);
												if (mf != null)
												{
													object dv = ReflectUti.GetValue(mf, x);
													if (dv != null)
														hd.defaultFieldValue = dv;
												}
											}
										}

										// ReflectUti.IsNull decides which values count as empty;
										// they reach the control as null.
										if (!ReflectUti.IsNull(value))
										{
											// The member's ScaleAttribute and vScale convert the
											// stored value into display units (direction flag
											// false).
											object ret = MathUti.ScaleValue(value, ReflectUti.Attribute<ScaleAttribute>(mi), vScale, false);
											if (isNumeric)
											{
												// A Serialize attribute with decimals rounds the
												// scaled value. The decimals count itself is passed
												// through the same scaling.
												if (serAttr != null)
												{
													if (!ReflectUti.IsNull(serAttr.decimals))
														ret = MathUti.Round(SqlUti.GetValueAsReal(ret, 0.0), MathUti.ScaleDecimals(serAttr.decimals.Value, ReflectUti.Attribute<ScaleAttribute>(mi), vScale, false));
												}
												// A numeric control with a unit recomputes from the
												// raw value using its own unit and decimals,
												// replacing the attribute-based result. Without a
												// unit, only its decimalsCount, if set, is applied
												// to the result.
												if (df is INumericField)
												{
													string unit = (df as INumericField).unit;
													int decimalsCount = (df as INumericField).decimalsCount;
													if (unit != null)
														ret = MathUti.Round((double)MathUti.ScaleValue(SqlUti.GetValueAsReal(value, 0.0), unit, vScale, false), MathUti.ScaleDecimals(decimalsCount, unit, vScale, false));
													else
													 	if (!Defs.IsNull(decimalsCount))
														ret = MathUti.Round(SqlUti.GetValueAsDecimal(ret), decimalsCount);
												}
											}
											df.DataValue = ret;
										}
										else
										{
											df.DataValue = null;
										}

										// Clearing modified after loading means Save, when not
										// forced, skips this control until the user changes it.
										IHasModified hm = t2 as IHasModified;
										if (hm != null) hm.modified = false;
									}
									finally
									{
										if (df is ICanSuspendChangeEvent)
											((ICanSuspendChangeEvent)df).ResumeChangedEvent();
									}

									// Controls are auto-enabled once they hold a value; with no
									// source object they are disabled below.
									OnAutoEnable(control, true, df);
								}
								else
								{
									OnAutoEnable(control, false, df);
								}
							}
						}
						continue;
					}
				}

				// Nested objects are followed here only for Serialize or Name attributes, with the
				// member name plus a dot as the prefix.
				if (!IsSupported(ReflectUti.FieldType(mi)))
				{
					if (ReflectUti.HasAttribute<SerializeAttribute>(mi) || ReflectUti.HasAttribute<NameAttribute>(mi))
					{
						object o2 = (x != null) ? ReflectUti.GetValue(mi, x) : null;
						Type ot = (o2 != null) ? o2.GetType() : ReflectUti.FieldType(mi);
						Populate(ot, o2, vProp, vScale, name + ".");
					}
				}
			}
		}

		/// <summary>
		/// This method Populates the variable with an specified RecordInterface
		/// </summary>
		/// <param name="ri">RecordInterface with which the object is populated</param>
		public void Populate(RecordInterface ri, object o)
		{
			// Copies record fields straight into the object's top-level members, without prefixes
			// or scaling. Missing fields and null or DBNull values are skipped, so the member
			// keeps its current value.
			if (o == null) return;
			foreach (MemberInfo mi in ReflectUti.EnumFields(o.GetType(), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy, true))
			{
				string name = ReflectUti.Name(mi, null, false, preferSerialize);
				if (StringUti.IsNull(name)) continue;
				if (!ri.FieldExists(name)) continue;

				object value = ri.GetField(name);
				if (value == null || value == DBNull.Value) continue;

				ReflectUti.SetValue(mi, o, value);
			}
		}

		/// <summary>
		/// This method Populates the interface with an specified DataRow
		/// </summary>
		/// <param name="ri">The DataRow with which the object is populated</param>
		private void Populate(RecordInterface ri, Dictionary<string, FieldInfo> vProp, Action<BeforePopulateArg> onBeforePopulate = null)
		{
			// Every mapped key is read, including nulls, and assigned unscaled. Controls that are
			// not IRDataField are left untouched.
			if (vProp == null) return;
			foreach (KeyValuePair<string, FieldInfo> kp in vProp)
			{
				object value = ri.GetField(kp.Key);
				OnBeforePopulate(kp.Key, ref value, onBeforePopulate);

				foreach (T t in kp.Value.vEdits)
				{
					if (t is IRDataField) ((IRDataField)t).DataValue = value;
				}
			}
		}

		/// <summary>
		/// This method clears all mapped fields to null
		/// </summary>
		public void ClearFields()
		{
			// IRDataField controls get null; any other control is passed to the ClearField hook.
			MakeFields();
			foreach (FieldInfo c in vField.Values)
			{
				foreach (T t in c.vEdits)
				{
					if (t is IRDataField)
					{
						((IRDataField)t).DataValue = null;
					}
					else
					{
						ClearField(t);
					}
				}
			}
		}

		/// <summary>
		/// This method writes the fields to a row on the linked table
		/// </summary>
		/// <param name="Id">ID of the record which must be updated</param>
		public void Update(int Id, Dictionary<object, double> vScale = null)
		{
			// Builds a Record from the controls and writes it to the row with this key; see the
			// private Update.
			MakeFields();
			Update(Id, vField, vScale);
		}

		/// <summary>
		/// This method writes the fields to a new row on the linked table
		/// </summary>
		public int Insert(Dictionary<object, double> vScale = null)
		{
			// Returns the key produced by Record.Insert.
			MakeFields();
			return Insert(vField, vScale);
		}

		public void Save(Record r, Dictionary<object, double> vScale = null, bool forceSave = false)
		{
			MakeFields();
			// When a connection exists, forceSave is true, so every writable control is written
			// whatever its modified flag. Only connectionless instances honour IHasModified.
			Save(r, vField, vScale, forceSave || _dbConn != null);
		}

		/// <summary>
		/// For each writable control not flagged mustIgnore, converts DataValue to the column's
		/// DataType and puts it in the record. If several controls share a column, the last one
		/// processed wins. Null or DBNull becomes DBNull. Unit scaling runs in reverse (direction
		/// flag true) and only when vScale is given and the control has a unit.
		/// </summary>
		private void Save(Record r, Dictionary<string, FieldInfo> vProp, Dictionary<object, double> vScale, bool forceSave = false)
		{
			if (vProp == null) return;
			foreach (FieldInfo kp in vProp.Values)
			{
				foreach (T t in kp.vEdits)
				{
					if (t is IRDataField)
					{
						IRWDataField rw = t as IRWDataField;
						if (rw != null)
						{
							if (!(rw is IRWIgnorable) || !((IRWIgnorable)rw).mustIgnore)
							{
								if (forceSave || (!(t is IHasModified)) || ((IHasModified)t).modified)
								{
									// ni stays null unless scaling applies, which makes the
									// branches below use the plain converted value.
									INumericField ni = vScale != null ? rw as INumericField : null;
									if (ni != null)
									{
										if (StringUti.IsNull(ni.unit)) ni = null;
									}
									if (rw.DataValue != null && rw.DataValue != DBNull.Value)
									{
										if (kp.Field.DataType == typeof(string))
											r.Set(kp.Field.ColumnName, rw.DataValue.ToString());
										else
											if (kp.Field.DataType == typeof(int))
											{
												// For int and long columns, empty text becomes
												// DBNull rather than zero.
												if (StringUti.IsNull(rw.DataValue.ToString()))
													r.Set(kp.Field.ColumnName, DBNull.Value);
												else
													r.Set(kp.Field.ColumnName, SqlUti.GetValueAsInt(rw.DataValue, 0));
											}
										else
											if (kp.Field.DataType == typeof(long))
										{
											if (StringUti.IsNull(rw.DataValue.ToString()))
												r.Set(kp.Field.ColumnName, DBNull.Value);
											else
												r.Set(kp.Field.ColumnName, SqlUti.GetValueAsLong(rw.DataValue, 0L));
										}
										else
												if (kp.Field.DataType == typeof(decimal))
											r.Set(kp.Field.ColumnName, ni == null ? SqlUti.GetValueAsDecimal(rw.DataValue) : MathUti.Round((decimal)MathUti.ScaleValue(SqlUti.GetValueAsReal(rw.DataValue, 0.0), ni.unit, vScale, true), ni.decimalsCount));
										else
													if (kp.Field.DataType == typeof(double))
											r.Set(kp.Field.ColumnName, ni == null ? SqlUti.GetValueAsReal(rw.DataValue, 0.0) : MathUti.Round((double)MathUti.ScaleValue(SqlUti.GetValueAsReal(rw.DataValue, 0.0), ni.unit, vScale, true), ni.decimalsCount));
										else
														if (kp.Field.DataType == typeof(float))
											r.Set(kp.Field.ColumnName, ni == null ? (float)SqlUti.GetValueAsReal(rw.DataValue, 0.0) : (float)MathUti.Round((double)MathUti.ScaleValue(SqlUti.GetValueAsReal(rw.DataValue, 0.0), ni.unit, vScale, true), ni.decimalsCount));
										else
															if (kp.Field.DataType == typeof(bool))
											r.Set(kp.Field.ColumnName, SqlUti.GetValueAsBool(rw.DataValue));
										else
																if (kp.Field.DataType == typeof(DateTime))
											r.Set(kp.Field.ColumnName, SqlUti.GetValueAsDateTime(rw.DataValue));
										else
																	if (kp.Field.DataType == typeof(TimeSpan))
											r.Set(kp.Field.ColumnName, TimeSpan.FromTicks(SqlUti.GetValueAsDateTime(rw.DataValue).Ticks));
										else
																		if (kp.Field.DataType == typeof(Angle))
										{
											// An Angle is stored as its degree value, or NaN when
											// the angle is null. Any other value is read as
											// degrees and wrapped in a new Angle.
											if (rw.DataValue is Angle || rw.DataValue == null)
											{
												r.Set(kp.Field.ColumnName, rw.DataValue is Angle && !((Angle)rw.DataValue).IsNull() ? (ni == null ? ((Angle)rw.DataValue).deg : MathUti.ScaleValue(((Angle)rw.DataValue).deg, ni.unit, vScale, true)) : double.NaN);
											}
											else
											{
												r.Set(kp.Field.ColumnName, new Angle(ni == null ? SqlUti.GetValueAsReal(rw.DataValue, 0.0) : (double)MathUti.ScaleValue(SqlUti.GetValueAsReal(rw.DataValue, 0.0), ni.unit, vScale, true), Angle.Deg));
											}
										}
										else
																				if (kp.Field.DataType == typeof(Color))
											r.Set(kp.Field.ColumnName, SqlUti.GetValueAsColor(rw.DataValue));
										else
											if (kp.Field.DataType.IsEnum)
										{
											// Strings are taken as enum names, and enum values are
											// first turned into names with ToName. Conversion
											// errors are swallowed, so the column is simply not
											// set.
											try
											{
												r.Set(kp.Field.ColumnName, ReflectUti.EnumFromName(kp.Field.DataType, rw.DataValue is string ? rw.DataValue.ToString() : ReflectUti.ToName((Enum)rw.DataValue, true), false, false));
											}
											catch
											{
												/* ignore enum conversion errors */
											}
										}
									}
									else
									{
										r.Set(kp.Field.ColumnName, DBNull.Value);
									}
								}
							}
						}
					}
					else
					{
						// Non-IRDataField controls go through the GetValue hook. Only string, int,
						// decimal, double and float columns are written from them.
						object val = GetValue(t);
						if (val != null)
						{
							if (kp.Field.DataType == typeof(string))
								r.Set(kp.Field.ColumnName, val);
							else
								if (kp.Field.DataType == typeof(int))
								r.Set(kp.Field.ColumnName, SqlUti.GetValueAsInt(val, 0));
							else
									if (kp.Field.DataType == typeof(decimal))
								r.Set(kp.Field.ColumnName, SqlUti.GetValueAsDecimal(val));
							else
										if (kp.Field.DataType == typeof(double))
								r.Set(kp.Field.ColumnName, SqlUti.GetValueAsReal(val, 0.0));
							else
											if (kp.Field.DataType == typeof(float))
								r.Set(kp.Field.ColumnName, (float)SqlUti.GetValueAsReal(val, 0.0));
						}
					}
				}
			}
		}

		/// <summary>
		/// GetRecord builds the schema and a Record already filled from the controls. Save then
		/// runs again with vProp and vScale, so the scaled values overwrite them before the UPDATE.
		/// The Record is disposed even if the write throws.
		/// </summary>
		private void Update(int Id, Dictionary<string, FieldInfo> vProp, Dictionary<object, double> vScale, bool forceSave = false)
		{
			Record r = GetRecord((object)null, false);
			try
			{
				Save(r, vProp, vScale, forceSave);
				r.Update(Id);
			}
			finally
			{
				if (r != null)
				{
					r.Dispose();
				}
			}
		}

		/// <summary>
		/// This method add a new record with the variable values
		/// </summary>
		private int Insert(Dictionary<string, FieldInfo> vProp, Dictionary<object, double> vScale, bool forceSave = false)
		{
			// Same sequence as Update, but ends with Record.Insert(0), whose generated or identity
			// key is returned.
			Record r = GetRecord((object)null, false);
			try
			{
				Save(r, vProp, vScale, forceSave);
				return r.Insert();
			}
			finally
			{
				if (r != null)
				{
					r.Dispose();
				}
			}
		}

		/// <summary>
		/// This method deletes the record associated with this Id
		/// </summary>
		/// <param name="Id">Id of the record which wants to be deleted</param>
		public void DeleteRow(int Id)
		{
			// The key column is written literally as Id here, not taken from the schema, and the
			// int key is embedded as text.
			SqlUti.ExecuteCommand("DELETE FROM " + SqlUti.SurroundField(tableName, _dbConn) + " WHERE Id = " + Id.ToString(), _dbConn, int.MaxValue);
		}

		#endregion

		#region Actual Db and Class Provider Management

		/// <summary>
		/// This method populates a DataRow with the object fields
		/// </summary>
		public Record GetRecord(object o = null, bool forceSave = false)
		{
			// The object, when given, only drives schema creation; values come from the bound
			// controls.
			return GetRecord(o, null, forceSave);
		}

		/// <summary>
		/// This method populates a DataRow with the object fields
		/// </summary>
		public Record GetRecord(Dictionary<object, double> vScale, bool forceSave = false)
		{
			return GetRecord(null, vScale, forceSave);
		}

		/// <summary>
		/// This method populates a DataRow with the object fields
		/// </summary>
		public Record GetRecord(object o, Dictionary<object, double> vScale, bool forceSave = false)
		{
			// The schema must exist before the Record is created, because Record validates every
			// Set against dtSchema.
			MakeSchema(o);
			Record r = new Record(this);
			Save(r, vScale, forceSave);
			return r;
		}

		/// <summary>
		/// Null values are skipped, so the column is left out of the INSERT. Otherwise the value is
		/// bound as a parameter for the schema column, and the placeholder from fnSql goes into the
		/// VALUES list.
		/// </summary>
		private void AddField(DbCommand com, string sFieldName, object value, ref string sFields, ref string sValues)
		{
			if (value == null) return;
			DataColumn dc = dtSchema.Columns[sFieldName];
			SqlUti.AddParameter(com, dc, value);
			AddFieldToCommand(sFieldName, SqlUti.fnSql(dc.ColumnName, _dbConn), ref sFields, ref sValues);
		}

		/// <summary>
		/// A per-write bag of column values validated against the owner's schema. Insert and Update
		/// turn it into one SQL statement and clear it after running it. SetRecord fills it from an
		/// object, and GetRecord copies it back into one.
		/// </summary>
		public class Record : IDisposable
		{
			private DataInterfaceBase<T> _dmc;
			private Dictionary<string, object> _dic;

			/// <summary>
			/// Calls MakeFields on the owner so vField and the schema are ready before any Set.
			/// </summary>
			internal Record(DataInterfaceBase<T> dmc)
			{
				_dic = new Dictionary<string, object>();
				_dmc = dmc;
				_dmc.MakeFields();
			}

			public void Dispose()
			{
				_dmc = null;
				_dic = null;
			}

			/// <summary>
			/// returns whether the field is valid
			/// </summary>
			/// <param name="FieldName">Field name</param>
			public bool HasField(string FieldName)
			{
				// Checks against the owner's schema.
				return _dmc.dtSchema.Columns.Contains(FieldName);
			}

			/// @summary
			/// Allows to set and get field values throw an indexer
			/// @param FieldName Field name
			public object this[string FieldName]
			{
				get
				{
					// Unknown columns throw; known but unset columns read as null.
					if (!_dmc.dtSchema.Columns.Contains(FieldName)) throw (new Exception("Los datos " + FieldName + " no existe..."));
					if (!_dic.ContainsKey(FieldName) || _dic[FieldName] == null)
						return null;
					else
						return _dic[FieldName];
				}
				set
				{
					// Stores the value unchanged after the column check; conversion happens when
					// the command is built.
					if (!_dmc.dtSchema.Columns.Contains(FieldName)) throw (new Exception("Los datos " + FieldName + " no existe..."));
					_dic[FieldName] = value;
				}
			}

			/// <summary>
			/// Copies the object's members into the bag. With forceNull, null members get an
			/// explicit null entry; without it they are left out.
			/// </summary>
			public void SetRecord(object o, bool forceNull = false)
			{
				SetRecord(o, null, forceNull);
			}

			/// <summary>
			/// Below the top level, only Serialize members are copied. Enums are stored as their
			/// ToString name. Nested calls always pass forceNull false.
			/// </summary>
			private void SetRecord(object o, string prefix, bool forceNull = false)
			{
				if (o == null) return;
				foreach (MemberInfo mi in ReflectUti.EnumFields(o.GetType(), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy, true))
				{
					if (prefix == null || ReflectUti.HasAttribute<SerializeAttribute>(mi))
					{
						string name = ReflectUti.Name(mi, prefix, false, _dmc.preferSerialize);
						if (StringUti.IsNull(name)) continue;
						if (ReflectUti.FieldType(mi).IsEnum)
						{
							if (SqlUti.Contains(_dmc.dtSchema.Columns, name, true))
							{
								object value = ReflectUti.GetValue(mi, o);
								if (value != null)
									_dic[name] = value.ToString();
								else
									if (forceNull)
									_dic[name] = null;
							}
							continue;
						}
						if (IsSupported(ReflectUti.FieldType(mi)))
						{
							// A member named Id, in any case, is never copied, so the key comes
							// only from the Insert or Update argument.
							if (!string.Equals("Id", name, StringComparison.CurrentCultureIgnoreCase))
							{
								if (SqlUti.Contains(_dmc.dtSchema.Columns, name, true))
								{
									object value = ReflectUti.GetValue(mi, o);
									// Values ReflectUti.IsNull treats as empty count as null, so
									// they are written only with forceNull.
									if (value != null && !ReflectUti.IsNull(value))
										_dic[name] = value;
									else
										if (forceNull)
										_dic[name] = null;
								}
								continue;
							}
						}
						else
							if (ReflectUti.HasAttribute<SerializeAttribute>(mi))
						{
							SetRecord(ReflectUti.GetValue(mi, o), name + ".", false);
						}
					}
				}
			}

			/// <summary>
			/// Copies bag values back into the object's members. fieldNameFilter restricts the copy
			/// to one member and may be a dotted path: with "A.B", the walk descends into A and
			/// copies only B.
			/// </summary>
			public void GetRecord(object o, Dictionary<object, double> vScale = null, string fieldNameFilter = null)
			{
				GetRecord(o, vScale, null, fieldNameFilter);
			}

			private void GetRecord(object o, Dictionary<object, double> vScale, string prefix, string fieldNameFilter = null)
			{
				// DomainService carries the walk state and is passed by reference to the member
				// handler.
				DomainService domain = new DomainService();
				domain.prefix = prefix;
				domain.dmc = this;
				domain.fieldNameFilter = fieldNameFilter;
				domain.o = o;
				domain.vScale = vScale;
				// A null target copies nothing.
				if (domain.o == null) return;
				foreach (MemberInfo mi in ReflectUti.EnumFields(domain.o.GetType(), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy, true))
				{
					SetRecord(mi, ref domain);
				}
			}

			/// <summary>
			/// Null is ignored. A value for an enum member of another type is converted by name,
			/// and is dropped if that fails. A value equal to the current one is not reassigned,
			/// and DBNull clears the member through SetNull.
			/// </summary>
			internal static void SetValue(MemberInfo mi, object o, object val)
			{
				if (val == null) return;
				Type t = ReflectUti.FieldType(mi);
				if (t.IsEnum && val.GetType() != t)
				{
					val = ReflectUti.EnumFromName(t, val.ToString(), false, false);
					if (val == null) return;
				}
				if (val.Equals(ReflectUti.GetValue(mi, o))) return;
				if (val == DBNull.Value || val == null)
				{
					ReflectUti.SetNull(mi, o);
					return;
				}
				ReflectUti.SetValue(mi, o, val);
			}

			/// <summary>
			/// Unlike the indexer, the column check goes through SqlUti.Contains with its extra
			/// flag.
			/// </summary>
			public void Set(string FieldName, object o)
			{
				if (!SqlUti.Contains(_dmc.dtSchema.Columns, FieldName, true)) throw (new Exception("Los datos " + FieldName + " no existe..."));
				_dic[FieldName] = o;
			}

			/// <summary>
			/// For id 0 or Defs.Null, the key is MAX(identity) + 1, so MAX 41 gives 42, unless the
			/// identity column is AutoIncrement; then the database assigns it. Any other id is used
			/// as given. The bag is cleared and the transaction committed only after the command
			/// runs.
			/// </summary>
			public int Insert(int id = 0)
			{
				int newId = 0;
				string identityField = SqlUti.IdentityField(_dmc.dtSchema);
				bool autoNumber = false;
				string sFields = string.Empty, sValues = string.Empty;

				// The transaction is opened before autoNumber is known, so it is always created
				// here; it is committed only after a successful insert and disposed in the finally block.
				Transaction sqlTran = autoNumber ? null : new Transaction(_dmc._dbConn, true);
				try
				{
					if (id == 0 || id == Defs.Null)
					{
						if (!_dmc.dtSchema.Columns[identityField].AutoIncrement)
						{
							string sqlMax = "SELECT MAX(" + identityField + ") FROM " + SqlUti.SurroundField(_dmc.tableName, _dmc._dbConn);
							newId = id == 0 || Defs.IsNull(id) ? SqlUti.GetScalarAsInt(sqlMax, _dmc._dbConn) + 1 : id;
						}
						else
						{
							autoNumber = true;
						}
					}
					else
					{
						newId = id;
					}

					using (DbCommand com = _dmc._dbConn.CreateCommand())
					{
						// The command joins whatever transaction is current for the connection.
						com.Transaction = Transaction.GetTransaction(_dmc._dbConn);
						foreach (KeyValuePair<string, object> kp in _dic)
						{
							_dmc.AddField(com, kp.Key, kp.Value, ref sFields, ref sValues);
						}
						// Index and alteration dates are set to UtcNow unless the bag already
						// supplies them.
						if (_dmc.dtSchema.Columns.IndexOf(DataInterface.FieldIndexDate) >= 0)
						{
							if (!_dic.ContainsKey(DataInterface.FieldIndexDate))
								_dmc.AddField(com, DataInterface.FieldIndexDate, DateTime.UtcNow, ref sFields, ref sValues);
						}
						if (_dmc.dtSchema.Columns.IndexOf(DataInterface.FieldAlterationDate) >= 0)
						{
							if (!_dic.ContainsKey(DataInterface.FieldAlterationDate))
								_dmc.AddField(com, DataInterface.FieldAlterationDate, DateTime.UtcNow, ref sFields, ref sValues);
						}
						// When a current user exists, the create and modify user and count columns
						// that the schema has and the bag lacks all receive UserUti.idUser.
						if (!Defs.IsNull(UserUti.idUser))
						{
							if (_dmc.dtSchema.Columns.Contains(Defs.FieldCreateUser))
							{
								if (!ReflectUti.Contains<KeyValuePair<string, object>>(_dic, delegate (KeyValuePair<string, object> p) { return p.Key == Defs.FieldCreateUser; }))
									_dmc.AddField(com, Defs.FieldCreateUser, UserUti.idUser, ref sFields, ref sValues);
							}
						}
						if (!Defs.IsNull(UserUti.idUser))
						{
							if (_dmc.dtSchema.Columns.Contains(Defs.FieldCreateCount))
							{
								if (!ReflectUti.Contains<KeyValuePair<string, object>>(_dic, delegate (KeyValuePair<string, object> p) { return p.Key == Defs.FieldCreateCount; }))
									_dmc.AddField(com, Defs.FieldCreateCount, UserUti.idUser, ref sFields, ref sValues);
							}
						}
						if (!Defs.IsNull(UserUti.idUser))
						{
							if (_dmc.dtSchema.Columns.Contains(Defs.FieldModifyUser))
							{
								if (!ReflectUti.Contains<KeyValuePair<string, object>>(_dic, delegate (KeyValuePair<string, object> p) { return p.Key == Defs.FieldModifyUser; }))
									_dmc.AddField(com, Defs.FieldModifyUser, UserUti.idUser, ref sFields, ref sValues);
							}
						}
						if (!Defs.IsNull(UserUti.idUser))
						{
							if (_dmc.dtSchema.Columns.Contains(Defs.FieldModifyCount))
							{
								if (!ReflectUti.Contains<KeyValuePair<string, object>>(_dic, delegate (KeyValuePair<string, object> p) { return p.Key == Defs.FieldModifyCount; }))
									_dmc.AddField(com, Defs.FieldModifyCount, UserUti.idUser, ref sFields, ref sValues);
							}
						}

						// With autoNumber, the identity column is omitted, Substring(1) drops the
						// leading comma, and SELECT @@IDENTITY returns the new key. Otherwise the
						// identity column and newId lead the lists, and each list's leading ", "
						// joins them, for example (Id, Name) VALUES (42, ...).
						if (autoNumber)
							com.CommandText = "INSERT INTO " + SqlUti.SurroundField(_dmc.tableName, _dmc._dbConn) + " (" + sFields.Substring(1) + ") VALUES (" + sValues.Substring(1) + "); SELECT @@IDENTITY";
						else
							com.CommandText = "INSERT INTO " + SqlUti.SurroundField(_dmc.tableName, _dmc._dbConn) + " (" + identityField + sFields + ") VALUES (" + newId.ToString() + sValues + ")";

						com.Prepare();
						if (autoNumber)
							newId = SqlUti.GetValueAsInt(com.ExecuteScalar(), 0);
						else
							SqlUti.fnCommandExec(com);
					}
					// Clearing before the commit means a failed commit leaves the bag empty.
					_dic.Clear();
					if (sqlTran != null)
						sqlTran.Commit();
				}
				finally
				{
					if (sqlTran != null)
					{
						sqlTran.Dispose();
					}
				}

				return newId;
			}

			private string identityFieldName
			{
				get { return SqlUti.IdentityField(_dmc.dtSchema); }
			}

			/// <summary>
			/// Checks with COUNT whether the key exists. An existing row is updated and its id
			/// returned; otherwise Insert(id) uses the given id or generates one.
			/// </summary>
			public int Save(int id, bool forceNull = false)
			{
				if (id != 0 && id != Defs.Null && SqlUti.GetScalarAsInt(string.Format("SELECT COUNT({0}) FROM {1} WHERE {2} = {3}", identityFieldName, SqlUti.SurroundField(_dmc.tableName, _dmc._dbConn), identityFieldName, id), _dmc._dbConn) != 0)
				{
					Update(id);
					return id;
				}
				return Insert(id);
			}

			public void Update(int Id)
			{
				// An empty bag issues no statement, so the alteration date is not stamped either.
				if (_dic.Count == 0) return;
				string sql = "UPDATE " + SqlUti.SurroundField(_dmc.tableName, _dmc._dbConn) + " SET ";
				bool noFirst = true;

				using (DbCommand com = _dmc._dbConn.CreateCommand())
				{
					com.Transaction = Transaction.GetTransaction(_dmc._dbConn);
					foreach (KeyValuePair<string, object> kp in _dic)
					{
						DataColumn dc = _dmc.dtSchema.Columns[kp.Key];
						// A supplied alteration date is skipped, because the column is always set
						// to UtcNow below when the schema has it.
						if (dc.Ordinal == _dmc.dtSchema.Columns.IndexOf(DataInterface.FieldAlterationDate)) continue;
						// A SqlLiteral's text goes into the SET clause as is, instead of being
						// bound as a parameter.
						SqlUti.SqlLiteral custom = kp.Value as SqlUti.SqlLiteral;
						if (custom == null)
						{
							// DateTime and TimeSpan values that DateTimeUti or TimeSpanUti treat
							// as null are written as DBNull.
							if (kp.Value is DateTime && DateTimeUti.IsNull((DateTime)kp.Value) || kp.Value == Defs.Null)
								SqlUti.AddParameter(com, dc, DBNull.Value);
							else
								if (kp.Value is TimeSpan && TimeSpanUti.IsNull((TimeSpan)kp.Value) || kp.Value == Defs.Null)
								SqlUti.AddParameter(com, dc, DBNull.Value);
							else
								SqlUti.AddParameter(com, dc, kp.Value);
							// fnColumnOperation appends the column assignment; noFirst tracks
							// whether a separating comma is needed.
							SqlUti.fnColumnOperation(dc.ColumnName, SqlUti.fnSql(dc.ColumnName, _dmc._dbConn), ref sql, ref noFirst, _dmc._dbConn);
						}
						else
						{
							SqlUti.fnColumnOperation(dc.ColumnName, custom.value, ref sql, ref noFirst, _dmc._dbConn);
						}
					}
					if (_dmc.dtSchema.Columns.IndexOf(DataInterface.FieldAlterationDate) >= 0)
					{
						DataColumn dc = _dmc.dtSchema.Columns[DataInterface.FieldAlterationDate];
						SqlUti.AddParameter(com, dc, DateTime.UtcNow);
						SqlUti.fnColumnOperation(dc.ColumnName, SqlUti.fnSql(dc.ColumnName, _dmc._dbConn), ref sql, ref noFirst, _dmc._dbConn);
					}
					// Only the modify user and count columns are stamped on update; the create
					// columns are left alone.
					if (!Defs.IsNull(UserUti.idUser))
					{
						if (_dmc.dtSchema.Columns.Contains(Defs.FieldModifyUser))
						{
							if (!ReflectUti.Contains<KeyValuePair<string, object>>(_dic, delegate (KeyValuePair<string, object> p) { return p.Key == Defs.FieldModifyUser; }))
							{
								DataColumn dc = _dmc.dtSchema.Columns[Defs.FieldModifyUser];
								SqlUti.AddParameter(com, dc, UserUti.idUser);
								SqlUti.fnColumnOperation(dc.ColumnName, SqlUti.fnSql(dc.ColumnName, _dmc._dbConn), ref sql, ref noFirst, _dmc._dbConn);
							}
						}
					}
					if (!Defs.IsNull(UserUti.idUser))
					{
						if (_dmc.dtSchema.Columns.Contains(Defs.FieldModifyCount))
						{
							if (!ReflectUti.Contains<KeyValuePair<string, object>>(_dic, delegate (KeyValuePair<string, object> p) { return p.Key == Defs.FieldModifyCount; }))
							{
								DataColumn dc = _dmc.dtSchema.Columns[Defs.FieldModifyCount];
								SqlUti.AddParameter(com, dc, UserUti.idUser);
								SqlUti.fnColumnOperation(dc.ColumnName, SqlUti.fnSql(dc.ColumnName, _dmc._dbConn), ref sql, ref noFirst, _dmc._dbConn);
							}
						}
					}
					// Unlike DeleteRow, the key column name comes from the schema's identity
					// field.
					sql = sql + " WHERE " + identityFieldName + " = " + Id.ToString();
					com.CommandText = sql;
					com.Prepare();
					SqlUti.fnCommandExec(com);
				}
				// Cleared only after the command runs; if it throws, the bag keeps its values.
				_dic.Clear();
			}

			/// <summary>
			/// One line per entry: key = value | type name, plus the length for strings. For
			/// example, Name "Bob" gives "Name = Bob | String |  (3)".
			/// </summary>
			public string FieldsToString
			{
				get
				{
					string res = string.Empty;
					foreach (KeyValuePair<string, object> kp in _dic)
					{
						res = res + kp.Key + " = ";
						if (kp.Value == null)
						{
							res += "null" + '\n';
						}
						else
							res = res + kp.Value.ToString() + " | " + kp.Value.GetType().Name + " | " + (kp.Value is string ? " (" + kp.Value.ToString().Length.ToString() + ")" : string.Empty) + '\n';
					}
					return res;
				}
			}

			/// <summary>
			/// The member name is first matched against the filter without a prefix, and only then
			/// prefixed. With filter "A.B" at member A, the walk recurses into A's value with
			/// filter "B" and then returns, because "A" does not equal the filter. Bag values of a
			/// type the member cannot take become null, which SetValue ignores.
			/// </summary>
			private void SetRecord(MemberInfo mi, ref DomainService domain)
			{
				if (domain.prefix != null)
				{
					if (!ReflectUti.HasAttribute<SerializeAttribute>(mi) && !ReflectUti.HasAttribute<NameAttribute>(mi) && !ReflectUti.HasAttribute<VisibleAttribute>(mi))
						return;
				}

				string name = ReflectUti.Name(mi, null, false, _dmc.preferSerialize);

				if (!StringUti.IsNull(domain.fieldNameFilter) && domain.fieldNameFilter.StartsWith(name + "."))
				{
					this.GetRecord(ReflectUti.GetValue(mi, domain.o), domain.vScale, name + ".", domain.fieldNameFilter.Substring(name.Length + 1));
				}

				if (StringUti.IsNull(name)) return;
				if (!StringUti.IsNull(domain.fieldNameFilter) && name != domain.fieldNameFilter) return;

				name = StringUti.Concat(domain.prefix, name, null);
				if (ReflectUti.FieldType(mi).IsEnum)
				{
					if (SqlUti.Contains(_dmc.dtSchema.Columns, name, true))
					{
						if (!_dic.ContainsKey(name)) return;
						object value = _dic[name];
						SetValue(mi, domain.o, value);
						return;
					}
				}
				if (IsSupported(ReflectUti.FieldType(mi)))
				{
					if (!string.Equals("Id", name, StringComparison.CurrentCultureIgnoreCase))
					{
						if (SqlUti.Contains(_dmc.dtSchema.Columns, name, true))
						{
							if (!_dic.ContainsKey(name)) return;
							object value = _dic[name];
							if (value != null && value != DBNull.Value)
							{
								// Bag values are scaled with the direction flag true before being
								// assigned to the member.
								object val = ReflectUti.FieldType(mi).IsAssignableFrom(value.GetType()) ? MathUti.ScaleValue(value, ReflectUti.Attribute<ScaleAttribute>(mi), domain.vScale, true) : null;
								SetValue(mi, domain.o, val);
							}
							else
								SetValue(mi, domain.o, DBNull.Value);
							return;
						}
					}
				}

				if (!IsSupported(ReflectUti.FieldType(mi)))
				{
					if (ReflectUti.HasAttribute<SerializeAttribute>(mi) || ReflectUti.HasAttribute<NameAttribute>(mi))
						GetRecord(ReflectUti.GetValue(mi, domain.o), domain.vScale, name + ".", null);
				}
			}

			private struct DomainService
			{
				public string prefix;
				public Record dmc;
				public string fieldNameFilter;
				public object o;
				public Dictionary<object, double> vScale;
			}
		}

		#endregion
	}
}
