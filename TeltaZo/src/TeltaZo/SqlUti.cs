/*
 * Static SQL helper layer over ADO.NET connections: it runs text commands and scalar queries,
 * converts raw field values to .NET types, reads and caches table schemas, and maps objects and
 * dictionaries onto INSERT and UPDATE statements. Provider-specific work (identifier quoting,
 * adapters, parameters, date literals, table listing) goes through the helpers dictionary keyed by
 * connection type; SqlServerHelper is registered by default, and the OnGetDataAdapter event is the
 * fallback for adapters. Most write paths first call GetTableSchema, whose cached DataTable
 * supplies the column types, lengths and identity column that Insert, Update and the bulk
 * inserters rely on. Commands pick up the connection's ambient transaction from
 * Transaction.GetTransaction, and connections opened through NewConnection are tracked so that
 * long-lived ones get logged.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using BelleLio;
using EvlaBex.Elastic;

namespace TeltaZo
{
	public static partial class SqlUti
	{
		/// <summary>
		/// Map from CLR type to SqlDbType, built on the first ConvertToDbType call and kept for the
		/// life of the process.
		/// </summary>
		static Hashtable sqlDbTypes;
		/// <summary>
		/// Map from CLR type to DbType, built on the first ToDbType call and used to type the
		/// bulk-insert parameters.
		/// </summary>
		static Hashtable dbTypes;

		/// <summary>
		/// Reflection flags used whenever objects are mapped to columns: public and non-public
		/// instance members, including inherited ones.
		/// </summary>
		const BindingFlags AllFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;

		/// <summary>
		/// Carries both the request and the answer for OnGetDataAdapter: handlers read Connection
		/// and Command and assign DataAdapter, which DataAdapterFromConnection then returns.
		/// </summary>
		public class GetDataAdapterArgs
		{
			public DbConnection Connection;
			public string Command;
			public DbDataAdapter DataAdapter;
		}

		public delegate void GetDataAdapterEvent(object sender, GetDataAdapterArgs e);

		/// <summary>
		/// event must be static otherway subscribters must retain instance of manager class that generate event
		/// </summary>
		public static event GetDataAdapterEvent OnGetDataAdapter;

		/// <summary>
		/// Schema tables keyed by database name plus SELECT text. GetTableSchema fills it and
		/// entries stay for the life of the process.
		/// </summary>
		static Dictionary<string, DataTable> schemaCache = new Dictionary<string, DataTable>();
		/// <summary>
		/// Process-wide cache behind HasCache, GetCache and SetCache. It has no expiry, so keys
		/// such as "TableSchema." plus the SQL text stay until the process ends.
		/// </summary>
		static Dictionary<string, object> cache = new Dictionary<string, object>();
		/// <summary>
		/// Provider helpers keyed by the exact runtime connection type. Lookups use GetType(), so a
		/// subclass of SqlConnection matches only if it is registered through AddHelper.
		/// </summary>
		static Dictionary<Type, SqlHelper> helpers = new Dictionary<Type, SqlHelper>
		{
			{ typeof(SqlConnection), new SqlServerHelper()}
		};
		/// <summary>
		/// Parameter templates keyed by "table,column". fnParameter stores only decimal columns,
		/// after reading their precision and scale from INFORMATION_SCHEMA.
		/// </summary>
		static Dictionary<string, SqlParameter> parameterCache = new Dictionary<string, SqlParameter>();


		#region DbConnection

		/// <summary>
		/// Registers or replaces the helper for the connection type the helper reports, so the
		/// later registration for a type wins.
		/// </summary>
		public static void AddHelper(SqlHelper helper)
		{
			helpers[helper.type] = helper;
		}

		/// <summary>
		/// Questo blocco di codice imposta nel DataColumn i parametri che usa l' SQL<br />
		/// Gestisce anche le stringhe con limite di lunghezza <br />
		/// Metodo statico!
		/// </summary>
		/// <param name="TableName"></param>
		/// <param name="Columns"></param>
		/// <param name="Connection"></param>
		public static void SetColumns(string TableName, DataColumnCollection Columns, DbConnection Connection)
		{
			{
				// The cache key holds the table name and the names of the string columns that will
				// be queried. For example, table Orders with required string columns Code and Note
				// gives "AssociationFields.Orders_Code_Note", so a different column set gets a
				// separate cache entry.
				string sField = "AssociationFields." + TableName;
				// Only columns whose names do not start with "Id", that are required or boolean,
				// and that are typed string add to the key. The query loop below repeats this
				// filter, so the key and the query always cover the same columns.
				foreach (DataColumn c in Columns)
				{
					if (!c.ColumnName.StartsWith("Id"))
					{
						// se la colonna è obbligatoria o di tipo booleano
						if (!c.AllowDBNull || c.DataType == typeof(bool))
							// se il campo è una stringa e ha lunghezza massima ...
							if (c.DataType == typeof(string))
								sField += "_" + c.ColumnName;
					}
				}

				// riprendo in blocco il massimo di ciascun campo di query se non è già stat fatto
				// per evitare DataTableSchema
				// per aumentare prestazioni
				Dictionary<string, int> dic;
				// On a cache hit the database is not touched, because the lengths for this exact
				// column set were read once already.
				if (SqlUti.HasCache(sField))
					dic = SqlUti.GetCache<Dictionary<string, int>>(sField);
				else
				{
					dic = new Dictionary<string, int>();

					string sSql = "";
					foreach (DataColumn c in Columns)
					{
						if (!c.ColumnName.StartsWith("Id"))
						{
							// se la colonna è obbligatoria o di tipo booleano
							if (!c.AllowDBNull || c.DataType == typeof(bool))
								// se il campo è una stringa e ha lunghezza massima ...
								if (c.DataType == typeof(string))
								{
									// All lengths come back in one round trip as a single row of
									// scalar subqueries, one aliased column per field, e.g.
									// "SELECT (SELECT ...) AS [Code],(SELECT ...) AS [Note]".
									sSql += (sSql.Length == 0 ? "SELECT " : ",");
									sSql += "(SELECT CHARACTER_MAXIMUM_LENGTH FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME='" + TableName.ToSql() + "' AND COLUMN_NAME='" + c.ColumnName.ToSql() + "') AS [" + c.ColumnName + "]";
								}
						}
					}
					// With no qualifying columns no query runs and an empty dictionary is cached,
					// so later calls also skip the database.
					if (sSql.Length > 0)
						using (var ri = new RecordInterface(sSql, Connection))
							for (int i = 0; i < ri.FieldCount; i++)
								dic[ri.GetFieldName(i)] = ri.GetInt(i);

					dic = SqlUti.SetCache<Dictionary<string, int>>(sField, dic);
				}

				// aggiungo le DefaultValue necessarie
				for (int i = Columns.Count - 1; i >= 0; i--)
				{
					// Defaults go only to writable non-Id columns that are required or boolean.
					// Any data type in that group without a branch here throws.
					DataColumn o = Columns[i];
					if (!o.ColumnName.StartsWith("Id"))
					{
						// se la colonna è obbligatoria o di tipo booleano
						if (!o.AllowDBNull || o.DataType == typeof(bool))
							// se la colonna non è readonly
							if (!o.ReadOnly)
							{
								if (o.DataType == typeof(bool))
									o.DefaultValue = "False";
								else if (o.DataType == typeof(int))
									o.DefaultValue = "0";
								else if (o.DataType == typeof(decimal))
									o.DefaultValue = "0";
								else if (o.DataType == typeof(string))
									o.DefaultValue = "";
								else if (o.DataType == typeof(DateTime))
									o.DefaultValue = DateTime.Now;
								else if (o.DataType == typeof(byte))
									o.DefaultValue = 0;
								else
									throw new Exception("DbType non gestito " + o.DataType.Name);
							}
					}
					// se il campo è una stringa e ha lunghezza massima ...
					if (o.DataType == typeof(string))
					{
						// Every string column found in the dictionary takes its length from it.
						// Values of 0 or less, such as -1 for unbounded types, leave MaxLength
						// unchanged.
						int lMaxLength = 0;
						if (dic.ContainsKey(o.ColumnName))
							lMaxLength = dic[o.ColumnName];
						if (lMaxLength > 0)
							o.MaxLength = lMaxLength;
					}
				}
			}
		}

		/// <summary>
		/// Restituisce il nome della tabella in base ad una query sql passta, eseguendola sul connection indicato
		/// </summary>
		/// <param name="Sql"></param>
		/// <param name="Connection"></param>
		/// <returns></returns>
		public static string SqlTable(string Sql, DbConnection Connection)
		{
			// Holds the single base table seen so far. It stays null when the schema has no rows,
			// so such a query also counts as read-only.
			string sTable = null;
			using (var c = Connection.CreateCommand())
			{
				c.CommandText = Sql;
				c.Transaction = Transaction.GetTransaction(Connection);
				// SchemaOnly with KeyInfo asks the provider for column metadata, including
				// BaseTableName, without reading any data.
				using (var dr = c.ExecuteReader(CommandBehavior.KeyInfo | CommandBehavior.SchemaOnly))
					using (var dt = dr.GetSchemaTable())
					{
						foreach (DataRow r in dt.Rows)
						{
							// The method returns null early when a column has no base table, when
							// a second distinct table appears, or when the base table is a view.
							// For example, a join of two tables returns null at the first column
							// taken from the second table.
							if (r.IsNull("BaseTableName")) return null;
							string s = r["BaseTableName"].ToString();
							if (s == string.Empty) return null;
							if (sTable != null)
								if (s != sTable) return null;
							if (IsView(s, Connection)) return null;
							sTable = s;
						}
						dr.Close();
						return sTable;
					}
			}
		}

		/// <summary>
		/// Determina se una query è updatable basandosi sul nome della tabella
		/// </summary>
		/// <param name="Sql"></param>
		/// <param name="Connection"></param>
		/// <returns></returns>
		public static bool SqlIsReadOnly(string Sql, DbConnection Connection)
		{
			// Read-only means SqlTable found no single non-view base table behind every column.
			return SqlUti.SqlTable(Sql, Connection) == null;
		}

		/// <summary>
		/// Restituisce la tabella relativa al database.table indicato<br />
		/// La tabella tiene intatte le informazioni di DataSchemaTable
		/// </summary>
		/// <param name="Select">Comando SQL</param>
		/// <param name="Connection"></param>
		/// <returns>Datatable relativa</returns>
		public static DataTable DataTableSchema(string Sql, DbConnection Connection)
		{
			// The key is the full SQL text, so any textual difference gives a separate cached
			// DataTable. The same instance is returned to every caller, so changes one caller
			// makes to it are seen by later callers.
			string sKey = "TableSchema." + Sql;
			if (SqlUti.HasCache(sKey))
				return SqlUti.GetCache<DataTable>(sKey);
			else
			{
				DataTable DTable = new DataTable();

				using (DbDataAdapter DA = DataAdapterFromConnection(Sql, Connection))
				{
					DA.SelectCommand.Transaction = Transaction.GetTransaction(Connection);
					// FillSchema with SchemaType.Source keeps source column names, keys and
					// constraints but loads no rows.
					DataTable schema = DA.FillSchema(DTable, SchemaType.Source);
					return SqlUti.SetCache<DataTable>(sKey, DTable);
				}
			}
		}

		/// <summary>
		/// Ritorna l'adapter in base alla connessione<br />
		/// Utilizzare command.Dispose()
		/// </summary>
		/// <param name="command"></param>
		/// <param name="connection"></param>
		/// <returns></returns>
		public static DbDataAdapter DataAdapterFromConnection(string command, DbConnection connection)
		{
			// The helper is looked up by exact runtime type. A registered helper that returns null
			// falls through to the event.
			Type ConnectionType = connection.GetType();
			if (helpers.ContainsKey(ConnectionType))
			{
				var a = helpers[ConnectionType].GetAdapter(command, connection);
				if (a != null)
					return a;
			}

			// All subscribed handlers get the same args object, so the DataAdapter left by the
			// last one to assign it is returned. With no helper result and no handler the result
			// is null.
			if (OnGetDataAdapter != null)
			{
				GetDataAdapterArgs e = new GetDataAdapterArgs { Connection = connection, Command = command };
				OnGetDataAdapter(null, e);
				return e.DataAdapter;
			}
			return null;
		}

		public static void Delete(this DbConnection connection, string tableName, int id)
		{
			var schema = GetTableSchema(tableName, connection);
			// The key column comes from the cached schema ("Id" or the first column), and the
			// table name is quoted by the provider helper. The command runs with an int.MaxValue
			// timeout.
			ExecuteCommand(string.Format("DELETE FROM {0} WHERE {1}={2}", connection.Enclose(tableName), schema.IdentityField(), id), connection, int.MaxValue);
		}

		public static void Delete(this DbConnection connection, string tableName, string where)
		{
			// A where clause that IsNull reports as empty produces a DELETE with no filter, which
			// removes every row.
			ExecuteCommand("DELETE FROM " + connection.Enclose(tableName) + (!where.IsNull() ? " WHERE " + where : ""), connection, int.MaxValue);
		}

		/// <summary>
		/// Executes a sql command without parameters
		/// </summary>
		/// <param name="command">Sql command</param>
		/// <param name="connection">Connection</param>
		/// <param name="timeout">Timeout</param>
		public static void ExecuteCommand(this DbConnection connection, string command, TimeSpan timeout)
		{
			// The TimeSpan is turned into whole seconds with MathUti.ToInteger, so two minutes
			// becomes 120.
			ExecuteCommand(command, connection, MathUti.ToInteger(timeout.TotalSeconds));
		}

		public static void ExecuteCommand(this DbConnection connection, string command)
		{
			ExecuteCommand(command, connection, int.MaxValue);
		}

		/// <summary>
		/// Fallback command timeout in seconds. The private fnCommandExec uses it when Defs.IsNull
		/// reports the requested timeout as null.
		/// </summary>
		const int timeout = 45;

		/// <summary>
		/// Routine per eseguire comandi sql in blocco e separatamente
		/// </summary>
		/// <param name="sCommand">Stringa di comandi sql (divisi anche da GO)</param>
		/// <param name="Connection">Connessione attiva</param>
		/// <param name="timeout">Default 45 secondi</param>
		public static void ExecuteCommand(string sCommand, DbConnection Connection, int timeout = int.MaxValue)
		{
			// Lines are buffered until a line equal to GO flushes the buffer as one command, and
			// the final flush runs whatever follows the last GO. For example, "A\nGO\nB" runs A
			// and then B as two separate commands.
			var sbCommand = new StringBuilder();
			foreach (string s in sCommand.ToLines(true))
			{
				// Apart from case the comparison is exact and untrimmed, so "GO " with a trailing
				// space or "GO 5" is sent to the server as part of the SQL text.
				if (s.Equals("GO", StringComparison.CurrentCultureIgnoreCase))
					fnCommandExec(Connection, sbCommand, timeout);
				else
					sbCommand.AppendLine(s);
			}
			fnCommandExec(Connection, sbCommand, timeout);
		}

		public static void ExecuteCommands(string sql, DbConnection connection, bool useTransaction = false)
		{
			ExecuteCommands(sql, "GO", connection, useTransaction);
		}

		public static void ExecuteCommands(string sql, string separator, DbConnection connection, bool useTransaction = false)
		{
			// Separator matching ignores case and works on trimmed lines, and empty blocks between
			// consecutive separators are skipped. Each block then goes through ExecuteCommand,
			// which splits again on any GO lines inside it.
			separator = separator.ToLower();
			StringBuilder command = new StringBuilder();
			foreach (string s in sql.ToLines(true))
			{
				if (s.Trim().ToLower() == separator)
				{
					if (command.Length > 0)
						ExecuteCommand(command.ToString(), connection, int.MaxValue);
					command.Clear();
				}
				else
					command.AppendLine(s.Trim());
			}
			if (command.Length > 0)
				ExecuteCommand(command.ToString(), connection, int.MaxValue);
		}

		public static DbCommandBuilder CommandBuilderFromConnection(DbConnection Connection)
		{
			DbCommandBuilder builder = null;
			// Only SqlConnection gets a builder; any other provider returns null. Brackets are set
			// as quote characters so generated commands quote identifiers the same way as Enclose.
			if (Connection is SqlConnection)
				builder = new SqlCommandBuilder();
			if (builder != null)
			{
				builder.QuotePrefix = "[";
				builder.QuoteSuffix = "]";
			}
			return builder;
		}

		public static DbCommand CommandFromConnection(string Sql, DbConnection Connection)
		{
			// Returns null for any connection that is not a SqlConnection. The new command joins
			// the ambient transaction, cast to SqlTransaction.
			if (Connection is SqlConnection)
				return new SqlCommand(Sql, Connection as SqlConnection, Transaction.GetTransaction(Connection) as SqlTransaction);
			return null;
		}

		public static object GetScalar(string sCommand, DbConnection Connection)
		{
			// Returns null when there is no connection and folds both a missing row and a DBNull
			// value into null, so the typed GetScalarAs methods need only one null check.
			object res = null;
			if (Connection == null)
				return res;
			using (var c = Connection.CreateCommand())
			{
				c.CommandText = sCommand;
				c.Connection = Connection;
				c.Transaction = Transaction.GetTransaction(Connection);
				res = c.ExecuteScalar();
			}
			if (res == null || res == DBNull.Value)
				return null;
			return res;
		}

		public static string GetScalarAsString(string sCommand, DbConnection Connection)
		{
			object res = GetScalar(sCommand, Connection);
			if (res == null || res == DBNull.Value)
				return null;
			return res.ToString();
		}

		public static bool GetScalarAsBool(string sCommand, DbConnection Connection)
		{
			return GetScalarAsBool(sCommand, false, Connection);
		}

		public static bool GetScalarAsBool(string sCommand, bool Default, DbConnection Connection)
		{
			// Only bool, byte and int results are read, with any non-zero number meaning true.
			// Other result types, such as a string "1", return Default.
			object res = GetScalar(sCommand, Connection);
			if (res == null || res == DBNull.Value)
				return Default;
			if (res is bool b)
				return b;
			if (res is byte bt)
				return bt != 0;
			if (res is int i)
				return i != 0;
			return Default;
		}

		public static DateTime GetScalarAsDateTime(string sCommand, DbConnection Connection)
		{
			object res = GetScalar(sCommand, Connection);
			// An empty result maps to the Defs.Null DateTime instead of throwing. A result of any
			// other type makes the cast throw.
			if (res == null || res == DBNull.Value)
				return (DateTime)Defs.Null;
			return (DateTime)res;
		}

		public static decimal GetScalarAsDecimal(string sCommand, DbConnection Connection)
		{
			return GetScalarAsDecimal(sCommand, decimal.Zero, Connection);
		}

		public static decimal GetScalarAsDecimal(string sCommand, decimal Default, DbConnection Connection)
		{
			// Decimal, float, double, int and byte results are converted to decimal. Other types,
			// such as long or string, fall back to Default.
			object res = GetScalar(sCommand, Connection);
			if (res == null || res == DBNull.Value)
				return Default;
			if (res is decimal)
				return (decimal)res;
			if (res is float)
				return (decimal)(float)res;
			if (res is double)
				return (decimal)(double)res;
			if (res is int)
				return (int)res;
			if (res is byte)
				return (byte)res;
			return Default;
		}

		public static double GetScalarAsDouble(string sCommand, DbConnection Connection)
		{
			return GetScalarAsDouble(sCommand, 0d, Connection);
		}

		public static double GetScalarAsDouble(string sCommand, double Default, DbConnection Connection)
		{
			// Double, decimal, float, int and byte results are converted to double. Other types,
			// such as long, fall back to Default.
			object res = GetScalar(sCommand, Connection);
			if (res == null || res == DBNull.Value)
				return Default;
			if (res is double)
				return (double)res;
			if (res is decimal)
				return (double)(decimal)res;
			if (res is float)
				return (float)res;
			if (res is int)
				return (int)res;
			if (res is byte)
				return (byte)res;
			return Default;
		}

		public static List<T> GetFieldArray<T>(string sql, string field, DbConnection connection)
		{
			var res = new List<T>();
			// Each row's field is cast straight to T, so the boxed type must match exactly; for
			// example, a bigint column read as List<int> throws InvalidCastException.
			using (var ri = new RecordInterface(sql, connection, false))
				foreach (var r in ri)
					res.Add((T)r.GetField(field));
			return res;
		}

		public static IEnumerable<int> GetIds(this DbConnection connection, string sql, string fieldName = "Id")
		{
			// Deferred iterator: the query runs only when enumeration starts, so the connection
			// must still be usable then. The reader is disposed when enumeration ends or is
			// abandoned.
			using (var ri = new RecordInterface(sql, connection, false))
				foreach (var r in ri)
					yield return r.GetFieldAsInt(fieldName, 0);
		}

		public static int GetScalarAsInt(string sCommand, DbConnection Connection)
		{
			return GetScalarAsInt(sCommand, 0, Connection);
		}

		public static int GetScalarAsInt(string sCommand, int Default, DbConnection Connection)
		{
			// A long result is narrowed with a plain cast. Short, byte and bool results are
			// widened, with true giving 1. Other types, such as decimal, return Default.
			object res = GetScalar(sCommand, Connection);
			if (res == null || res == DBNull.Value)
				return Default;
			if (res is int)
				return (int)res;
			if (res is long)
				return (int)(long)res;
			if (res is short)
				return (short)res;
			if (res is byte)
				return (byte)res;
			if (res is bool)
				return (bool)res ? 1 : 0;
			return Default;
		}

		public static IEnumerable<int> EnumScalarAsInt(string sCommand, DbConnection connection)
		{
			// Deferred like GetIds. Reads the first column of each row through GetValueAsInt, so
			// null gives 0 and a double like 2.95 gives 3.
			using (var ri = new RecordInterface(sCommand, connection, false))
				foreach (var r in ri)
					yield return GetValueAsInt(r[0], 0);
		}

		public static bool FieldExists(string TableName, string FieldName, DbConnection Connection)
		{
			if (Connection == null)
				return false;
			// Uses the connection's current database by default. A three-part name containing
			// ".dbo.", such as "Sales.dbo.Orders", switches the query to database Sales and table
			// Orders; every other name is used as given.
			string database = Connection.Database;
			if (TableName.Contains(".dbo."))
			{
				string[] parts = TableName.Split('.');
				if (parts.Length == 3)
				{
					database = parts[0];
					TableName = parts[2];
				}
			}
			// The database name prefixes INFORMATION_SCHEMA, and the table and column names are
			// escaped with ToSql. The result is true when at least one matching column row exists.
			return GetScalarAsInt("SELECT COUNT(*) FROM " + database + ".INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = '" + TableName.ToSql() + "' AND COLUMN_NAME = '" + FieldName.ToSql() + "'", Connection) != 0;
		}

		[Obsolete]
		public static string SqlDate(DateTime dt)
		{
			return ToSql(dt);
		}

		public static string GetValueAsString(object oField)
		{
			// Null and DBNull both become an empty string, unlike GetScalarAsString, which returns
			// null.
			if (oField == null || oField == DBNull.Value)
				return "";
			return oField.ToString();
		}

		public static DateTime GetValueAsDateTime(object oField)
		{
			// Null, DBNull and unparseable strings give Defs.Null, and strings are parsed with the
			// current culture. A TimeSpan is added to DateTime's minimum value, so 90 minutes
			// becomes 01:30 on that first day. Any other type is cast and throws if it is not a
			// DateTime.
			if (oField == null || oField is DBNull)
				return (DateTime)Defs.Null;
			if (oField is string s)
			{
				if (DateTime.TryParse(s, out DateTime dt))
					return dt;
				return (DateTime)Defs.Null;
			}
			if (oField is TimeSpan ts)
				return new DateTime().AddMilliseconds(ts.TotalMilliseconds);
			return (DateTime)oField;
		}

		public static Color GetValueAsColor(object oField)
		{
			// Accepts a Color, an HTML color string read by ColorUti.FromHtml, or an int taken as
			// packed ARGB. Anything else, including null, gives the Defs.Null color.
			if (oField == null || oField is DBNull)
				return (Color)Defs.Null;
			if (oField is Color)
				return (Color)oField;
			if (oField is string)
				return ColorUti.FromHtml((string)oField);
			if (oField is int)
				return Color.FromArgb((int)oField);
			return (Color)Defs.Null;
		}

		public static int GetValueAsInt(object oField, int _default = 0)
		{
			// Each source type is converted explicitly because unboxing needs the exact type. A
			// double gets 0.1 added before truncation, so 2.95 becomes 3.05 and then 3, while 2.89
			// becomes 2. Decimals truncate, and unparseable strings give _default. Any other type
			// is unboxed as int and throws if it is not one.
			if (oField == null || oField is DBNull)
				return _default;
			if (oField is long)
				return (int)(long)oField;
			if (oField is double)
				return (int)((double)oField + 0.1);
			if (oField is decimal)
				return (int)(decimal)oField;
			if (oField is byte)
				return (byte)oField;
			if (oField is string)
			{
				int res;
				return int.TryParse((string)oField, out res) ? res : _default;
			}
			return (int)oField;
		}

		public static long GetValueAsLong(object oField, long _default = 0L)
		{
			// Uses the same rules as GetValueAsInt, widened to long, with int accepted directly.
			// Doubles still get the 0.1 nudge before truncation.
			if (oField == null || oField is DBNull)
				return _default;
			if (oField is int)
				return (int)oField;
			if (oField is long)
				return (long)oField;
			if (oField is double)
				return (long)((double)oField + 0.1);
			if (oField is decimal)
				return (long)(decimal)oField;
			if (oField is byte)
				return (byte)oField;
			if (oField is string)
			{
				long res;
				return long.TryParse((string)oField, out res) ? res : _default;
			}
			return (long)oField;
		}

		public static bool GetValueAsBool(object oField)
		{
			// Only a true bool, a non-zero int or the string "true" in any case gives true.
			// DBNull, "1", bytes and every other value give false.
			if (oField == null)
				return false;
			if (oField is bool)
				return (bool)oField;
			if (oField is int)
				return (int)oField != 0;
			if (oField is string)
				return string.Equals((string)oField, "true", StringComparison.InvariantCultureIgnoreCase);
			return false;
		}

		public static decimal GetValueAsDecimal(object oField)
		{
			// String input is parsed with the culture held in CultureUti.ciUSA, so its decimal and
			// group separators decide how text is read.
			return GetValueAsDecimal(CultureUti.ciUSA, oField, decimal.Zero);
		}

		public static decimal GetValueAsDecimal(CultureInfo ci, object oField, decimal _default = 0m)
		{
			// Numeric types are converted directly, and an Angle gives its deg value. Strings are
			// parsed with NumberStyles.Number in the given culture, which allows thousands
			// separators but not exponents. Anything else gives _default.
			if (oField == null || oField is DBNull)
				return _default;
			if (oField is decimal)
				return (decimal)oField;
			if (oField is double)
				return (decimal)(double)oField;
			if (oField is int)
				return (int)oField;
			if (oField is long)
				return (long)oField;
			if (oField is Angle)
				return MathUti.ToDecimal(((Angle)oField).deg);
			if (oField is string)
			{
				decimal res;
				return decimal.TryParse((string)oField, NumberStyles.Number, ci, out res) ? res : _default;
			}
			return _default;
		}

		public static double GetValueAsReal(object oField, double _default = 0d)
		{
			return GetValueAsReal(CultureUti.ciUSA, oField, _default);
		}

		public static double GetValueAsReal(CultureInfo ci, object oField, double _default = 0d)
		{
			// Also treats anything ReflectUti.IsNull reports as null as missing. Float, decimal,
			// int, long and Angle degrees are widened to double, and types not listed give
			// _default.
			if (oField == null || oField is DBNull || ReflectUti.IsNull(oField))
				return _default;
			if (oField is double)
				return (double)oField;
			if (oField is float)
				return (float)oField;
			if (oField is decimal)
				return (double)(decimal)oField;
			if (oField is int)
				return (int)oField;
			if (oField is long)
				return (long)oField;
			if (oField is Angle)
				return ((Angle)oField).deg;
			if (oField is string)
			{
				double res = 0d;
				double.TryParse((string)oField, NumberStyles.Number, ci, out res);
				return res;
			}
			return _default;
		}

		public static string ToSql(this string s)
		{
			// Escapes text for a single-quoted SQL literal by doubling the quotes, so it's becomes
			// it''s. The caller adds the surrounding quotes, and null becomes an empty string.
			if (s != null)
				return s.Replace("'", "''");
			return string.Empty;
		}

		public static string ToSql(this string s, int maxSize)
		{
			// Truncation through StringUti.Truncate happens before escaping, so the result can
			// exceed maxSize when quotes get doubled.
			return ToSql(StringUti.Truncate(s, maxSize));
		}

		public static string ToTrueSql(this string s, int MaxSize)
		{
			return ToTrueSql(StringUti.Truncate(s, MaxSize));
		}

		public static string ToTrueSql(this string s)
		{
			// Produces a complete literal: null becomes the keyword NULL, and any other value is
			// quoted, so it's becomes 'it''s'.
			if (s == null)
				return "NULL";
			return "'" + s.Replace("'", "''") + "'";
		}

		public static string ToID(this string s)
		{
			// Keeps letters and digits, turns separator characters such as spaces into underscores
			// and drops everything else, so "a b-c" becomes "a_bc". Null gives an empty string.
			string res = string.Empty;
			if (s == null)
				return res;
			foreach (char ch in s)
			{
				if (char.IsLetterOrDigit(ch))
					res += ch.ToString();
				else if (char.IsSeparator(ch))
					res += "_";
			}
			return res;
		}

		[Obsolete("Use dt.ToSql(Connection) insted")]
		public static string ToSql(this DateTime Value)
		{
			// Style 121 matches the yyyy-MM-dd HH:mm:ss.fff layout, so SQL Server reads the
			// literal the same way whatever the session's language or date format.
			return "CONVERT(DATETIME, '" + Value.ToString("yyyy-MM-dd HH:mm:ss.fff") + "', 121)";
		}

		public static string ToSql(this DateTime value, DbConnection connection)
		{
			// Hands the work to the provider helper so each provider can choose its own literal
			// form. A null connection throws, and so does a connection type without a registered
			// helper.
			if (connection == null)
				throw new Exception("Connessione non valida!");
			SqlHelper helper = ReflectUti.GetOrDefault<Type, SqlHelper>(helpers, connection.GetType(), null);
			if (helper == null)
				throw new Exception("Helper non trovato");
			return helper.ToSql(value, connection);
		}

		public static string ToSql(this decimal Value)
		{
			// The invariant culture always gives a dot as decimal separator, so 1234.5 stays
			// "1234.5" under any current culture.
			return Value.ToString(CultureInfo.InvariantCulture);
		}

		public static string GetPagingSql2(string TableName, string SortField, int RowStart, int RowCount, string Where)
		{
			// RowStart is 1-based and inclusive, so RowStart 11 with RowCount 10 gives "Row >= 11
			// AND Row <= 20". SortField and Where go in as given, while closing brackets in the
			// table name are doubled so the name stays inside [ ].
			string range = "Row >= " + RowStart.ToString() + " AND Row <= " + (RowStart + RowCount - 1).ToString();
			string table = (TableName ?? string.Empty).Replace("]", "]]");
			return "SELECT * FROM (SELECT ROW_NUMBER() OVER(ORDER BY " + SortField + ") AS Row, * FROM [" + table + "]"
				+ (StringUti.IsNull(Where) ? string.Empty : " WHERE " + Where)
				+ ") AS [" + table + "] WHERE " + range;
		}

		public static string GetPagingSql(string Tables, string Key, string Sort, int RowStart, int RowCount, string Fields, string Filter, string Group)
		{
			// Builds an EXEC of the sp_Paging stored procedure. Sort defaults to Key and Fields to
			// "*", and every string argument passes through ToSql, so a null Filter or Group
			// becomes ''. RowStart is sent as @PageNumber.
			return "EXEC sp_Paging @Tables = '" + Tables.ToSql()
				+ "', @PK = '" + Key.ToSql()
				+ "', @Sort = '" + (Sort ?? Key).ToSql()
				+ "', @PageNumber = " + RowStart.ToString()
				+ ", @PageSize = " + RowCount.ToString()
				+ ", @Fields = '" + (Fields ?? "*").ToSql()
				+ "', @Filter = '" + Filter.ToSql()
				+ "', @Group = '" + Group.ToSql()
				+ "'";
		}

		public static DbConnection ConnectSql(string Server, string Database, string Login, string Password)
		{
			// MultipleActiveResultSets is switched on so several readers can be open on the
			// connection at once. An empty Login chooses integrated security through
			// Trusted_Connection; otherwise SQL credentials are appended.
			string connectionString = "Data Source=" + Server + ";Initial Catalog=" + Database + ";MultipleActiveResultSets=True;";
			if (!string.IsNullOrEmpty(Login))
				connectionString = connectionString + "User ID=" + Login + ";Pwd=" + Password + ";";
			else
				connectionString += "Trusted_Connection=True";
			return ConnectSql(connectionString, int.MaxValue);
		}

		[Obsolete("Use ConnectSql(string ConnectionString)")]
		public static DbConnection ConnectSql(string ConnectionString, string Database)
		{
			return ConnectSql(ConnectionString, int.MaxValue);
		}

		public static DbConnection ConnectSql(string ConnectionString, int timeOut = int.MaxValue)
		{
			SqlConnection conn = new SqlConnection();
			try
			{
				conn.ConnectionString = ConnectionString;
				// Connection Timeout is appended only when Defs.IsNull does not treat timeOut as
				// null. If opening fails, the error is logged, the connection is closed and null
				// is returned instead of an exception, so callers have to check the result.
				if (!Defs.IsNull(timeOut))
					conn.ConnectionString = conn.ConnectionString + ";Connection Timeout=" + timeOut.ToString();
				conn.Open();
			}
			catch (Exception ex)
			{
				Debug.Error((DebugStart)("Errore di connessione a: " + conn.DataSource + " - " + Debug.Format(ex)));
				if (conn != null)
				{
					try { conn.Close(); }
					catch { }
					conn = null;
				}
			}
			return conn;
		}

		[Obsolete("Use ConnectSql(string ConnectionString)")]
		public static DbConnection MSSqlConnect(string ConnectionString)
		{
			return ConnectSql(ConnectionString, int.MaxValue);
		}

		public static string GenNumericCode(string tableName, string fieldName, int length, DbConnection connection, int blockSize = 3)
		{
			// Draws random codes until no row holds the code in fieldName, using a SELECT Id
			// lookup where 0 means no row. Every (blockSize+1)-th character is a dash, so length 7
			// with blockSize 3 gives the pattern ddd-ddd.
			string code;
			bool exists;
			do
			{
				code = string.Empty;
				int count = length - code.Length;
				for (int i = 0; i < count; i++)
				{
					char ch;
					if ((i + 1) % (blockSize + 1) == 0)
						ch = '-';
					else
					{
						int r = SirioUti.rand.Next(0, 9);
						if (r < 9)
							ch = (char)('1' + r);
						else
							ch = (char)('A' + (r - 9));
						if (ch >= 'O')
							ch++;
					}
					code += ch.ToString();
				}
				exists = GetScalarAsInt("SELECT Id FROM [" + tableName + "] WHERE [" + fieldName + "]='" + code.ToSql() + "'", connection) != 0;
			} while (exists);
			return code;
		}

		public static string GenCode(string tableName, string fieldName, string prefix, int length, DbConnection connection, int blockSize = 3)
		{
			string code;
			bool exists;
			do
			{
				// Same retry loop as GenNumericCode, but each candidate comes from
				// StringUti.GenCode with the given prefix, length and block size.
				code = StringUti.GenCode(prefix, length, blockSize, false);
				exists = GetScalarAsInt("SELECT Id FROM [" + tableName + "] WHERE [" + fieldName + "]='" + code.ToSql() + "'", connection) != 0;
			} while (exists);
			return code;
		}

		public static string Replace(this string _s, string Table, RecordInterface ri)
		{
			int start = 0;
			// Fills {{Table_Field}} and {{Table.Field}} placeholders from the current record.
			// URL-encoded braces are decoded first so templates that passed through URL encoding
			// still match.
			string res = _s.Replace("%7B%7B", "{{").Replace("%7D%7D", "}}");
			while (true)
			{
				start = res.IndexOf("{{", start);
				if (start < 0)
					break;
				int end = res.IndexOf("}}", start);
				if (end < 0)
					break;
				string tag = res.Substring(start, end - start + 2);
				string field = tag.Substring(2, tag.Length - 4);
				// A tag for another table is skipped by moving past its closing braces, and a tag
				// with no closing braces ends the scan.
				if (field.StartsWith(Table + "_") || field.StartsWith(Table + "."))
				{
					string format = null;
					// An optional "|format" suffix is applied only to DateTime values;
					// {{Order.Date|yyyy}}, for instance, yields just the year. Other values use
					// ToString, and null becomes empty text.
					int pos = field.IndexOf('|');
					if (pos >= 0)
					{
						format = field.Substring(pos + 1);
						field = field.Substring(0, pos);
					}
					string name = field.Substring(Table.Length + 1);
					object value = ri.GetField(name);
					string text = value != null ? value.ToString() : string.Empty;
					if (value != null)
						if (!StringUti.IsNull(format) && value is DateTime)
							text = ((DateTime)value).ToString(format);
					// string.Replace substitutes every occurrence of the same tag at once. start
					// then moves past the inserted text so braces inside a value are not expanded
					// again.
					res = res.Replace(tag, text);
					start += text.Length;
				}
				else
					start = end + 2;
			}
			return res;
		}

		#endregion

		/// <summary>
		/// Restituisce la tabella relativa al database.table indicato<br />
		/// La tabella tiene intatte le informazioni di DataSchemaTable
		/// </summary>
		/// <param name="Select">Comando SQL</param>
		/// <param name="Connection"></param>
		/// <returns>Datatable relativa</returns>
		public static DataTable GetTable(string Select, DbConnection Connection)
		{
			// Names the resulting DataTable "Table".
			return GetTable(Select, "Table", Connection);
		}

		/// <summary>
		/// Restituisce la tabella relativa al database.table indicato<br />
		/// La tabella tiene intatte le informazioni di DataSchemaTable
		/// </summary>
		/// <param name="Select">Comando SQL</param>
		/// <param name="TableName">Nome da assegnare alla tabella SQL se Null viene assegnato il valore di default "Table"</param>
		/// <param name="Connection"></param>
		/// <returns>Datatable relativa</returns>
		public static DataTable GetTable(string Select, string TableName, DbConnection Connection)
		{
			var DTable = new DataTable();
			DTable.TableName = TableName;

			// Fills the table with rows through the provider adapter inside the connection's
			// ambient transaction. The adapter is disposed even when Fill throws.
			DbDataAdapter DA = DataAdapterFromConnection(Select, Connection);

			try
			{
				DA.SelectCommand.Transaction = Transaction.GetTransaction(Connection);
				int NRows = DA.Fill(DTable);
			}
			finally
			{
				if (DA != null) DA.Dispose();
			}

			return DTable;
		}

		/// <summary>
		/// Restituisce la tabella relativa al dataadapter indicato popolato e completamente valorizzato per aggiornamento<br />
		/// La tabella tiene intatte le informazioni di ColumnDataSchema
		/// </summary>
		/// <param name="TableName">Nome della tabella</param>
		/// <param name="Connection"></param>
		/// <returns>Datatable relativa</returns>
		public static DataTable GetTableSchema(string TableName, DbConnection Connection)
		{
			// A null SQL makes GetTableSchema build a SELECT * over the bracketed table name.
			return GetTableSchema(TableName, null, Connection);
		}

		public static DataTable ReadTableSchema(this DbConnection connection, string tableName, string sql = null)
		{
			// Without sql it uses an unbracketed SELECT * over tableName. The transaction is
			// cleared after FillSchema, so the length queries below run through GetScalar, which
			// attaches the ambient transaction itself.
			string sql1 = sql ?? "SELECT * FROM " + tableName;
			using (DbDataAdapter DA = DataAdapterFromConnection(sql1, connection))
			{
				var DTable = new DataTable(tableName);
				DA.SelectCommand.Transaction = Transaction.GetTransaction(connection);
				try
				{
					DataTable schema = DA.FillSchema(DTable, SchemaType.Source);
					DA.SelectCommand.Transaction = null;
					// lunghezze per determinati campi
					if (connection.GetType() == typeof(SqlConnection) && tableName != null)
					{
						// lunghezze usando le colonne
						// .MaxLength non funziona per Text o NText
						foreach (DataColumn dc in DTable.Columns)
							if (dc.DataType == typeof(string))
							{
								// Runs one INFORMATION_SCHEMA query per string column. Lengths of
								// 0 or less, such as -1 for max types, keep the adapter's
								// MaxLength. Any exception in this block makes the method return
								// null.
								string sql2 = "SELECT CHARACTER_MAXIMUM_LENGTH FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME='" + tableName.ToSql() + "' AND COLUMN_NAME='" + dc.ColumnName.ToSql() + "'";
								int iLength = GetScalarAsInt(sql2, connection);
								if (iLength > 0)
									dc.MaxLength = iLength;
							}
					}
				}
				catch { return null; }
				return DTable;
			}
		}

		/// <summary>
		/// Restituisce la tabella relativa al dataadapter indicato popolato e completamente valorizzato per aggiornamento<br />
		/// La tabella tiene intatte le informazioni di ColumnDataSchema
		/// </summary>
		/// <param name="TableName">Nome della tabella</param>
		/// <param name="Sql">Comando SQL</param>
		/// <param name="Connection"></param>
		/// <returns>Datatable relativa</returns>
		public static DataTable GetTableSchema(string TableName, string Sql, DbConnection Connection)
		{
			DataTable DTable = null;

			// Gli schema di interi database possono essere anche 30+ Mb
			if (Sql.IsNull()) { Sql = "SELECT * FROM " + SurroundField(TableName, Connection); }
			// The key is database name plus SQL text, so the same table in two databases gets
			// separate entries. A null TableName is derived from the SQL through SqlTable, which
			// can itself return null for joins or views.
			string sKey = Connection.Database + " " + Sql;
			if (TableName == null) { TableName = SqlTable(Sql, Connection); }
			// Lookup and fill both happen inside ApplicationManager.Wait(). A null stored after a
			// failed read is found on the next call and triggers a new ReadTableSchema, so failed
			// reads are retried.
			using (ApplicationManager.Wait())
			{
				if (schemaCache.ContainsKey(sKey))
					DTable = schemaCache[sKey];
				if (DTable == null)
				{
					DTable = ReadTableSchema(Connection, TableName, Sql);
					schemaCache[sKey] = DTable;
				}
			}
			return DTable;
		}


		#region Add / delete / update

		/// <summary>
		/// Aggiunge riga alla tabella indicata con i dati del record selezionato. Il record deve essere trovato in caso contrario non viene aggiornata la tabella
		/// </summary>
		/// <param name="dt">Tabella su cui ripristinare la replica</param>
		/// <param name="TableName">Nome della tabella in cui cercare il record</param>
		/// <param name="Id">Id del record</param>
		public static void AddRow(DataTable dt, string TableName, int Id, DbConnection Connection)
		{
			// Expects the table to have an Id column, and adds nothing when no record matches.
			using (var ri = new RecordInterface("SELECT * FROM " + SurroundField(TableName, Connection) + " WHERE Id=" + Id.ToString(), Connection))
			{
				if (ri.Eof == false)
					AddRow(dt, ri);
			}
		}

		/// <summary>
		/// Aggiorna riga alla tabella indicata con i dati del record selezionato. Il record deve essere trovato e trovata una riga corrispondente in caso contrario non viene aggiornata la tabella
		/// </summary>
		/// <param name="dt">Tabella su cui ripristinare la replica</param>
		/// <param name="TableName">Nome della tabella in cui cercare il record</param>
		/// <param name="Id">Id del record</param>
		public static void UpdateRow(DataTable dt, string TableName, int Id, DbConnection Connection)
		{
			using (var ri = new RecordInterface("SELECT * FROM " + SurroundField(TableName, Connection) + " WHERE Id=" + Id.ToString(), Connection))
			{
				if (ri.Eof == false)
				{
					UpdateRow(dt, ri);
				}
			}
		}

		/// <summary>
		/// Aggiunge riga alla tabella indicata con i dati del record indicato. I campi devono essere presenti fra le colonne della Tabella, per tutti gli altri campi non li considera e non solleva eccezioni
		/// </summary>
		/// <param name="dt">Tabella per cui aggiungere la riga</param>
		/// <param name="ri">RecordInterface dal quale prendere i dati per la riga</param>
		public static void AddRow(DataTable dt, RecordInterface ri)
		{
			// Copies only fields whose names exist as columns; IndexOf ignores case when there is
			// no exact match. Extra fields are ignored, and columns with no matching field keep
			// their defaults.
			var dr = dt.NewRow();
			for (int i = 0; i < ri.FieldCount; i++)
			{
				string FieldName = ri.GetFieldName(i);
				int iCol = dt.Columns.IndexOf(FieldName);
				if (iCol >= 0)
					dr[iCol] = ri.GetField(i);
			}
			dt.Rows.Add(dr);
		}

		/// <summary>
		/// Aggiorna la riga indicata dal campo Id e con il valore indicato con i dati del record del recordset
		/// </summary>
		/// <param name="dt">Tabella per cui aggiornare la riga</param>
		/// <param name="ri">RecordInterface dal quale prendere i dati per la riga</param>
		public static bool UpdateRow(DataTable dt, RecordInterface ri)
		{
			// Matches on the first column of each row, not on a column named Id, and updates only
			// the first match. Returns false when no row matches.
			int Id = ri.GetInt("Id");
			foreach (DataRow dr in dt.Rows)
			{
				if (SqlUti.GetValueAsInt(dr[0], 0) == Id)
				{
					for (int i = 0; i < ri.FieldCount; i++)
					{
						string FieldName = ri.GetFieldName(i);
						int iCol = dt.Columns.IndexOf(FieldName);
						if (iCol >= 0)
							dr[iCol] = ri.GetField(i);
					}
					return true;
				}
			}
			return false;
		}

		public static bool DeleteRow(DataTable dt, int Id)
		{
			foreach (DataRow dr in dt.Rows)
				if (SqlUti.GetValueAsInt(dr[0], 0) == Id)
				{
					// AcceptChanges right after Delete detaches the row instead of leaving it in
					// the Deleted state, so a later adapter Update sends no DELETE for it.
					// Returning at once also stops the enumeration of the changed collection.
					dr.Delete();
					dr.AcceptChanges();
					return true;
				}
			return false;
		}

		#endregion

		/// <summary>
		/// The parameter type comes from ConvertToDbType. On a cache hit, size, precision and scale
		/// are copied from the stored template. On a miss, string size comes from MaxLength and
		/// decimals read precision and scale from INFORMATION_SCHEMA, and only that decimal case is
		/// cached.
		/// </summary>
		static SqlParameter fnParameter(string TableName, DataColumn Column, DbConnection Connection)
		{
			var P = new SqlParameter(Column.ColumnName, GetSqlDbType(Column));
			string sKey = TableName + "," + Column.ColumnName;
			if (parameterCache.ContainsKey(sKey))
			{
				SqlParameter par = parameterCache[sKey];
				P.Size = par.Size;
				P.Precision = par.Precision;
				P.Scale = par.Scale;
				return P;
			}
			else
			{
				if (Column.MaxLength > 0)
					P.Size = Column.MaxLength;
				else if (Column.DataType == typeof(decimal))
				{
					using (var ri = new RecordInterface("SELECT DATA_TYPE, NUMERIC_PRECISION, NUMERIC_SCALE FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME='" + TableName.ToSql() + "' AND COLUMN_NAME='" + Column.ColumnName.ToSql() + "'", Connection))
					{
						// NUMERIC_PRECISION and NUMERIC_SCALE are narrowed to byte, the type of
						// SqlParameter's Precision and Scale.
						P.Precision = (byte)ri.GetInt("NUMERIC_PRECISION");
						P.Scale = (byte)ri.GetInt("NUMERIC_SCALE");
						parameterCache[sKey] = P;
					}
				}
				return P;
			}
		}

		/// <summary>
		/// Aggiunge un parametro al comando indicato
		/// </summary>
		/// <param name="command">Comando</param>
		/// <param name="column">Colonna</param>
		/// <param name="value">Valore</param>
		public static void AddParameter(DbCommand command, DataColumn column, object value)
		{
			// A string longer than the column's MaxLength throws an exception that names the
			// column and the table.
			if (column.MaxLength > 0)
			{
				if (column.DataType == typeof(string))
				{
					if ((value as string).IsNull() == false)
						if ((value as string).Length > column.MaxLength)
							throw new Exception("Campo [" + column.ColumnName + "]: il valore e' piu' lungo della lunghezza massima!! Tabella: " + column.Table.TableName);
				}
			}

			// A Color is stored according to the column type: packed ARGB for int columns, HTML
			// hex text for string columns. For any other column type it is passed through
			// unchanged.
			if (value is Color c)
			{
				if (value is Color)
					if (column.DataType == typeof(int))
						value = c.ToArgb();
				if (value is Color)
					if (column.DataType == typeof(string))
						value = ColorUti.ToHtmlHex(c);
			}
			DbParameter a;
			Type tConnection = command.Connection.GetType();
			if (helpers.ContainsKey(tConnection))
			{
				// The provider helper builds the parameter. Values that ReflectUti.IsNull treats
				// as null are then replaced by DBNull, and a connection type without a helper
				// throws.
				a = helpers[tConnection].GetParameter(column, value, command.Connection);

				if (column.MaxLength > 0)
					a.Size = column.MaxLength;

				if (value != null)
					if (ReflectUti.IsNull(value))
						a.Value = DBNull.Value;
			}
			else
				throw new Exception("DbConnection non gestita da oggetto AssistantHelper per SqlQu.AddParameter");

			int pi = command.Parameters.Add(a);
		}

		#region Campi

		public static string SurroundField(string Field, DbConnection Connection)
		{
			// Always wraps the name in square brackets; the connection argument is not used.
			return "["+Field+"]";
		}

		public static SqlDbType GetSqlDbType(this DataColumn dc)
		{
			return ConvertToDbType(dc.DataType);
		}

		public static SqlDbType ConvertToDbType(Type t)
		{
			// Built on first use. A type not in the table gives a null lookup whose unboxing
			// throws, and the catch turns that into SqlDbType.Variant. Single and Double both map
			// to Float.
			if (sqlDbTypes == null)
			{
				sqlDbTypes = new System.Collections.Hashtable();
				sqlDbTypes.Add(typeof(System.Boolean), SqlDbType.Bit);
				sqlDbTypes.Add(typeof(System.Int16), SqlDbType.SmallInt);
				sqlDbTypes.Add(typeof(System.Int32), SqlDbType.Int);
				sqlDbTypes.Add(typeof(System.Int64), SqlDbType.BigInt);
				sqlDbTypes.Add(typeof(System.Single), SqlDbType.Float);
				sqlDbTypes.Add(typeof(System.Double), SqlDbType.Float);
				sqlDbTypes.Add(typeof(System.Decimal), SqlDbType.Decimal);
				sqlDbTypes.Add(typeof(System.String), SqlDbType.NVarChar);
				sqlDbTypes.Add(typeof(System.DateTime), SqlDbType.DateTime);
				sqlDbTypes.Add(typeof(byte[]), SqlDbType.VarBinary);
				sqlDbTypes.Add(typeof(System.Guid), SqlDbType.UniqueIdentifier);
			}
			try { return (SqlDbType)sqlDbTypes[t]; } catch { return SqlDbType.Variant; }
		}

		#endregion

		#region ConnectSQL

		public static bool IsActive(this DbConnection Connection)
		{
			try
			{
				// Runs a trivial scalar query, and any exception, such as one from a closed
				// connection, counts as inactive.
				int res = GetScalarAsInt("SELECT CAST(1 AS int)", Connection);
				return true;
			}
			catch { return false; }
		}

		public static void CloseSecure(this DbConnection Connection)
		{
			// Does nothing on a closed connection, and errors from Close are swallowed.
			if (Connection.State == ConnectionState.Closed) return;
			try { Connection.Close(); }
			catch { }
		}

		/// <summary>
		/// Converte l'oggetto in base al Type indicato. Oggetto passato può essere di qualsiasi tipo primitivo
		/// </summary>
		/// <param name="o">Object</param>
		/// <param name="t">Type</param>
		/// <returns>Object</returns>
		public static object Convert(object o, Type t)
		{
			// Double and float go through GetValueAsDecimal, so strings are read with that
			// method's culture. Enums are parsed from the value's ToString, so an int 2 becomes
			// "2" and maps to the member whose value is 2. Unsupported target types throw.
			if (t == typeof(bool))
				return GetValueAsBool(o);
			if (t == typeof(int))
				return GetValueAsInt(o, 0);
			if (t == typeof(double))
				return (double)GetValueAsDecimal(o);
			if (t == typeof(float))
				return (float)GetValueAsDecimal(o);
			if (t == typeof(decimal))
				return GetValueAsDecimal(o);
			if (t == typeof(string))
				return GetValueAsString(o);
			if (t == typeof(DateTime))
				return GetValueAsDateTime(o);
			if (t == typeof(byte))
				return (byte)GetValueAsInt(o, 0);
			if (t.IsEnum)
				return Enum.Parse(t, o.ToString());
			throw new Exception("Type non gestito : " + t.Name);
		}

		/// <summary>
		/// Restituisce un record relativo all'sql passato come dictionary {FieldName => FieldValue}
		/// </summary>
		/// <param name="Sql">Sql da eseguire percorrendone un solo record</param>
		/// <param name="Connection">Connessione</param>
		/// <returns>Dictionary</returns>
		public static Dictionary<string, object> GetRecord(string Sql, DbConnection Connection)
		{
			// Reads only the first record and returns null when there are no rows. When column
			// names repeat, the last value wins.
			using (var ri = new RecordInterface(Sql, Connection))
			{
				if (ri.Eof)
					return null;
				var res = new Dictionary<string, object>();
				for (int i = 0; i < ri.FieldCount; i++)
					res[ri.GetFieldName(i)] = ri.GetField(i);
				return res;
			}
		}

		public static bool HasCache(string Key)
		{
			return cache.ContainsKey(Key);
		}

		public static resultType GetCache<resultType>(string Key)
		{
			// A missing key gives default(resultType). A stored object of a different type throws
			// InvalidCastException.
			if (cache.ContainsKey(Key))
				return (resultType)cache[Key];
			return default(resultType);
		}

		public static resultType SetCache<resultType>(string Key, resultType value)
		{
			// Overwrites any existing entry and returns the value, so callers can cache and assign
			// in one expression.
			cache[Key] = value;
			return value;
		}

		/// <summary>
		/// Restituisce un record relativo all'sql passato come dictionary {FieldName => FieldValue}
		/// </summary>
		/// <param name="sql">Sql da eseguire percorrendone un solo record</param>
		/// <param name="Connection">Connessione</param>
		/// <returns>Dictionary</returns>
		public static Dictionary<string, object> GetRecord(this DbConnection Connection, string sql)
		{
			// Extension form of GetRecord with the same behaviour: only the first row, null when
			// there are no rows.
			using (var ri = new RecordInterface(sql, Connection))
			{
				if (ri.Eof)
					return null;
				var res = new Dictionary<string, object>();
				for (int i = 0; i < ri.FieldCount; i++)
					res[ri.GetFieldName(i)] = ri.GetField(i);
				return res;
			}
		}

		/// <summary>
		/// Restituisce l'insieme dei record relativo all'sql indicato. Ogni record è un oggetto {FieldName => FieldValue}
		/// </summary>
		/// <param name="sql">Sql</param>
		/// <param name="connection">Connessione</param>
		/// <returns>Enumerazione dei record</returns>
		public static IEnumerable<object> GetRecords(this DbConnection connection, string sql)
		{
			// Deferred: each row becomes an ElasticObject with one entry per field. The reader
			// stays open until enumeration finishes or is abandoned.
			using (var ri = new RecordInterface(sql, connection))
			foreach(var v in ri)
			{
				var res = new ElasticObject();
				for (int i = 0; i < ri.FieldCount; i++)
					res.Add(ri.GetFieldName(i), ri.GetField(i));
				yield return res;
			}
		}

		/// <summary>
		/// Determina se la DataTable passata contiene un fieldName dato.<br/>
		/// Utile perchè le colonne Like_name e Name sono equivalenti ( Like_name==Name )<br/>
		/// È la versione di Contains che fa differenza fra maiuscole e minuscole
		/// </summary>
		/// <param name="columns"></param>
		/// <param name="fieldName"></param>
		/// <param name="caseSensitive"></param>
		/// <returns></returns>
		public static bool Contains(this DataColumnCollection columns, string fieldName, bool caseSensitive)
		{
			// DataColumnCollection.Contains and its indexer ignore case, so the ColumnName
			// comparison is what makes the check case-sensitive; "name" against column "Name"
			// gives false when caseSensitive is true.
			if (!columns.Contains(fieldName))
				return false;
			DataColumn cl = columns[fieldName];
			if (cl == null)
				return false;
			if (caseSensitive)
				if (cl.ColumnName != fieldName)
					return false;
			return true;
		}

		/// <summary>
		/// Controlla lo stato della connessione e la riapre in caso si sia persa in automatico
		/// </summary>
		/// <param name="connection"></param>
		public static void Check(this DbConnection connection)
		{
			// Only Closed or Broken connections are reopened; any other state returns at once. The
			// Close call resets a broken connection before Open.
			if (connection.State != ConnectionState.Closed && connection.State != ConnectionState.Broken)
				return;
			try { connection.Close(); } catch { }
			connection.Open();
		}

		#endregion


		/// <summary>
		/// Carica nell'oggetto passato i parametri serializzati del record indicato dalla tabella indicata
		/// </summary>
		/// <param name="tableName">Nome della tabella</param>
		/// <param name="obj">L'oggetto da caricare</param>
		/// <param name="connection">Connessione</param>
		/// <param name="vScale">Dictionary con oggetto Valore=>Scalatura del valore</param>
		public static void LoadFromDb(string tableName, object obj, DbConnection connection, int id, Dictionary<object, double> vScale = null)
		{
			// A null object or an id of 0 loads nothing, and a missing row leaves the object
			// unchanged.
			if (obj == null) return;
			var schema = GetTableSchema(tableName, connection);
			if (id == 0) return;

			using (var ri = new RecordInterface("SELECT * FROM [" + tableName + "] WHERE Id=" + id.ToString(), connection))
			{
				if (ri.Eof)
					return;
				LoadFromDb(ri, obj, schema, null, vScale);
			}
		}

		/// <summary>
		/// Caricamento da DB
		/// </summary>
		private static void LoadFromDb(RecordInterface ri, object obj, DataTable dt, string nameForRef, Dictionary<object, double> vScale = null)
		{
			if (obj == null) return;
			// Walks the fields that carry Name, Serialize or Visible attributes. Column names come
			// from ReflectUti.Name with the nameForRef prefix, so nested objects map to prefixed
			// columns.
			foreach (var mm in ReflectUti.EnumFields(obj.GetType(), AllFields, false))
			{
				if (mm.HasAttribute<NameAttribute>() || mm.HasAttribute<SerializeAttribute>() || mm.HasAttribute<VisibleAttribute>())
				{
					string fname = ReflectUti.Name(mm, nameForRef, true, false);
					if (ri.FieldExists(fname))
					{
						object v1 = ri.GetField(fname);
						// The Id column is assigned as read. Null or DBNull values elsewhere leave
						// the field unchanged. Other values are turned into Color when the field
						// is a Color, scaled when assignable to the field type, and otherwise the
						// field is set to null.
						if (fname.Equals("Id", StringComparison.CurrentCultureIgnoreCase))
							DataInterfaceBase<BuilderContext.DriveLayout>.Record.SetValue(mm, obj, v1);
						else
						{
							object v2 = v1;
							if (v2 != null && v2 != DBNull.Value)
							{
								if (mm.FieldType() == typeof(Color))
									v2 = GetValueAsColor(v2);
								object v3 = mm.FieldType().IsAssignableFrom(v2.GetType()) ? MathUti.ScaleValue(v2, mm.Attribute<ScaleAttribute>(), vScale, true) : null;
								DataInterfaceBase<BuilderContext.DriveLayout>.Record.SetValue(mm, obj, v3);
							}
						}
					}
					else if (!DataInterfaceBase<BuilderContext.DriveLayout>.IsSupported(mm.FieldType()))
					{
						// A field with no matching column whose type the record layer cannot hold
						// is loaded recursively, but only when it is marked Serialize. The nested
						// instance must already exist, because a null target returns at once.
						if (mm.HasAttribute<SerializeAttribute>())
							LoadFromDb(ri, mm.GetValue(obj), dt, fname, vScale);
					}
				}
			}
		}

		/// <summary>
		/// Salva nella tabella indicata i campi serializzati dell'oggetto indicato (solo i valori non nulli)
		/// </summary>
		/// <param name="tableName">Nome della tabella</param>
		/// <param name="obj">L'oggetto da salvare</param>
		/// <param name="id">Se diverso da 0 viene effettyata una Update, se 0 viene effettuata una Insert</param>
		/// <param name="vScale">Dictionary con oggetto Valore=>Scalatura del valore</param>
		public static int SaveOnDb(string tableName, object obj, DbConnection connection, int id = 0, Dictionary<object, double> vScale = null, bool preferSerialize = false)
		{
			// A null object returns the given id unchanged. When id is 0 or null per Defs, the
			// object's own identity field value replaces it, so an object that already carries an
			// id updates that row.
			if (obj == null) return id;
			var schema = GetTableSchema(tableName, connection);
			var idf = schema.IdentityField();

			// id da campo identity
			if (!idf.IsNull())
			if (id == 0 || Defs.IsNull(id))
				id = ReflectUti.GetValue<int>(obj, idf, AllFields);

			// SELECT Upsert
			using (var qu = new BuilderContext(tableName, connection))
			{
				// A new record from BuilderContext is filled with the mapped fields and saved with
				// rs.Save(id, false), and its result is returned as the row id.
				var rs = qu.GetRecord((object)null, false);
				// recupero campi scrittura via query
				SaveOnDb(rs, obj, schema, null, vScale, preferSerialize);
				// upsert
				return rs.Save(id, false);
			}
		}

		/// <summary>
		/// Salvataggio su DB
		/// </summary>
		private static void SaveOnDb(DataInterfaceBase<BuilderContext.DriveLayout>.Record rs, object obj, DataTable dt, string nameForRef = null, Dictionary<object, double> vScale = null, bool preferSerialize = false)
		{
			if (obj == null) return;
			foreach (var mm in ReflectUti.EnumFields(obj.GetType(), AllFields, false))
			{
				if (mm.HasAttribute<NameAttribute>() || mm.HasAttribute<SerializeAttribute>() || mm.HasAttribute<VisibleAttribute>())
				{
					var fname = ReflectUti.Name(mm, nameForRef, true, preferSerialize);
					// Id is never written here, because it is passed to Save on its own. Members
					// marked NoSerialize skip the direct-write branch.
					if (fname.Equals("Id", StringComparison.CurrentCultureIgnoreCase)) continue;
					if (!mm.HasAttribute<NoSerializeAttribute>())
						if (DataInterfaceBase<BuilderContext.DriveLayout>.IsSupported(mm.FieldType()))
						{
							// Invisible members and names missing from the schema are skipped. A
							// null value is written as null, so saving clears that column instead
							// of leaving it as it was.
							if ((mm.HasAttribute<VisibleAttribute>() && !mm.Attribute<VisibleAttribute>().visible) || !dt.Columns.Contains(fname))
								continue;
							var v1 = mm.GetValue(obj);
							if (!ReflectUti.IsNull(v1))
							{
								var v2 = MathUti.ScaleValue(v1, mm.Attribute<ScaleAttribute>(), vScale, false);
								var sa = mm.Attribute<SerializeAttribute>();
								if (sa != null)
								{
									// When Serialize gives a decimals count, the scaled value is
									// rounded to the number of decimals that ScaleDecimals derives
									// from it.
									if (!ReflectUti.IsNull(sa.decimals))
										v2 = MathUti.Round(GetValueAsDecimal(v2), MathUti.ScaleDecimals(sa.decimals.Value, mm.Attribute<ScaleAttribute>(), vScale, false));
								}
								rs[fname] = v2;
								continue;
							}
							rs[fname] = null;
							continue;
						}

					if (!DataInterfaceBase<BuilderContext.DriveLayout>.IsSupported(mm.FieldType()))
						if (mm.HasAttribute<SerializeAttribute>())
							SaveOnDb(rs, mm.GetValue(obj), dt, fname, vScale, false);
				}
			}
		}

		/// <summary>
		/// Determina il nome della connessione sulla base del tipo di connessione
		/// </summary>
		/// <param name="connection"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		public static string Enclose(this DbConnection connection, string name)
		{
			// Returns null for a connection type without a helper.
			Type ConnectionType = connection.GetType();
			if (helpers.ContainsKey(ConnectionType))
				return helpers[ConnectionType].Enclose(name);
			return null;
		}

		public static T GetObject<T>(this DbConnection connection, string tableName, int id) where T : class
		{
			var schema = GetTableSchema(tableName, connection);
			// The table name goes in as given, while the string-where overload brackets it. The
			// key column comes from IdentityField.
			return GetObject<T>(connection, string.Format("SELECT * FROM {0} WHERE {1}={2} ", tableName, schema.IdentityField(), id));
		}

		public static T GetObject<T>(this DbConnection connection, string tableName, string where) where T : class
		{
			return GetObject<T>(connection, "SELECT * FROM [" + tableName + "]" + (!where.IsNull() ? " WHERE " + where : null));
		}

		public static T GetObject<T>(this DbConnection connection, string sql) where T : class
		{
			// Uses only the first row. After mapping, IAfterLoadDb.OnAfterLoad runs if
			// implemented, otherwise ISerializable_AfterLoad.OnAfterLoad, never both. Returns null
			// when there is no row.
			using (var ri = new RecordInterface(sql, connection))
				foreach(var r in ri)
				{
					var res = (T)ReflectUti.Create(typeof(T));
					r.GetRecord(res, true);

					if (res is IAfterLoadDb db)
						db.OnAfterLoad();
					else if (res is ISerializable_AfterLoad sa)
						sa.OnAfterLoad();

					return res;
				}
			return null;
		}

		public static bool GetObject<T>(this DbConnection connection, string tableName, int id, T obj) where T : class
		{
			var schema = GetTableSchema(tableName, connection);
			return GetObject<T>(connection, string.Format("SELECT * FROM {0} WHERE {1}={2} ", tableName, schema.IdentityField(), id), obj);
		}

		public static bool GetObject<T>(this DbConnection connection, string tableName, string where, T obj) where T : class
		{
			return GetObject<T>(connection, "SELECT * FROM [" + tableName + "]" + (!where.IsNull() ? " WHERE " + where : null), obj);
		}

		public static bool GetObject<T>(this DbConnection connection, string sql, T o) where T : class
		{
			using (var ri = new RecordInterface(sql, connection))
				foreach(var r in ri)
				{ 
					// Fills the caller's own instance instead of creating one, and returns true
					// when a row was found. With no row the object is left untouched.
					r.GetRecord(o, true);

					if (o is IAfterLoadDb db)
						db.OnAfterLoad();
					else if (o is ISerializable_AfterLoad sa)
						sa.OnAfterLoad();

					return true;
				}
			return false;
		}

		public static IEnumerable<T> GetObjects<T>(this DbConnection connection, string table, string @where)
		{
			// The table name goes in as given, without brackets, and a where clause that IsNull
			// reports as empty adds no filter.
			return GetObjects<T>(connection, "SELECT * FROM " + table + " " + (!where.IsNull() ? "WHERE " + where : ""));
		}

		/// <summary>
		/// Un oggetto per ogni record dell'sql indicato
		/// </summary>
		public static IEnumerable<T> GetObjects<T>(this DbConnection connection, string sql)
		{
			// Deferred like GetRecords: one new instance per row, with the same after-load hook
			// order as GetObject.
			using (var ri = new RecordInterface(sql, connection))
				foreach (var r in ri)
				{
					var res = (T)ReflectUti.Create(typeof(T));
					r.GetRecord(res, true);
					if (res is IAfterLoadDb db)
						db.OnAfterLoad();
					else if (res is ISerializable_AfterLoad sa)
						sa.OnAfterLoad();
					yield return res;
				}
		}

		/// <summary>
		/// Determina se il nome indicato e' una vista
		/// </summary>
		public static bool IsView(string name, DbConnection connection)
		{
			using (var c = connection.CreateCommand())
			{
				var p = c.CreateParameter();
				// The name is passed as a parameter, using the provider's marker from fnSql. The
				// result is true when any INFORMATION_SCHEMA.VIEWS row matches.
				p.ParameterName = fnSql("name", connection);
				p.Value = name;
				c.Parameters.Add(p);
				c.CommandText = "SELECT COUNT(*) FROM INFORMATION_SCHEMA.VIEWS WHERE TABLE_NAME=" + p.ParameterName;
				c.Transaction = Transaction.GetTransaction(connection);
				return GetValueAsInt(c.ExecuteScalar(), 0) != 0;
			}
		}

		/// <summary>
		/// Trasforma una lista di interi int in una stringa per le query utilizzabile da un sql query
		/// </summary>
		/// <param name="ids"></param>
		/// <returns></returns>
		public static string IdListToSql(this IEnumerable<int> ids)
		{
			// Builds a comma list such as "3,5,8". An empty sequence gives "0" so an IN (...)
			// clause stays valid SQL.
			string sList = null;
			foreach (int id in ids)
			{
				if (sList != null)
					sList += ",";
				sList += id.ToString();
			}
			if (sList.IsNull())
				sList = "0";
			return sList;
		}

		/// <summary>
		/// Nome del parametro sql relativo al campo indicato
		/// </summary>
		internal static string fnSql(string field, DbConnection connection)
		{
			// Gives a named @field marker for SQL Server and a positional "?" for any other
			// provider.
			string res = "?";
			if (connection is SqlConnection)
				res = "@" + field;
			return res;
		}

		static void fnColumnOperation(DataTable schema, DbCommand command, string field, object value, ref string fields, ref string values)
		{
			// Null values and names not in the schema add nothing. Each accepted field adds a
			// parameter and a comma-prefixed entry to both lists, such as ",[Name]" and ",@Name".
			// Insert either strips that first comma with Substring(1) or places the lists after
			// the id column.
			if (value == null)
				return;
			var connection = command.Connection;
			DataColumn col = schema.Columns[field];
			if (col == null)
				return;
			AddParameter(command, col, value);
			fields += "," + SurroundField(field, connection);
			values += "," + fnSql(col.ColumnName, connection);
		}

		#region DELETE / INSERT / UPDATE

		public static void Save(this DbConnection connection, string tableName, int id, Dictionary<string, object> values)
		{
			// Inserts when id is 0 or null per Defs, otherwise updates. The new id returned by
			// Insert is dropped.
			if (Defs.IsNull(id) || id == 0) { int newId = Insert(connection, tableName, values, int.MaxValue); }
			else { Update(connection, tableName, id, values); }
		}

		public static void Update(this DbConnection connection, string tableName, int id, Dictionary<string, object> values)
		{
			// When id is null per Defs and the values hold the identity field, that value becomes
			// the id and is removed from the caller's dictionary.
			var idField = GetTableSchema(tableName, connection).IdentityField();
			if (Defs.IsNull(id))
				if (values.ContainsKey(idField))
				{
					id = (int)ReflectUti.ConvertTo(values[idField], typeof(int));
					values.Remove(idField);
				}

			// The where clause is built as "[Id]=42", using the schema's identity column.
			connection.Update(tableName, string.Format("[{0}]={1}", idField, id), values);
		}

		public static void Update(this DbConnection connection, string tableName, int id, string fieldName, object value)
		{
			var idField = GetTableSchema(tableName, connection).IdentityField();
			connection.Update(tableName, string.Format("[{0}]={1}", idField, id), new Dictionary<string, object> { { fieldName, value } });
		}

		public static void Update(this DbConnection connection, string tableName, string where, string fieldName, object value)
		{
			connection.Update(tableName, where, new Dictionary<string, object> { { fieldName, value } });
		}

		public static void Update(this DbConnection connection, string tableName, string where, Dictionary<string, object> values)
		{
			// The identity column is never set. Each value becomes a parameter except SqlLiteral
			// values, whose text goes straight into the SET clause. Null DateTimes per DateTimeUti
			// and Defs.TNull values are written as DBNull.
			var schema = GetTableSchema(tableName, connection);
			var idField = schema.IdentityField();
			tableName = SurroundField(tableName, connection);
			bool first = true;
			using (var c = connection.CreateCommand())
			{
				c.Transaction = Transaction.GetTransaction(connection);
				var sql = "UPDATE " + tableName + " SET";
				foreach (var o in values.Where(o => o.Key != idField))
				{
					DataColumn col = schema.Columns[o.Key];
					var tag = o.Value as SqlLiteral;
					if (tag == null)
					{
						if (o.Value is DateTime dt && DateTimeUti.IsNull(dt))
							AddParameter(c, col, DBNull.Value);
						else if (o.Value is Defs.TNull)
							AddParameter(c, col, DBNull.Value);
						else
							AddParameter(c, col, o.Value);
						fnColumnOperation(col.ColumnName, fnSql(col.ColumnName, connection), ref sql, ref first, connection);
					}
					else
						fnColumnOperation(col.ColumnName, tag.value, ref sql, ref first, connection);
				}
				// Go_DataVariazione is stamped with UtcNow when the table has it and the caller
				// did not supply it.
				if (schema.Columns.IndexOf("Go_DataVariazione") >= 0)
					if (ReflectUti.Contains(values, p => p.Key == "Go_DataVariazione") == false)
					{
						DataColumn col = schema.Columns["Go_DataVariazione"];
						AddParameter(c, col, DateTime.UtcNow);
						fnColumnOperation(col.ColumnName, fnSql(col.ColumnName, connection), ref sql, ref first, connection);
					}
				// When UserUti.idUser is set, Go_IdOperatoreAutorizzativo and
				// Go_IdOperatoreCancellativo get that id unless the caller supplied them.
				if (!Defs.IsNull(UserUti.idUser))
					if (schema.Columns.Contains("Go_IdOperatoreAutorizzativo"))
						if (ReflectUti.Contains(values, p => p.Key == "Go_IdOperatoreAutorizzativo") == false)
						{
							DataColumn col = schema.Columns["Go_IdOperatoreAutorizzativo"];
							AddParameter(c, col, UserUti.idUser);
							fnColumnOperation(col.ColumnName, fnSql(col.ColumnName, connection), ref sql, ref first, connection);
						}
				if (!Defs.IsNull(UserUti.idUser))
					if (schema.Columns.Contains("Go_IdOperatoreCancellativo"))
						if (ReflectUti.Contains(values, p => p.Key == "Go_IdOperatoreCancellativo") == false)
						{
							DataColumn col = schema.Columns["Go_IdOperatoreCancellativo"];
							AddParameter(c, col, UserUti.idUser);
							fnColumnOperation(col.ColumnName, fnSql(col.ColumnName, connection), ref sql, ref first, connection);
						}
				// Without a where clause the UPDATE applies to every row.
				if (!where.IsNull())
					sql += " WHERE " + where;
				c.CommandText = sql;
				c.Prepare();
				// Runs through fnCommandExec, so a failure is logged before it is rethrown.
				c.fnCommandExec();
			}
		}

		/// <summary>
		/// Esegue il comando registrando l'eventuale errore
		/// </summary>
		/// <param name="Command"></param>
		internal static void fnCommandExec(this DbCommand Command)
		{
			// The affected-row count is dropped. On failure, the innermost exception's type,
			// source and stack trace go to Debug.File, and throw; rethrows the original exception
			// with its stack intact.
			try
			{
				int rAffected = Command.ExecuteNonQuery();
			}
			catch (Exception ex)
			{
				ex = SirioUti.InnerestException(ex);
				Debug.File((DebugStart)(ex.GetType().Name + "|" + ex.GetType().FullName + "\n" + ex.Source + "\n" + ex.StackTrace));
				throw;
			}
		}

		internal static void fnColumnOperation(string field, object value, ref string sFields, ref bool first, DbConnection Connection)
		{
			// Each call adds one pair, so the text grows as " [A]=@A,[B]=@B", and first chooses a
			// leading space or a comma. Null and DBNull become the literal NULL; other values use
			// ToString.
			sFields += first ? " " : ",";
			first = false;
			object v = value == null || value == DBNull.Value ? "NULL" : value;
			sFields = sFields + SurroundField(field, Connection) + "=" + v.ToString();
		}

		/// <summary>
		/// Salva nella tabella indicata i campi serializzati dell'oggetto indicato (solo i valori non nulli)
		/// </summary>
		/// <param name="tableName">Nome della tabella</param>
		/// <param name="obj">L'oggetto da salvare</param>
		/// <param name="id">Se diverso da 0 viene effettyata una Update, se 0 viene effettuata una Insert o un Upsert so salva per reference</param>
		/// <param name="recursive">Da esplorare ricorsivamente eventuali campi Object</param>
		/// <returns>L'id corrispondente al salvataggio</returns>
		public static int Save(this DbConnection connection, string tableName, object obj, int id = int.MaxValue, bool recursive = false)
		{
			// An id of 0 or null per Defs inserts and returns the new id. Any other id updates
			// that row and returns it unchanged.
			if (Defs.IsNull(id) || id == 0)
				return Insert(connection, tableName, obj, int.MaxValue, false);
			else
			{
				connection.Update(tableName, obj, id, false);
				return id;
			}
		}

		/// <summary>
		/// Inserisce i valori indicati nella tabella indicata. Nella tabella può esistere o meno il campo Identity e con il nome di default o alternativo
		/// </summary>
		/// <param name="tableName">Nome della tabella</param>
		/// <param name="values">I campi e i relativi valori da iterare</param>
		/// <param name="id">Se diverso da 0, forza l'id utilizzato</param>
		/// <returns></returns>
		public static int Insert(this DbConnection connection, string tableName, Dictionary<string, object> values, int id = int.MaxValue)
		{
			var schema = GetTableSchema(tableName, connection);
			var idField = schema.IdentityField();
			tableName = SurroundField(tableName, connection);
			int fId = 0;

			// An explicit id wins. When id is null per Defs, the identity field in the values is
			// used and removed from the caller's dictionary.
			if (Defs.IsNull(id))
				if (values.ContainsKey(idField))
				{
					id = (int)ReflectUti.ConvertTo(values[idField], typeof(int));
					values.Remove(idField);
				}

			// Tables without an auto-increment key get a transaction around the MAX read and the
			// insert. The new id is MAX plus one, so MAX 41 gives 42; an explicit id is used as
			// given.
			bool autoIncrement = schema.Columns[idField].AutoIncrement;
			Transaction transaction = autoIncrement ? null : new Transaction(connection, true);

			try
			{
				if (!autoIncrement)
				{
					if (!schema.Columns[idField].AutoIncrement)
					{
						string sql = "SELECT CAST(MAX(" + connection.Enclose(idField) + ") AS INT) FROM " + tableName;
						fId = Defs.IsNull(id) ? GetScalarAsInt(sql, connection) + 1 : id;
					}
				}
				else fId = id;

				string fields = string.Empty;
				string values1 = string.Empty;
				using (var c = connection.CreateCommand())
				{
					c.Transaction = Transaction.GetTransaction(connection);
					// Caller values go first, then audit columns: Go_DataInserimento and
					// Go_DataVariazione get UtcNow, and the Go_IdOperatore columns get
					// UserUti.idUser when set. Each is added only if the schema has it and the
					// caller did not supply it.
					foreach (var o in values)
					{
						fnColumnOperation(schema, c, o.Key, o.Value, ref fields, ref values1);
					}
					if (schema.Columns.Contains("Go_DataInserimento"))
					{
						if (ReflectUti.Contains(values, p => p.Key == "Go_DataInserimento") == false)
							fnColumnOperation(schema, c, "Go_DataInserimento", DateTime.UtcNow, ref fields, ref values1);
					}

					// Aggiunta campo Go_DataVariazione
					if (schema.Columns.Contains("Go_DataVariazione"))
					{
						if (ReflectUti.Contains(values, p => p.Key == "Go_DataVariazione") == false)
							fnColumnOperation(schema, c, "Go_DataVariazione", DateTime.UtcNow, ref fields, ref values1);
					}

					// Aggiunta campo Go_IdOperatoreInserimento
					if (!Defs.IsNull(UserUti.idUser))
						if (schema.Columns.Contains("Go_IdOperatoreInserimento"))
						{
							if (ReflectUti.Contains(values, p => p.Key == "Go_IdOperatoreInserimento") == false)
								fnColumnOperation(schema, c, "Go_IdOperatoreInserimento", UserUti.idUser, ref fields, ref values1);
						}

					// Aggiunta campo Go_IdOperatoreVariazione
					if (!Defs.IsNull(UserUti.idUser))
						if (schema.Columns.Contains("Go_IdOperatoreVariazione"))
						{
							if (ReflectUti.Contains(values, p => p.Key == "Go_IdOperatoreVariazione") == false)
								fnColumnOperation(schema, c, "Go_IdOperatoreVariazione", UserUti.idUser, ref fields, ref values1);
						}

					// Aggiunta campo Go_IdOperatoreAutorizzativo
					if (!Defs.IsNull(UserUti.idUser))
						if (schema.Columns.Contains("Go_IdOperatoreAutorizzativo"))
						{
							if (ReflectUti.Contains(values, p => p.Key == "Go_IdOperatoreAutorizzativo") == false)
								fnColumnOperation(schema, c, "Go_IdOperatoreAutorizzativo", UserUti.idUser, ref fields, ref values1);
						}

					// Aggiunta campo Go_IdOperatoreCancellativo
					if (!Defs.IsNull(UserUti.idUser))
						if (schema.Columns.Contains("Go_IdOperatoreCancellativo"))
						{
							if (ReflectUti.Contains(values, p => p.Key == "Go_IdOperatoreCancellativo") == false)
								fnColumnOperation(schema, c, "Go_IdOperatoreCancellativo", UserUti.idUser, ref fields, ref values1);
						}

					string sql1;
					// For auto-increment tables the server assigns the key and SELECT @@IDENTITY
					// reads it back in the same batch; with no values, DEFAULT VALUES is used.
					// Otherwise the id column comes first, followed by the comma-prefixed fields,
					// e.g. "(Id,[Name]) VALUES (42,@Name)".
					if (autoIncrement)
					{
						if (fields.Length == 0)
							sql1 = "INSERT INTO " + tableName + " DEFAULT VALUES; SELECT @@IDENTITY;";
						else
							sql1 = "INSERT INTO " + tableName + " (" + fields.Substring(1) + ") VALUES (" + values1.Substring(1) + "); SELECT @@IDENTITY;";
					}

					else
						sql1 = "INSERT INTO " + tableName + " (" + idField + fields + ") VALUES (" + fId.ToString() + values1 + ");";

					c.CommandText = sql1;
					c.Prepare();
					// @@IDENTITY comes back as a numeric value, decimal in .NET, and GetValueAsInt
					// converts it.
					if (autoIncrement)
						fId = GetValueAsInt(c.ExecuteScalar(), 0);
					else
						c.fnCommandExec();
					return fId;
				}
			}
			finally
			{
				// A transaction is present only for non-auto-increment tables; it is committed and
				// disposed as the method exits.
				if (transaction != null)
				{
					transaction.Commit();
					transaction.Dispose();
				}
			}
		}

		/// <summary>
		/// Aggiorna il record indicato dall'id nella tabella indicata con i relativi valori che devono corrispondere ai valori del record <br/>
		/// I campi possono essere del tipo primitivo
		/// </summary>
		/// <param name="tableName">Nome della tabella</param>
		/// <param name="obj">L'oggetto da aggiornare</param>
		/// <param name="id">L'id del record da aggiornare</param>
		public static void Update(this DbConnection connection, string tableName, object obj, int id = int.MaxValue, bool recursive = false)
		{
			if (obj == null)
				return;
			// Every mapped member whose name is a schema column is sent, with Nullable values
			// unwrapped and null values sent as DBNull, so all matching columns are overwritten.
			// Nothing runs when no member maps.
			var schema = GetTableSchema(tableName, connection);
			var typeObject = obj.GetType();
			var values = new Dictionary<string, object>();
			foreach (var member in ReflectUti.EnumFields(typeObject, AllFields, recursive))
			{
				string fieldName = ReflectUti.Name(member, null, false, true);
				if (!fieldName.IsNull())
					if (schema.Columns.Contains(fieldName))
					{
						object value = ReflectUti.GetValue(member, obj);
						if (value != null)
							if (ReflectUti.IsNullable(value.GetType()))
								value = ReflectUti.NullableValue(value);
						values[fieldName] = ReflectUti.IsNull(value) ? DBNull.Value : value;
					}
			}
			if (values.Count == 0)
				return;
			connection.Update(tableName, id, values);
		}

		/// <summary>
		/// Inserisce il record relativo all'oggetto indicato passato alla tabella indicata
		/// </summary>
		/// <param name="tableName">Nome della tabella</param>
		/// <param name="obj">L'oggetto da inserire</param>
		/// <returns>Restituisce l'id assegnato</returns>
		public static int Insert(this DbConnection connection, string tableName, object obj, int id = int.MaxValue, bool recursive = false)
		{
			if (obj == null)
				return (int)Defs.Null;
			// Skips the identity column and null values, so columns the object leaves null keep
			// their database defaults.
			var schema = GetTableSchema(tableName, connection);
			var idField = schema.IdentityField();
			var typeObject = obj.GetType();
			var values = new Dictionary<string, object>();
			foreach (var member in ReflectUti.EnumFields(typeObject, AllFields, recursive))
			{
				string fieldName = ReflectUti.Name(member, null, false, true);
				if (!fieldName.IsNull())
					if (schema.Columns.Contains(fieldName))
						if (fieldName != idField)
						{
							object value = ReflectUti.GetValue(member, obj);
							if (!fieldName.IsNull())
								if (!ReflectUti.IsNull(value))
								{
									if (ReflectUti.IsNullable(value.GetType()))
										value = ReflectUti.NullableValue(value);
									values[fieldName] = value;
								}
						}
			}
			return connection.Insert(tableName, values, id);
		}

		/// <summary>
		/// Insert di una lista di oggetti
		/// </summary>
		public static void Insert<T>(this DbConnection connection, string tableName, List<T> list, bool recursive = false)
		{
			// Returns quietly for an empty list or an unknown provider. One prepared INSERT with
			// @Field0, @Field1 and so on covers every non-auto-increment column and runs once per
			// item.
			if (list == null || list.Count == 0)
				return;
			var ConnectionType = connection.GetType();
			if (helpers.ContainsKey(ConnectionType) == false)
				return;
			var helper = helpers[ConnectionType];

			var schema = GetTableSchema(tableName, connection);
			var idField = schema.IdentityField();
			tableName = SurroundField(tableName, connection);
			var idField1 = schema.IdentityField();

			var dic = new Dictionary<string, MemberInfo>();
			foreach (var member in ReflectUti.EnumFields(typeof(T), AllFields, recursive))
			{
				string fieldName = ReflectUti.Name(member, null, false, true);
				if (!fieldName.IsNull())
					if (schema.Columns.Contains(fieldName))
						if (fieldName != idField)
							dic[fieldName] = member;
			}

			bool autoIncrement = schema.Columns[idField1].AutoIncrement;
			Transaction transaction = autoIncrement ? null : new Transaction(connection, true);
			bool completed = false;

			try
			{
				int fId = Int32.MaxValue;

				// For non-auto-increment tables, ids start at MAX(Id)+1 and rise by one per item.
				// This query names the Id column directly, not the identity field.
				if (!autoIncrement)
					fId = GetScalarAsInt("SELECT MAX(Id) FROM " + tableName, connection) + 1;

				var cmdText = new StringBuilder();
				using (var cmd = connection.CreateCommand())
				{
					cmd.Transaction = Transaction.GetTransaction(connection);
					cmdText.Append("INSERT INTO " + tableName + " ("); // tutti i campi x inserimento di massa
					bool firstdata = true;
					foreach (DataColumn dc in schema.Columns)
					{
						// The column list and the parameter list use the same schema order and
						// filter, so the nth column pairs with @Field(n-1).
						if (!dc.AutoIncrement)
						{
							if (!firstdata)
								cmdText.Append(",");
							cmdText.Append(SurroundField(dc.ColumnName, connection));
							firstdata = false;
						}
					}
					cmdText.Append(") VALUES (");
					var cmdParms = new Dictionary<string, DbParameter>();
					foreach (DataColumn dc in schema.Columns)
					{
						if (!dc.AutoIncrement)
						{
							if (cmdParms.Count > 0)
								cmdText.Append(",");
							string sFieldName = string.Format("@Field{0}", cmdParms.Count);
							cmdText.Append(sFieldName);
							var p = helper.GetParameter(sFieldName, connection);
							p.DbType = dc.GetDbType();
							// String parameters are sized from the column's MaxLength before the
							// command is prepared.
							if (p.DbType == DbType.String || p.DbType == DbType.AnsiString) { p.Size = dc.MaxLength; }
							cmdParms[dc.ColumnName] = p;
							cmd.Parameters.Add(p);
						}
					}
					cmdText.Append(");");
					cmd.CommandText = cmdText.ToString();
					cmd.Prepare();

					foreach (T obj in list)
					{
						// Every parameter is reset to DBNull before each item so no value carries
						// over to the next one. Members whose value is null, even after Nullable
						// unwrapping, stay DBNull.
						bool addedid = false;
						foreach (var dc in cmdParms.Values)
							dc.Value = DBNull.Value;
						foreach (var tmp in dic)
						{
							if (cmdParms.ContainsKey(tmp.Key))
							{
								var value = ReflectUti.GetValue(tmp.Value, obj);
								if (!ReflectUti.IsNull(value))
								{
									if (ReflectUti.IsNullable(value.GetType()))
										value = ReflectUti.NullableValue(value);
									if (!ReflectUti.IsNull(value))
										cmdParms[tmp.Key].Value = value;
								}
							}
							if (tmp.Key == idField1)
								addedid = true;
						}
						// The member map leaves out the identity field, so the id parameter, when
						// present, always takes the next counter value: 42, 43 and 44 for three
						// items.
						if (!addedid)
							if (cmdParms.ContainsKey(idField1))
								cmdParms[idField1].Value = fId++;
						cmd.fnCommandExec();
					}
				}
				// Commit happens only when every item went through. An exception skips Commit, and
				// the transaction is just disposed.
				completed = true;
			}
			finally
			{
				if (transaction != null)
				{
					if (completed)
						transaction.Commit();
					transaction.Dispose();
				}
			}
		}

		/// <summary>
		/// Inserimento di massa di una lista di valori
		/// </summary>
		/// <param name="tableName"></param>
		/// <param name="list"></param>
		public static void Insert(this DbConnection connection, string tableName, List<Dictionary<string, object>> list)
		{
			// Same prepared-statement approach as the generic list overload, but values come
			// straight from each dictionary by column name. Keys with no matching parameter are
			// ignored.
			if (list == null || list.Count == 0)
				return;
			var ConnectionType = connection.GetType();
			if (helpers.ContainsKey(ConnectionType) == false)
				return;
			var helper = helpers[ConnectionType];

			var schema = GetTableSchema(tableName, connection);
			tableName = SurroundField(tableName, connection);
			var idField = schema.IdentityField();

			bool autoIncrement = schema.Columns[idField].AutoIncrement;
			Transaction transaction = autoIncrement ? null : new Transaction(connection, true);
			bool completed = false;
			try
			{
				int fId = Int32.MaxValue;
				if (!autoIncrement)
					fId = GetScalarAsInt("SELECT MAX(Id) FROM " + tableName, connection) + 1;

				var cmdText = new StringBuilder();
				using (var cmd = connection.CreateCommand())
				{
					cmd.Transaction = Transaction.GetTransaction(connection);
					cmdText.Append("INSERT INTO " + tableName + " ("); // tutti i campi x inserimento di massa
					bool firstdata = true;
					foreach (DataColumn dc in schema.Columns)
					{
						if (!dc.AutoIncrement)
						{
							if (!firstdata)
								cmdText.Append(",");
							cmdText.Append(SurroundField(dc.ColumnName, connection));
							firstdata = false;
						}

					}
					cmdText.Append(") VALUES (");
					var cmdParms = new Dictionary<string, DbParameter>();
					foreach (DataColumn dc in schema.Columns)
					{
						if (!dc.AutoIncrement)
						{
							if (cmdParms.Count > 0)
								cmdText.Append(",");
							string sFieldName = string.Format("@Field{0}", cmdParms.Count);
							cmdText.Append(sFieldName);
							var p = helper.GetParameter(sFieldName, connection);
							p.DbType = dc.GetDbType();
							if (p.DbType == DbType.String || p.DbType == DbType.AnsiString) { p.Size = dc.MaxLength; }
							cmdParms[dc.ColumnName] = p;
							cmd.Parameters.Add(p);
						}
					}
					cmdText.Append(");");
					cmd.CommandText = cmdText.ToString();
					cmd.Prepare();

					foreach (var dic in list)
					{
						bool addedid = false;
						foreach (var dc in cmdParms.Values)
							dc.Value = DBNull.Value;
						foreach (var tmp in dic)
						{
							if (cmdParms.ContainsKey(tmp.Key))
								cmdParms[tmp.Key].Value = tmp.Value;
							// A dictionary that holds the identity field supplies its own id, and
							// the counter does not advance for it. Otherwise the counter hands out
							// MAX(Id)+1 onward.
							if (tmp.Key == idField)
								addedid = true;
						}
						if (!addedid)
							if (cmdParms.ContainsKey(idField))
								cmdParms[idField].Value = fId++;
						cmd.fnCommandExec();
					}
				}
				completed = true;
			}
			finally
			{
				if (transaction != null)
				{
					if (completed)
						transaction.Commit();
					transaction.Dispose();
				}
			}
		}

		/// <summary>
		/// Restituisce l'id già per l'insert nel database relativo
		/// Se la tabella non ha identity column il parametro id viene ignorato
		/// </summary>
		/// <param name="schema"></param>
		/// <returns></returns>
		public static string IdentityField(this DataTable schema)
		{
			// Returns "Id" when that column exists (the lookup ignores case); otherwise the first
			// column is taken as the key.
			if (schema.Columns.Contains("Id")) return "Id";
			return schema.Columns[0].ColumnName;
		}

		/// <summary>
		/// Inizia un'inserimento di massa
		/// </summary>
		/// <param name="connection">Connessione valida</param>
		/// <param name="tableName">Nome tabella</param>
		/// <param name="fields">Campi da inserire. Se null inserisce tutti i campi</param>
		/// <returns>Oggetto prepared per aggiungere BulkInsert di tutti gli item</returns>
		public static BulkInsert BeginInsert(this DbConnection connection, string tableName, List<string> fields = null)
		{
			// Returns null for an unknown provider. fields limits which columns get parameters,
			// and null means all of them. The returned BulkInsert owns a prepared command, and the
			// caller must dispose it.
			var ConnectionType = connection.GetType();
			if (helpers.ContainsKey(ConnectionType) == false)
				return null;

			var helper = helpers[ConnectionType];
			var schema = GetTableSchema(tableName, connection);
			var sb = new StringBuilder();
			var idField = schema.IdentityField();
			var p = new InsertInfo
			{
				tableName = tableName,
				schema = schema,
				idField = idField,
				autoincrement = schema.Columns[idField].AutoIncrement
			};
			sb.Append("INSERT INTO " + tableName + " ("); // tutti i campi x inserimento di massa
			bool firstdata = true;
			foreach (DataColumn dc in schema.Columns)
			{
				if (fields == null || fields.Contains(dc.ColumnName))
				{
					if (!dc.AutoIncrement)
					{
						if (!firstdata)
							sb.Append(",");
						sb.Append(SurroundField(dc.ColumnName, connection));
						firstdata = false;
					}
				}
			}
			sb.Append(") VALUES (");
			p.cmdParms = new Dictionary<string, DbParameter>();
			foreach (DataColumn dc in schema.Columns)
			{
				if (fields == null || fields.Contains(dc.ColumnName))
				{
					if (!dc.AutoIncrement)
					{
						if (p.cmdParms.Count > 0)
							sb.Append(",");
						string sFieldName = string.Format("@Field{0}", p.cmdParms.Count);
						sb.Append(sFieldName);
						var prr = helper.GetParameter(sFieldName, connection);
						prr.DbType = dc.GetDbType();
						if (prr.DbType == DbType.String || prr.DbType == DbType.AnsiString) { prr.Size = dc.MaxLength; }
						p.cmdParms[dc.ColumnName] = prr;
					}
				}
			}
			sb.Append(")");
			// For auto-increment tables the batch ends with SELECT @@IDENTITY so each Insert call
			// can return the new key through ExecuteScalar.
			if (p.autoincrement)
				sb.Append("; SELECT @@IDENTITY;");
			p.cmdText = sb.ToString();
			var res = new BulkInsert
			{
				connection = connection,
				idField = p.schema.IdentityField(),
				autoincrement = p.autoincrement,
				cmd = connection.CreateCommand()
			};
			res.cmd.Transaction = Transaction.GetTransaction(connection);
			res.fId = int.MaxValue;
			res.cmdParms = new Dictionary<string, DbParameter>();
			foreach (var tmp in p.cmdParms)
				res.cmdParms[tmp.Key] = tmp.Value;
			if (!res.autoincrement)
			{
				// For non-auto-increment tables the next id is read once here as MAX plus one, and
				// each BulkInsert.Insert advances it.
				string sql = "SELECT CAST(MAX(" + res.idField + ") AS INT) FROM " + tableName;
				res.fId = GetScalarAsInt(sql, connection) + 1;
			}
			// Parameters are attached and the command prepared once, so each Insert call only sets
			// values and executes.
			foreach (DbParameter dc in p.cmdParms.Values)
				res.cmd.Parameters.Add(dc);
			res.cmd.CommandText = p.cmdText;
			res.cmd.Prepare();
			return res;
		}

		public static DbType GetDbType(this DataColumn dc)
		{
			return ToDbType(dc.DataType);
		}

		public static DbType ToDbType(this Type t)
		{
			// Built on first use. A type outside the table gives a null lookup, and unboxing it to
			// DbType throws, whereas ConvertToDbType falls back to Variant.
			if (dbTypes == null)
			{
				dbTypes = new Hashtable();
				dbTypes.Add(typeof(System.Boolean), DbType.Boolean);
				dbTypes.Add(typeof(System.Int16), DbType.Int16);
				dbTypes.Add(typeof(System.Int32), DbType.Int32);
				dbTypes.Add(typeof(System.Int64), DbType.Int64);
				dbTypes.Add(typeof(System.Single), DbType.Single);
				dbTypes.Add(typeof(System.Double), DbType.Double);
				dbTypes.Add(typeof(System.Decimal), DbType.Decimal);
				dbTypes.Add(typeof(System.String), DbType.String);
				dbTypes.Add(typeof(System.DateTime), DbType.DateTime);
				dbTypes.Add(typeof(byte[]), DbType.Binary);
				dbTypes.Add(typeof(System.Guid), DbType.Guid);
			}
			return (DbType)dbTypes[t];
		}

		#endregion

		public static IEnumerable<string> Tables(this DbConnection connection)
		{
			// Throws KeyNotFoundException for a connection type without a helper.
			return helpers[connection.GetType()].Tables(connection);
		}

		public static void ShrinkAspNetState(string connectionString, bool justPurgeExpiredSessions = false)
		{
			// Opens its own connection through ConnectSql, runs the maintenance and then closes
			// it.
			using (var connection = ConnectSql(connectionString, int.MaxValue))
			{
				ShrinkAspNetState(connection, justPurgeExpiredSessions);
				connection.Close();
			}
		}

		public static void ShrinkAspNetState(this DbConnection connection, bool justPurgeExpiredSessions = false)
		{
			// Each step has a 120-minute timeout. Expired sessions are always purged. Unless
			// justPurgeExpiredSessions is set, both temp tables are also truncated and the
			// ASPState database is shrunk.
			ExecuteCommand(connection, "EXEC DeleteExpiredSessions", TimeSpan.FromMinutes(120));
			if (!justPurgeExpiredSessions)
			{
				ExecuteCommand(connection, "TRUNCATE TABLE ASPStateTempSessions", TimeSpan.FromMinutes(120));
				ExecuteCommand(connection, "TRUNCATE TABLE ASPStateTempApplications", TimeSpan.FromMinutes(120));
				ExecuteCommand(connection, "DBCC SHRINKDATABASE(ASPState)", TimeSpan.FromMinutes(120));
			}
		}

		/// <summary>
		/// Local time of the last connection report; fnConnMaintain uses it to report at most once
		/// a minute.
		/// </summary>
		static DateTime ConnMaintain = DateTime.Now;
		/// <summary>
		/// Connections registered by NewConnection, with the time and stack trace of registration.
		/// The dictionary is concurrent so Disposed handlers on other threads can remove entries.
		/// </summary>
		static ConcurrentDictionary<DbConnection, ConnInfo> lstConn = new ConcurrentDictionary<DbConnection, ConnInfo>();

		/// <summary>
		/// Es. qCbConnectSql()
		/// </summary>
		/// <param name="OpenConnection"></param>
		/// <returns></returns>
		public static DbConnection NewConnection(Func<DbConnection> OpenConnection)
		{
			// Opens through the delegate, records the connection and hooks Disposed so the entry
			// is removed on dispose. Each add and each remove also gives fnConnMaintain a chance
			// to log.
			var conn = OpenConnection();
			lstConn[conn] = new ConnInfo { AddTime = DateTime.UtcNow, AddTrace = Environment.StackTrace };
			fnConnMaintain();

			conn.Disposed += (object sender, EventArgs e) =>
			{
				bool removed = lstConn.TryRemove(conn, out _);
				fnConnMaintain();
			};
			return conn;
		}

		static void fnCommandExec(DbConnection connection, StringBuilder command, int timeout)
		{
			// An empty buffer is skipped, so consecutive GO lines or a trailing GO run nothing.
			// The buffer is cleared after each run so ExecuteCommand can keep appending to it.
			if (command.Length == 0)
				return;
			using (var c = connection.CreateCommand())
			{
				c.CommandText = command.ToString();
				c.Transaction = Transaction.GetTransaction(connection);
				c.CommandTimeout = (Defs.IsNull(timeout) ? SqlUti.timeout : timeout);
				fnCommandExec(c);
			}
			command.Clear();
		}

		internal static T ValueOrDefault<T>(object value) where T : struct
		{
			// Returns the value only when ReflectUti.IsNull reports it as non-null and its type is
			// exactly T. A boxed value of another numeric type gives default(T), so a boxed long
			// with T int gives 0.
			if (!ReflectUti.IsNull(value))
				if (value is T res)
					return res;
			return default(T);
		}

		/// <summary>
		/// Registra le connessioni rimaste aperte da più di un minuto
		/// </summary>
		internal static void fnConnMaintain()
		{
			// Runs at most once per minute by local time. It logs only when more than one
			// connection is tracked, listing those registered over a minute ago, oldest first,
			// with their stack-trace lines from the TeltaZo and BelleLio namespaces.
			if ((DateTime.Now - ConnMaintain).TotalMinutes < 1)
				return;
			ConnMaintain = DateTime.Now;
			if (lstConn.Count > 1)
			{
				var sb = new StringBuilder();
				sb.Append(string.Format("Connessioni aperte: {0}\n", lstConn.Count));
				int i = 0;
				foreach (var ci in ReflectUti.Secure<ConnInfo>(lstConn.Values).Where(o => o.AddTime < DateTime.UtcNow.AddMinutes(-1)).OrderBy(o => o.AddTime))
				{
					sb.Append(string.Format("{0}) {1}\n", ++i, ci.AddTime));
					foreach (var line in StringUti.ToLines(ci.AddTrace, false).Where(o => o.Contains("TeltaZo.") || o.Contains("BelleLio.")))
						sb.Append("\t" + line + "\n");
				}
				Debug.File((DebugStart)sb.ToString());
			}
		}

		/// <summary>
		/// SQL Server helper registered by default. It quotes with brackets, builds SqlDataAdapter
		/// and SqlParameter objects (the latter through fnParameter), writes dates as CONVERT style
		/// 121 literals and lists tables from INFORMATION_SCHEMA.TABLES.
		/// </summary>
		private class SqlServerHelper : SqlHelper
		{
			public override Type type
			{
				get { return typeof(SqlConnection); }
			}

			public override string Enclose(string name)
			{
				// A name that StringUti.IsNull reports as empty is returned unchanged instead of
				// becoming "[]".
				if (!StringUti.IsNull(name))
					return "[" + name + "]";
				return name;
			}

			public override DbDataAdapter GetAdapter(string command, DbConnection connection)
			{
				return new SqlDataAdapter(command, (SqlConnection)connection);
			}

			public override DbParameter GetParameter(DataColumn column, object value, DbConnection connection)
			{
				SqlParameter p = SqlUti.fnParameter(column.Table.TableName, column, connection);
				if (column.MaxLength > 0)
					p.Size = column.MaxLength;
				// A null value becomes DBNull, and a positive column MaxLength replaces the size
				// set by fnParameter.
				p.Value = value ?? DBNull.Value;
				return p;
			}

			public override DbParameter GetParameter(string name, DbConnection connection)
			{
				return new SqlParameter(name, DBNull.Value);
			}

			public override string ToSql(DateTime value, DbConnection connection)
			{
				return "CONVERT(DATETIME, '" + value.ToString("yyyy-MM-dd HH:mm:ss.fff") + "', 121)";
			}

			public override IEnumerable<string> Tables(DbConnection connection)
			{
				// The reader is advanced by hand with Eof and Read, yielding the first column of
				// each row lazily. INFORMATION_SCHEMA.TABLES also lists views.
				using (var ri = new RecordInterface("SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES", connection, false))
				{
					while (!ri.Eof)
					{
						yield return ri.GetString(0);
						ri.Read();
					}
				}
			}
		}

		/// <summary>
		/// Holds the pieces while BeginInsert builds the statement; its parameters are then copied
		/// into the BulkInsert.
		/// </summary>
		private class InsertInfo
		{
			internal string tableName;
			internal DataTable schema;
			internal string cmdText;
			internal string idField;
			internal bool autoincrement;
			internal Dictionary<string, DbParameter> cmdParms;
		}

		/// <summary>
		/// Holds one prepared INSERT and its parameters keyed by column name. fId is the next id
		/// for non-auto-increment tables, and dicMembers maps columns to members, built from the
		/// first object passed to Insert(object).
		/// </summary>
		public class BulkInsert : IDisposable
		{
			// connection and table info
			internal DbConnection connection;
			// bulk and transactional
			internal DbCommand cmd;
			internal string idField;
			internal Dictionary<string, DbParameter> cmdParms;
			internal int fId;
			internal Dictionary<string, MemberInfo> dicMembers;
			internal bool autoincrement;

			public BulkInsert()
			{
			}

			public void Dispose()
			{
				// Disposes the command and clears the maps; the connection is left open.
				cmd.Dispose();
				cmdParms.Clear();
				var dic = dicMembers;
				if (dic == null)
					return;
				dic.Clear();
			}

			public int Insert(Dictionary<string, object> data)
			{
				// Resets every parameter to DBNull and sets those named in data. It then either
				// assigns the next counter id and returns it (fId 42 writes row 42 and fId becomes
				// 43) or returns the identity the server assigned.
				foreach (var dc in cmdParms.Values)
					dc.Value = DBNull.Value;
				foreach (var tmp in data)
					if (cmdParms.ContainsKey(tmp.Key))
						cmdParms[tmp.Key].Value = tmp.Value;
				if (!autoincrement)
				{
					cmdParms[idField].Value = fId++;
					cmd.fnCommandExec();
					return fId - 1;
				}
				return SqlUti.GetValueAsInt(cmd.ExecuteScalar(), 0);
			}

			public int Insert(object o)
			{
				if (o == null)
					return (int)Defs.Null;
				// The member map is built once from the first object's type and reused, so later
				// objects are read through that type's members. Parameters with no same-named
				// member are not set here.
				if (dicMembers == null)
				{
					dicMembers = new Dictionary<string, MemberInfo>();
					var ot = o.GetType();
					foreach (var s in cmdParms.Keys)
					{
						var member = ReflectUti.FindField(ot, s, AllFields);
						if (member != null)
							dicMembers[s] = member;
					}
				}
				foreach (var tmp in cmdParms)
					if (dicMembers.ContainsKey(tmp.Key))
						cmdParms[tmp.Key].Value = ReflectUti.GetValue(dicMembers[tmp.Key], o);

				if (!autoincrement)
				{
					cmdParms[idField].Value = fId++;
					cmd.fnCommandExec();
					return fId - 1;
				}
				return SqlUti.GetValueAsInt(cmd.ExecuteScalar(), 0);
			}
		}

		/// <summary>
		/// Valore da scrivere direttamente nel testo sql
		/// </summary>
		internal class SqlLiteral
		{
			/// <summary>
			/// Text that Update inserts verbatim into the SET clause in place of a parameter.
			/// </summary>
			private readonly string text;

			public SqlLiteral(string text)
			{
				this.text = text;
			}

			public string value
			{
				get { return text; }
			}
		}

		/// <summary>
		/// Registration time in UTC and the stack trace captured by NewConnection.
		/// </summary>
		private struct ConnInfo
		{
			internal DateTime AddTime;
			internal string AddTrace;
		}
	}
}
