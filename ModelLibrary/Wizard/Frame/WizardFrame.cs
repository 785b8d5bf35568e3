using System;
using System.Collections.Generic;
using TeltaZo;

namespace ModelLibrary.Wizard.Frame
{
    /// <summary>
    /// Bay of the frame along x or y.
    /// </summary>
    public class FrameSpan
    {
        [Serialize("Length")] public float Length { get; set; }
    }

    /// <summary>
    /// Storey of the frame: its height (Length), the section templates of its beams and
    /// columns, its slab.
    /// </summary>
    public class FrameFloor
    {
        [Serialize("Length")] public float Length { get; set; }
        [Serialize("BeamName")] public string BeamName { get; set; } = "";
        [Serialize("BeamTemplateKey")] public int BeamTemplateKey { get; set; } = -1;
        [Serialize("ColumnName")] public string ColumnName { get; set; } = "";
        [Serialize("ColumnTemplateKey")] public int ColumnTemplateKey { get; set; } = -1;
        [Serialize("HasSlab")] public bool HasSlab { get; set; }
        [Serialize("SlabName")] public string SlabName { get; set; } = "";
        [Serialize("SlabTemplateKey")] public int SlabTemplateKey { get; set; } = -1;
    }

    /// <summary>
    /// Data of the framed structure wizard: the bays along x and y and the storeys. The simple
    /// settings (counts, common lengths, sections, slab) rewrite the lists; in advanced mode
    /// each bay and storey is edited by itself.
    /// </summary>
    public class WizardFrame
    {
        int _nFloors, _nSpanX, _nSpanY;
        float _hFloors, _lenSpanX, _lenSpanY;
        string _beamName = "", _columnName = "", _slabName = "";
        int _beamKey = -1, _columnKey = -1, _slabKey = -1;
        bool _hasSlab;

        [SerializeList("Floors", true, false, 0, "Floor")] public List<FrameFloor> Floors { get; set; } = new List<FrameFloor>();
        [SerializeList("SpansX", true, false, 0, "Span")] public List<FrameSpan> SpansX { get; set; } = new List<FrameSpan>();
        [SerializeList("SpansY", true, false, 0, "Span")] public List<FrameSpan> SpansY { get; set; } = new List<FrameSpan>();
        [Serialize("IsAdvanced")] public bool IsAdvanced { get; set; }

        /// <summary>
        /// Resets the frame: nFloors storeys hFloors high, nSpanX bays lenSpanX long along x and
        /// nSpanY bays lenSpanY long along y, with those beam, column and slab sections.
        /// </summary>
        public void Init(int nFloors, float hFloors, int nSpanX, float lenSpanX, int nSpanY, float lenSpanY, string beamName, string columnName, int beamKey, int columnKey, int slabKey, string slabName, bool hasSlab)
        {
            // The lists are cleared first so that Resize rebuilds every item. The common fields
            // are set before the counts because NewFloor and the span factories read them.
            Floors.Clear();
            SpansX.Clear();
            SpansY.Clear();
            IsAdvanced = false;
            _beamName = beamName; _beamKey = beamKey;
            _columnName = columnName; _columnKey = columnKey;
            _slabName = slabName; _slabKey = slabKey;
            _hasSlab = hasSlab;
            _hFloors = hFloors; _lenSpanX = lenSpanX; _lenSpanY = lenSpanY;
            // The property setters are used here, not the fields, so that Resize fills the lists.
            this.nFloors = nFloors;
            this.nSpanX = nSpanX;
            this.nSpanY = nSpanY;
        }

        /// <summary>
        /// Negative counts become 0. Growing a list appends items built from the current common
        /// settings, and shrinking drops items from the end, so the items that remain keep their
        /// own edits.
        /// </summary>
        public int nFloors { get => _nFloors; set { _nFloors = Math.Max(0, value); Resize(Floors, _nFloors, NewFloor); } }
        public int nSpanX { get => _nSpanX; set { _nSpanX = Math.Max(0, value); Resize(SpansX, _nSpanX, () => new FrameSpan { Length = _lenSpanX }); } }
        public int nSpanY { get => _nSpanY; set { _nSpanY = Math.Max(0, value); Resize(SpansY, _nSpanY, () => new FrameSpan { Length = _lenSpanY }); } }

        /// <summary>
        /// Setting a common value overwrites it in every item, including values edited one by one
        /// in advanced mode.
        /// </summary>
        public float HFloors { get => _hFloors; set { _hFloors = value; Floors.ForEach(f => f.Length = value); } }
        public float LenSpanX { get => _lenSpanX; set { _lenSpanX = value; SpansX.ForEach(s => s.Length = value); } }
        public float LenSpanY { get => _lenSpanY; set { _lenSpanY = value; SpansY.ForEach(s => s.Length = value); } }

        public string BeamName { get => _beamName; set { _beamName = value; Floors.ForEach(f => f.BeamName = value); } }
        public int BeamTemplateKey { get => _beamKey; set { _beamKey = value; Floors.ForEach(f => f.BeamTemplateKey = value); } }
        public string ColumnName { get => _columnName; set { _columnName = value; Floors.ForEach(f => f.ColumnName = value); } }
        public int ColumnTemplateKey { get => _columnKey; set { _columnKey = value; Floors.ForEach(f => f.ColumnTemplateKey = value); } }
        public string SlabName { get => _slabName; set { _slabName = value; Floors.ForEach(f => f.SlabName = value); } }
        public int SlabTemplateKey { get => _slabKey; set { _slabKey = value; Floors.ForEach(f => f.SlabTemplateKey = value); } }
        public bool HasSlab { get => _hasSlab; set { _hasSlab = value; Floors.ForEach(f => f.HasSlab = value); } }

        FrameFloor NewFloor()
        {
            return new FrameFloor { Length = _hFloors, BeamName = _beamName, BeamTemplateKey = _beamKey, ColumnName = _columnName, ColumnTemplateKey = _columnKey, HasSlab = _hasSlab, SlabName = _slabName, SlabTemplateKey = _slabKey };
        }

        static void Resize<T>(List<T> list, int n, Func<T> create)
        {
            while (list.Count < n)
                list.Add(create());
            if (list.Count > n)
                list.RemoveRange(n, list.Count - n);
        }

        // Adds after the last item (a copy of it when there is one), or inserts a copy of item
        // index after it; the counts follow the lists.
        public void AddCampataX() { InsertCampataX(SpansX.Count - 1); }
        public void AddCampataY() { InsertCampataY(SpansY.Count - 1); }
        public void AddPiano() { InsertPiano(Floors.Count - 1); }

        /// <summary>
        /// Only the backing count is updated, to match the list; the list has already grown, so
        /// Resize has nothing to do.
        /// </summary>
        public void InsertCampataX(int index) { Insert(SpansX, index, s => new FrameSpan { Length = s?.Length ?? _lenSpanX }); _nSpanX = SpansX.Count; }
        public void InsertCampataY(int index) { Insert(SpansY, index, s => new FrameSpan { Length = s?.Length ?? _lenSpanY }); _nSpanY = SpansY.Count; }
        public void InsertPiano(int index)
        {
            // Every field is copied, so the new floor does not share anything with the floor it
            // copies.
            Insert(Floors, index, f => f == null ? NewFloor() : new FrameFloor { Length = f.Length, BeamName = f.BeamName, BeamTemplateKey = f.BeamTemplateKey, ColumnName = f.ColumnName, ColumnTemplateKey = f.ColumnTemplateKey, HasSlab = f.HasSlab, SlabName = f.SlabName, SlabTemplateKey = f.SlabTemplateKey });
            _nFloors = Floors.Count;
        }

        static void Insert<T>(List<T> list, int index, Func<T, T> copy) where T : class
        {
            // An index outside the list gives no source, and the copy function then builds a
            // default item.
            T source = index >= 0 && index < list.Count ? list[index] : null;
            // The insert position is clamped to 0..Count, so an index at or past the last item
            // appends.
            list.Insert(Math.Min(list.Count, Math.Max(0, index + 1)), copy(source));
        }

        public void DeleteCampataX(int index) { RemoveAt(SpansX, index); _nSpanX = SpansX.Count; }
        public void DeleteCampataY(int index) { RemoveAt(SpansY, index); _nSpanY = SpansY.Count; }
        public void DeletePiano(int index) { RemoveAt(Floors, index); _nFloors = Floors.Count; }

        static void RemoveAt<T>(List<T> list, int index)
        {
            // Indexes outside the list are ignored, and the count stays as it was.
            if (index >= 0 && index < list.Count)
                list.RemoveAt(index);
        }

        public void MoveUpCampataX(int index) { Swap(SpansX, index, index - 1); }
        public void MoveDownCampataX(int index) { Swap(SpansX, index, index + 1); }
        public void MoveUpCampataY(int index) { Swap(SpansY, index, index - 1); }
        public void MoveDownCampataY(int index) { Swap(SpansY, index, index + 1); }
        public void MoveUpFloor(int index) { Swap(Floors, index, index - 1); }
        public void MoveDownFloor(int index) { Swap(Floors, index, index + 1); }

        static void Swap<T>(List<T> list, int i, int j)
        {
            // Moving the first item up or the last one down leaves the list unchanged.
            if (i < 0 || j < 0 || i >= list.Count || j >= list.Count)
                return;
            T t = list[i];
            list[i] = list[j];
            list[j] = t;
        }
    }
}
