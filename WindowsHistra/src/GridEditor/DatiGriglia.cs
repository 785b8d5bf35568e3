/*
 * Carries one editable grid-line row and orders rows ascending by coordinate, so lists of rows can
 * be sorted.
 */
using System;

namespace WindowsHistra.GridEditor
{
    public class DatiGriglia : IComparable<DatiGriglia>
    {
        public int Key { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public float Coordinate { get; set; }
        public bool IsVisible { get; set; }
        public bool IsSeismic { get; set; }

        public DatiGriglia(int Key)
        {
            this.Key = Key;
        }

        public int CompareTo(DatiGriglia other)
        {
            // Negating the reversed comparison sorts ascending: with this at 100 and other at 200
            // the result is -1, so lower coordinates come first.
            return -other.Coordinate.CompareTo(this.Coordinate);
        }
    }
}
