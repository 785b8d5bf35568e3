// Stand-in for the Windows Installer COM automation types (Installer, Database, View, Record) that
// HistraStarter uses to read one value of an .msi Property table. There is no Windows Installer engine
// here: a view fetches no record, and nothing is read from this machine.
namespace WindowsInstaller
{
    public class Installer
    {
        public Database OpenDatabase(string databasePath, int openMode)
        {
            return new Database();
        }

        public Record CreateRecord(int count)
        {
            return new Record(count);
        }
    }

    public class Database
    {
        public View OpenView(string sql)
        {
            return new View();
        }
    }

    public class View
    {
        /// <summary>Runs the query: without the engine there is nothing to run it on.</summary>
        public void Execute(Record parameters)
        {
        }

        /// <summary>The next record of the result; null when there is none (always, without the engine).</summary>
        public Record Fetch()
        {
            return null;
        }
    }

    public class Record
    {
        public Record(int count)
        {
            StringData = new RecordFields(count);
        }

        /// <summary>The fields as strings, indexed from 1 (index 0 is the record's format field).</summary>
        public RecordFields StringData { get; }
    }

    public class RecordFields
    {
        private readonly string[] _fields;

        public RecordFields(int count)
        {
            _fields = new string[count + 1];
        }

        public string this[int field]
        {
            get { return _fields[field] ?? ""; }
            set { _fields[field] = value; }
        }
    }
}
