using BelleLio;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Reflection;
using System.Security.Cryptography;
using System.IO;
using System.Threading;

namespace TeltaZo {
    public class BeforePopulateArg {
        public string tableName, fieldName;
        public object value;
    }

    public class RecordInterface: IDisposable, IEnumerable<RecordReader> {
        /// <summary>
        /// The value is in seconds, as ADO.NET defines CommandTimeout.
        /// </summary>
        const int COMMAND_TIMEOUT = 45;

        /// Costruttore. Crea il recordset sulla base dell'SQL passato. L'SQL può essere incompleto:
        ///  - se non c'è il 'select', viene aggiunto automaticamente
        ///  - se ci sono unioni, bisogna specificare 'select'
        public RecordInterface(string sSelect, DbConnection Connection, bool caseSensitive = false) {
            // The check looks for "select" anywhere in the text, in any case. Example: "a, b FROM
            // t" becomes "SELECT a, b FROM t", while text starting with "(" is left as is.
            string lower = sSelect.ToLower();
            if (!lower.Contains("select")) {
                if (!lower.StartsWith("(")) {
                    sSelect = "SELECT " + sSelect;
                }
            }
            // By default "Id" and "ID" map to the same key. If two columns share a name, the later
            // index wins.
            _fieldPositions = caseSensitive ? (new Dictionary<string, int>()) : (new Dictionary<string, int>(StringComparer.InvariantCultureIgnoreCase));
            _select = sSelect;
            DbCommand Command = _Command = Connection.CreateCommand();
            try {
                _Command.CommandText = sSelect;
                _Command.Connection = Connection;
                // The command is given the transaction tied to this connection, so the query runs
                // inside it.
                _Command.Transaction = Transaction.GetTransaction(Connection);
                _Command.CommandTimeout = COMMAND_TIMEOUT;
                _DataReader = _Command.ExecuteReader();
            }
            finally {
                if (Command != null) {
                    ((IDisposable)Command).Dispose();
                }
            }
            int i = 0;
            while (i < _DataReader.FieldCount) {
                _fieldPositions[_DataReader.GetName(i)] = i;
                i++;
            }
            // Moves to the first row, so the getters work right after construction and Eof is
            // already true for an empty result.
            Read();
            // This is set only when the constructor completes, so Close leaves the reader alone if
            // construction failed.
            _firstRead = true;
        }

        public void Dispose() {
            Close();
        }

        /// Distruttore.
        ~RecordInterface() {
            Close();
        }

        public String select { get { return _select; } }

        /// Indexer: restituisce in forma di stringa, il contenuto del campo del recordset corrente
        /// corrispondente al nome passato.
        public string this[string sField] {
            get {
                return GetString(sField);
            }
        }

        public int GetFieldIndex(string sField) {
            // se non esiste restituisce -1. Uso il dictionary perché il reader non è indifferente al maiusc/minusc
            if (!_fieldPositions.ContainsKey(sField))
                return -1;

            // Gives -1 for unknown names, so callers can test without catching exceptions.
            return _fieldPositions[sField];
        }

        /// Restituisce 'true' se il nome di campo passato corrisponde a uno definito nella query.
        public bool FieldExists(string FieldName) {
            return this.GetFieldIndex(FieldName) >= 0;
        }

        /// Restituisce 'true' se il campo attualmente puntato e' a 'Null'.
        public bool FieldIsNull(int iField) {
            return _DataReader.IsDBNull(iField);
        }

        /// Restituisce 'true' se il campo indicato e' a 'Null'.
        public bool FieldIsNull(string sField) {
            return this.FieldIsNull(GetFieldIndex(sField));
        }

        /// Restituisce in stringa il contenuto del campo puntato del recordset indicato.
        public string GetString(int iField) {
            if (FieldIsNull(iField))
                return null;
            return _DataReader.GetString(iField);
        }

        /// Restituisce in stringa il contenuto del campo puntato del recordset indicato con "" se il campo è nullo
        /// questo per evitare di controllare se il campo è nullo e sostituire stringa vuota ad ogni riga nel programma chiamante
        public string GetSecureString(int iField) {
            object v = GetField(iField);
            // Any column type is turned into text, so an int column holding 12 gives "12".
            return (v != null && v != DBNull.Value) ? v.ToString() : string.Empty;
        }

        /// Restituisce il valore stringa del campo puntato nel recordset.
        public string GetString(string sField) {
            if (FieldIsNull(sField))
                return null;
            return GetString(GetFieldIndex(sField));
        }

        /// Restituisce il valore stringa del campo puntato anche se a null
        public string GetSecureString(string sField) {
            if (FieldIsNull(sField))
                return "";
            return GetSecureString(GetFieldIndex(sField));
        }

        /// recupera un campo generico.
        /// Se il campo non esiste oppure contiene null, ritorna DbNull.
        public object GetField(string sField) {
            int iIndex = GetFieldIndex(sField);
            // An unknown name gives DBNull here, just as a null value does.
            if (iIndex < 0 || _DataReader.IsDBNull(iIndex))
                return DBNull.Value;
            return GetField(iIndex);
        }

        /// recupera un campo generico.
        public object GetField(int iField) {
            return _DataReader.GetValue(iField);
        }

        /// Restituisce il valore numerico del campo corrispondente al nome indicato.
        public int GetInt(string sField) {
            return this.GetInt(sField, 0);
        }

        /// Resituisce il valore numerico del campo indicato.
        public int GetInt(string sField, int Default) {
            if (FieldIsNull(sField))
                return Default;
            return GetInt(GetFieldIndex(sField), Default);
        }

        /// Restituisce il valore numerico del campo puntato nel recordset.
        public int GetInt(int iField) {
            return GetInt(iField, 0);
        }

        /// Resituisce il valore numerico del campo puntato.
        public int GetInt(int iField, int Default) {
            if (_DataReader.IsDBNull(iField))
                return Default;
            // Byte and short columns are widened. Any other type goes to GetInt32, so the provider
            // must supply an int.
            if (_DataReader.GetFieldType(iField) == typeof(byte))
                return _DataReader.GetByte(iField);
            if (_DataReader.GetFieldType(iField) == typeof(short))
                return _DataReader.GetInt16(iField);
            return _DataReader.GetInt32(iField);
        }

        /// Restituisce il valore decimale del campo puntato nel recordset.
        public decimal GetDecimal(string sField) {
            if (FieldIsNull(sField))
                return 0;
            return GetDecimal(GetFieldIndex(sField));
        }

        /// Restituisce il valore decimale del campo corrispondente al nome indicato.
        public decimal GetDecimal(int iField) {
            if (_DataReader.IsDBNull(iField))
                return 0;
            // The explicit cast throws OverflowException for NaN, infinity or values outside the
            // decimal range.
            if (_DataReader.GetFieldType(iField) == typeof(double))
                return (decimal)_DataReader.GetDouble(iField);
            return _DataReader.GetDecimal(iField);
        }

        /// Restituisce il valore in virgola mobile del campo puntato nel recordset.
        public double GetDouble(string sField) {
            return GetDouble(GetFieldIndex(sField));
        }

        /// Restituisce il valore in virgola mobile del campo corrispondente al nome indicato.
        public double GetDouble(int iField) {
            if (_DataReader.IsDBNull(iField))
                return 0;
            if (_DataReader.GetFieldType(iField) == typeof(decimal))
                return (double)_DataReader.GetDecimal(iField);
            if (_DataReader.GetFieldType(iField) == typeof(float))
                return _DataReader.GetFloat(iField);
            return _DataReader.GetDouble(iField);
        }

        /// Restituisce il valore di 'date/time' del campo puntato nel recordset.
        public DateTime GetDateTime(string sField) {
            if (FieldIsNull(sField))
                return new DateTime(0);
            else
                return GetDateTime(GetFieldIndex(sField));
        }

        /// Restituisce il valore di 'date/time' del campo corrispondente al nome indicato.
        public DateTime GetDateTime(int iField) {
            // A null gives DateTime.MinValue, not an exception.
            if (_DataReader.IsDBNull(iField))
                return new DateTime(0);
            else
                return _DataReader.GetDateTime(iField);
        }

        /// Restituisce il valore booleano del campo puntato nel recordset.
        public bool GetBool(string sField) {
            return FieldIsNull(sField) ? false : GetBool(GetFieldIndex(sField));
        }

        /// Restituisce il valore booleano del campo corrispondente al nome indicato.
        public bool GetBool(int iField) {
            return FieldIsNull(iField) ? false : _DataReader.GetBoolean(iField);
        }

        /// Puntatore all prossima riga: restituisce false se la riga corrente era l'ultima,
        /// e quindi non ce ne sono altre successive.
        public bool Read() {
            // Once the end is reached the reader is never advanced again, so repeated calls keep
            // returning false.
            if (_eof)
                return false;
            _eof = !_DataReader.Read();
            return !_eof;
        }

        public void Close() {
            // The command is set to null after disposal, so Close can run again from Dispose and
            // from the destructor.
            if (_firstRead) {
                if (!_DataReader.IsClosed)
                    _DataReader.Close();
            }
            if (_Command != null) {
                _Command.Dispose();
                _Command = null;
            }
        }

        /// <summary>
        /// Copia i valori del record corrente nei membri dell'oggetto che corrispondono ai campi della query.
        /// </summary>
        public void ReadRecord(object o, bool preferSerialize = false, bool acceptDefault = true) {
            if (o == null || this.Eof)
                return;

            // The member map is built from the first object passed and then cached. Later calls
            // reuse it even for an object of another type.
            if (_fieldsMapToObject == null) {
                _fieldsMapToObject = new Dictionary<string, MemberInfo>();
                foreach (var b in ReflectUti.EnumFields(o.GetType(), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy, true)) {
                    if (ReflectUti.HasAttribute<NoSerializeAttribute>(b))
                        continue;
                    string dbField = ReflectUti.Name(b, null, acceptDefault: acceptDefault, preferSerialize: preferSerialize);
                    if (dbField == null)
                        continue;
                    int i = GetFieldIndex(dbField);
                    if (i < 0)
                        continue;
                    // The key is the reader's own spelling of the name, so the later GetField
                    // lookup finds the column.
                    _fieldsMapToObject[GetFieldName(i)] = b;
                }
            }

            foreach (var f in _fieldsMapToObject) {
                var member = f.Value;
                object v = ReflectUti.ConvertTo(GetField(f.Key), ReflectUti.FieldType(member));
                // Null or DBNull values leave the member as it was, keeping whatever default the
                // object already had.
                if (v != DBNull.Value && v != null)
                    ReflectUti.SetValue(member, o, v);
            }
        }

        /// <summary>
        /// Legge il primo record della query nell'oggetto passato. Restituisce false se non ci sono record.
        /// </summary>
        public static bool ReadRecord(string sql, object o, DbConnection connection) {
            using (var r = new RecordInterface(sql, connection)) {
                if (r.Eof)
                    return false;
                // Only the first row is copied. It returns true whenever the query gives at least
                // one row.
                r.ReadRecord(o, preferSerialize: true);
            }
            return true;
        }

        /// <summary>
        /// Restituisce la lista degli oggetti letti dai record, nell'ordine restituito dalla query.
        /// </summary>
        public static List<T> ReadRecords<T>(string sql, DbConnection connection) {
            // An empty result gives an empty list, never null.
            var records = new List<T>();
            using (var r = new RecordInterface(sql, connection)) {
                // Each pass yields the current row and then advances. The enumerator closes the
                // reader only when the loop runs to the end.
                foreach (var record in r) {
                    var o = (T)ReflectUti.Create(typeof(T));
                    record.GetRecord(o, true);
                    records.Add(o);
                }
            }
            return records;
        }

        /// Fine del recordset.
        public bool Eof {
            get {
                return _eof;
            }
        }

        /// Numero di campi nel record.
        public int FieldCount {
            get {
                return _DataReader.VisibleFieldCount;
            }
        }

        /// Elenco nomi dei campi nella select.
        public IEnumerable<string> fields {
            get {
                for (int i = 0; i < _DataReader.VisibleFieldCount; i++)
                    yield return _DataReader.GetName(i);
            }
        }

        /// Restituisce il nome del campo di cui passiamo l'indice.
        public string GetFieldName(int Index) {
            return _DataReader.GetName(Index);
        }

        public Type GetFieldType(int Index) {
            return _DataReader.GetFieldType(Index);
        }

        /// <summary>
        /// Restituisce il contenuto del campo stringa localizzato in base alla lingua corrente.
        /// Il campo stringa localizzato e' formato dalla stringa di base seguita dalla
        /// stringa 'IT' o 'EN', a seconda della lingua corrente.
        /// Se il campo localizzato corrisponde a una stringa vuota o ai campi non esistono, viene
        /// restituita la stringa della lingua predefinita (italiano).
        /// </summary>
        public string GetLocalizedField(string FieldName) {
            // Example: with culture en-US the suffix is "EN", so for "Desc" the order is DescEN,
            // then Desc, then DescIT.
            string language = System.Threading.Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName.ToUpper();
            string LocalizedField;

            if (this.FieldExists(FieldName + language)) {
                LocalizedField = GetString(FieldName + language);
                if (!StringUti.IsNull(LocalizedField))
                    return LocalizedField;
            }

            LocalizedField = FieldExists(FieldName) ? GetSecureString(FieldName) : string.Empty;

            if (StringUti.IsNull(LocalizedField)) {
                // The Italian column is tried only when the current language is not Italian.
                // Otherwise the base value, possibly empty, is returned.
                if (language != "IT") {
                    if (FieldExists(FieldName + "IT")) {
                        LocalizedField = GetString(FieldName + "IT");
                    }
                }
            }

            return LocalizedField;
        }

        /// <summary>
        /// Legge il record con l'id indicato dalla tabella passata.
        /// </summary>
        public static T ReadRecord<T>(string tableName, int id, DbConnection connection, bool preferSerialize = true) where T : class {
            return RecordInterface.ReadRecord<T>("SELECT * FROM " + SqlUti.Enclose(connection, tableName) + " WHERE id = " + id, connection, preferSerialize);
        }

        /// <summary>
        /// ATTENZIONE AI TIPI! Vengono assegnati solo i campi il cui tipo coincide esattamente
        /// con quello del membro dell'oggetto.
        /// </summary>
        public static T ReadRecord<T>(string sql, DbConnection connection, bool preferSerialize = true) where T : class {
            using (var r = new RecordInterface(sql, connection)) {
                // Returns null when there are no rows and reads only the first row.
                if (r.Eof)
                    return null;
                T o = ReflectUti.Create(typeof(T)) as T;
                foreach (var b in ReflectUti.EnumFields(typeof(T), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, false)) {
                    if (ReflectUti.HasAttribute<NoSerializeAttribute>(b))
                        continue;
                    string dbField = ReflectUti.Name(b, null, acceptDefault: true, preferSerialize: preferSerialize);
                    if (dbField == null)
                        continue;
                    int i = r.GetFieldIndex(dbField);
                    if (i < 0)
                        continue;
                    object f = r.GetField(i);
                    if (f == DBNull.Value)
                        continue;
                    // Types must match exactly, so an int column is not copied into a long member.
                    if (ReflectUti.FieldType(b) != f.GetType())
                        continue;
                    ReflectUti.SetValue(b, o, f);
                }
                return o;
            }
        }

        /// Lettore del record corrente; null a fine recordset.
        public RecordReader recordReader {
            get {
                if (Eof)
                    return null;
                // Each access creates a new reader over the current row.
                return new RecordReader(this);
            }
        }

        public IEnumerator<RecordReader> GetEnumerator() {
            // Enumeration runs only once: a second foreach finds Eof set and yields nothing.
            while (!this.Eof) {
                var r = new RecordReader(this);
                yield return r;
                this.Read();
            }
            this.Close();
        }

        /// Per ottenere il primo elemento dell'enumerazione (lo accede)
        public IEnumerable<RecordReader> first {
            get {
                // Yields at most one row, then closes, so later reads on this instance find the
                // reader closed.
                if (!this.Eof)
                    yield return new RecordReader(this);
                this.Close();
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        private DbCommand _Command;
        private DbDataReader _DataReader;
        private bool _eof = false;
        private bool _firstRead = false;
        private string _select;
        private Dictionary<string, MemberInfo> _fieldsMapToObject = null;
        /// <summary>
        /// The constructor always replaces this dictionary, using the comparer that matches
        /// caseSensitive.
        /// </summary>
        private Dictionary<string, int> _fieldPositions = new Dictionary<string, int>(StringComparer.InvariantCultureIgnoreCase);
    }
}
