using System.Collections.Generic;
using System.Linq;
using Objects;
using Objects.Object;
using TeltaZo;

namespace ModelLibrary
{
    /// <summary>
    /// Elements of one kind, kept by key.
    /// </summary>
    public class ElementCollection<T> where T : Element
    {
        [SerializeList("Collection", true, false, 0, "Element")]
        public SortedList<int, T> Collection { get; set; } = new SortedList<int, T>();

        public int Count => Collection.Count;

        /// <summary>
        /// Highest key in use, 0 when empty.
        /// </summary>
        public int lastKey => Collection.Count == 0 ? 0 : Collection.Keys[Collection.Count - 1];

        /// <summary>
        /// Element with that key, or null.
        /// </summary>
        public T Get(int key)
        {
            return Collection.TryGetValue(key, out T item) ? item : null;
        }

        /// <summary>
        /// Adds the element under its key; an element without a key (0 or less) or with a key
        /// already in use gets the next free key. Returns the key.
        /// </summary>
        public int Insert(T item)
        {
            if (item.Key <= 0 || Collection.ContainsKey(item.Key))
                item.Key = lastKey + 1;
            Collection.Add(item.Key, item);
            return item.Key;
        }

        public bool Remove(int key)
        {
            return Collection.Remove(key);
        }

        public bool ContainsKey(int key)
        {
            return Collection.ContainsKey(key);
        }

        public void Clear()
        {
            Collection.Clear();
        }

        /// <summary>
        /// Lowest key, -1 when empty.
        /// </summary>
        public int GetFirstKey()
        {
            return Collection.Count == 0 ? -1 : Collection.Keys[0];
        }
    }

}

namespace Objects.Object
{
    /// <summary>
    /// Grid lines of the model.
    /// </summary>
    public class GridCoordinateCollection : ModelLibrary.ElementCollection<GridCoordinate>
    {
    }

    /// <summary>
    /// Layers of the model and the current one (new elements go to the current layer).
    /// </summary>
    public class LayerCollection : ModelLibrary.ElementCollection<Layer>
    {
        [Serialize("LayerCurrent")]
        public int LayerCurrent { get; set; } = -1;

        /// <summary>
        /// Key of the first layer meant for that kind of element, or null when there is none.
        /// </summary>
        public int? getLayerKey(LayerSetting setting)
        {
            Layer layer = Collection.Values.FirstOrDefault(l => l.Setting == setting);
            return layer?.Key;
        }
    }

    /// <summary>
    /// Reference lines of the model.
    /// </summary>
    public class LineReferenceCollection : ModelLibrary.ElementCollection<LineReference>
    {
    }
}
