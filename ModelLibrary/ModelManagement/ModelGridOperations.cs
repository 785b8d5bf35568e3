using System.Collections.Generic;
using System.Linq;
using ModelLibrary;
using Objects.Object;
using UtilityLibrary.Tipi;

namespace ModelManagement
{
    /// <summary>
    /// Levels of the drawing grid: the coordinates of the visible grid lines along each axis, and
    /// the current level the view works on (a Z level in the XY view, a Y level in the XZ view).
    /// </summary>
    public static class ModelGridOperations
    {
        static readonly Dictionary<DirectionEnum, List<float>> _levels = new Dictionary<DirectionEnum, List<float>>();

        public static DirectionEnum CurrentDirection { get; private set; } = DirectionEnum.Z;
        public static int CurrentIndex { get; private set; }

        /// <summary>
        /// The current level, 0 when its axis has no grid lines.
        /// </summary>
        public static float CurrentLevel => GetLevels(CurrentDirection).ElementAtOrDefault(CurrentIndex);

        public static List<float> GetLevels(DirectionEnum direction)
        {
            return _levels.TryGetValue(direction, out var list) ? list : new List<float>();
        }

        /// <summary>
        /// The levels of the visible grid lines of the model along direction, lowest first.
        /// </summary>
        public static List<float> GetLevels(Collections collections, DirectionEnum direction)
        {
            return collections.GridCoordinates.Collection.Values.Where(g => g.Visible && g.Direction == direction).Select(x => x.Coordinate).Distinct().OrderBy(x => x).ToList();
        }

        /// <summary>
        /// Reads the levels from the grid lines of the model.
        /// </summary>
        public static void Init(Collections collections)
        {
            _levels.Clear();
            foreach (DirectionEnum d in collections.GridCoordinates.Collection.Values.Select(g => g.Direction).Distinct())
                _levels[d] = GetLevels(collections, d);
            CurrentIndex = 0;
        }

        /// <summary>
        /// Makes the lowest level of the axis normal to the view the current one.
        /// </summary>
        public static void SetCurrentLevel(ViewDirectionEnum view)
        {
            CurrentDirection = view == ViewDirectionEnum.XY ? DirectionEnum.Z : DirectionEnum.Y;
            CurrentIndex = 0;
        }
    }
}
