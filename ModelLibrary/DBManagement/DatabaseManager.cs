using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Objects.ElementStates;

namespace DBManagement
{
    /// <summary>
    /// Results database of a model: records of analysis results (element and node states,
    /// modal values, pushover curve points ...), each belonging to an analysis, combination and
    /// step, kept by table. The records live in memory and in a file beside the model (one JSON
    /// line per record, with its table and type); Insert queues a record, FlushAndWait writes the
    /// queued ones.
    /// </summary>
    public class DatabaseBase
    {
        public enum Tables
        {
            ElementStates,
            NodeStates,
            ModalValues,
            InverseTriangularValues,
            PushOverValues
        }

        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Objects };
        private readonly Dictionary<Tables, List<StateBase>> tables = new Dictionary<Tables, List<StateBase>>();
        private readonly List<KeyValuePair<Tables, StateBase>> pending = new List<KeyValuePair<Tables, StateBase>>();
        private readonly object sync = new object();

        public DatabaseBase(string path)
        {
            Path = path;
            foreach (Tables t in Enum.GetValues(typeof(Tables)))
                tables[t] = new List<StateBase>();
        }

        public string Path { get; private set; }

        public bool exists
        {
            get { return File.Exists(Path); }
        }

        /// <summary>Reads the records of the file.</summary>
        public void Open()
        {
            lock (sync)
            {
                foreach (var t in tables.Values)
                    t.Clear();
                pending.Clear();
                if (!exists)
                    return;
                foreach (string line in File.ReadLines(Path).Where(l => l.Length > 0))
                {
                    int tab = line.IndexOf('\t');
                    var table = (Tables)Enum.Parse(typeof(Tables), line.Substring(0, tab));
                    tables[table].Add((StateBase)JsonConvert.DeserializeObject(line.Substring(tab + 1), settings));
                }
            }
        }

        public void Insert(Tables table, StateBase record)
        {
            lock (sync)
            {
                tables[table].Add(record);
                pending.Add(new KeyValuePair<Tables, StateBase>(table, record));
            }
        }

        /// <summary>Writes the queued records to the file.</summary>
        public void FlushAndWait()
        {
            lock (sync)
            {
                if (pending.Count == 0)
                    return;
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(Path)));
                File.AppendAllLines(Path, pending.Select(r => r.Key + "\t" + JsonConvert.SerializeObject(r.Value, settings)));
                pending.Clear();
            }
        }

        /// <summary>Records of a table of one analysis and combination (and step, when step is 0 or more).</summary>
        public List<T> Select<T>(Tables table, int analysisKey, int combination, int step = -1) where T : StateBase
        {
            lock (sync)
                return tables[table].OfType<T>().Where(r => r.AnalysisKey == analysisKey && r.Combination == combination && (step < 0 || r.Step == step)).ToList();
        }

        /// <summary>Removes the results of one analysis and combination (before it runs again).</summary>
        public void Delete(int analysisKey, int combination)
        {
            lock (sync)
            {
                foreach (var t in tables.Values)
                    t.RemoveAll(r => r.AnalysisKey == analysisKey && r.Combination == combination);
                pending.RemoveAll(r => r.Value.AnalysisKey == analysisKey && r.Value.Combination == combination);
                Rewrite();
            }
        }

        /// <summary>Removes every result.</summary>
        public void Clear()
        {
            lock (sync)
            {
                foreach (var t in tables.Values)
                    t.Clear();
                pending.Clear();
                if (exists)
                    File.Delete(Path);
            }
        }

        private void Rewrite()
        {
            if (!exists)
                return;
            File.WriteAllLines(Path, tables.SelectMany(t => t.Value.Where(r => !pending.Any(p => p.Value == r))
                .Select(r => t.Key + "\t" + JsonConvert.SerializeObject(r, settings))));
        }
    }

    /// <summary>The results database of the model in use.</summary>
    public static class DatabaseManager
    {
        public static DatabaseBase database;

        /// <summary>
        /// Opens the results database in the results folder path (MVCManager.GetDBresults), its
        /// file Results.db; its records are read when the file exists.
        /// </summary>
        public static void Init(string path)
        {
            database = new DatabaseBase(System.IO.Path.Combine(path, "Results.db"));
            database.Open();
        }

        /// <summary>Writes what is queued and releases the database.</summary>
        public static void Close()
        {
            if (database != null)
                database.FlushAndWait();
            database = null;
        }
    }

    /// <summary>Point of a pushover curve: displacement of a model point (-1: the control node) and base shear, per direction.</summary>
    public class PushOverValues : StateBase
    {
        public int ModelPointKey { get; set; }
        public double Ux { get; set; }
        public double Uy { get; set; }
        public double Uz { get; set; }
        public double Fx { get; set; }
        public double Fy { get; set; }
        public double Fz { get; set; }
    }
}
