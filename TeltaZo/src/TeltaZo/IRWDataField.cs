namespace TeltaZo
{
    public interface IRWField
    {
        bool Enabled { get; set; }
        bool ReadOnly { get; }
    }

    /// <summary>
    /// A data-aware editor whose value can be read back as well as set.
    /// </summary>
    public interface IRWDataField : IRDataField, IRWField
    {
        new object DataValue { get; set; }
        int MaxLength { get; set; }
    }

    /// <summary>
    /// An editor that DataInterfaceBase must not write to the record.
    /// </summary>
    public interface IRWIgnorable
    {
        bool mustIgnore { get; }
    }

    public interface IScaleAttribute
    {
        object unitType { get; }
    }

    public class ContinueEventArgs : System.EventArgs
    {
        /// <summary>
        /// A handler sets it false to stop what raised the event.
        /// </summary>
        public bool Continue = true;
    }

    /// <summary>
    /// A prime factor and its exponent (MathUti.Factorize).
    /// </summary>
    public class TwoInteger
    {
        public int i1;
        public int i2;
    }

    public class TwoLong
    {
        public long i1;
        public int i2;
    }

    /// <summary>
    /// One row of a RecordInterface, handed out while enumerating it.
    /// </summary>
    public class RecordReader
    {
        public readonly RecordInterface record;

        public RecordReader(RecordInterface record)
        {
            this.record = record;
        }

        public object this[int index] => record.GetField(index);

        public object GetField(string name)
        {
            return record.GetField(name);
        }

        public int GetFieldAsInt(string name, int defaultValue)
        {
            return SqlUti.GetValueAsInt(record.GetField(name), defaultValue);
        }

        /// <summary>
        /// Copies the row into the members of o named like its columns.
        /// </summary>
        public void GetRecord(object o, bool preferSerialize)
        {
            record.ReadRecord(o, preferSerialize);
        }
    }

    /// <summary>
    /// Generic A*: nodes ordered by their total cost in the open list (BelleLio.SortedListExtensions).
    /// </summary>
    public class AStar2<T> where T : class, AStar2<T>.INode
    {
        public interface INode
        {
            double totalCost { get; }
        }
    }
}
