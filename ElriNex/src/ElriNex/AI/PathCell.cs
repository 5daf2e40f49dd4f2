using System.Collections.Generic;
using ElriNex;

namespace ElriNex.AI
{
    /// <summary>
    /// Grid cell for the A* search. Equality uses only X and Z, while ordering uses FullPath, so
    /// sorting a list puts the cell with the lowest estimated total cost first.
    /// </summary>
    public class PathCell : System.IEquatable<PathCell>, System.IComparable<PathCell>, IComparer<PathCell>
    {
        private int x, z;
        private int fullPath;
        private int heuristic;

        /// <summary>
        /// Create new object free
        /// </summary>
        public PathCell()
        {
            Free();
        }

        // Create with x, z position
        public PathCell(int x, int z)
        {
            Free();
            this.x = x;
            this.z = z;
        }

        public PathCell(PathCell source)
        {
            Free();
            x = source.x;
            z = source.z;
        }

        /// <summary>
        /// X position in grid
        /// </summary>
        public int X { get { return x; } }
        /// <summary>
        /// Z position in grid
        /// </summary>
        public int Z { get { return z; } }
        /// <summary>
        /// Previous cell in the path (if any)
        /// </summary>
        public PathCell Previous { get; set; }
        /// <summary>
        /// Full path value (heuristic + distance from start)
        /// </summary>
        public int FullPath { get { return fullPath; } }
        /// <summary>
        /// Distance from start
        /// </summary>
        public int FromStart { get; set; }

        /// <summary>
        /// Set cell X and Z
        /// </summary>
        /// <param name="x"></param>
        /// <param name="z"></param>
        public void SetXZ(int x, int z)
        {
            Free();
            this.x = x;
            this.z = z;
        }

        public void Free()
        {
            // Clears position, costs and the Previous link; every constructor and SetXZ call this
            // first so no stale path data survives.
            z = x = FromStart = fullPath = heuristic = 0;
            Previous = null;
        }

        public bool Equals(PathCell other)
        {
            // Position-only equality lets List.Contains and IndexOf match a freshly created cell
            // against a stored one with the same coordinates.
            return other.x == x && other.z == z;
        }

        public int CompareTo(PathCell other)
        {
            if (fullPath == other.fullPath)
                return 0;

            return fullPath < other.fullPath ? -1 : 1;
        }

        public int Compare(PathCell a, PathCell b)
        {
            if (a.fullPath == b.fullPath)
                return 0;

            return a.fullPath < b.fullPath ? -1 : 1;
        }

        public void CalcHeuristic(PathCell destination)
        {
            // Manhattan distance suits 4-way moves of cost 1. FromStart must be set before this
            // call. Example: (1,2) towards (4,0) with FromStart 3 gives heuristic 3+2=5 and
            // FullPath 8.
            heuristic = MathTools.Abs(x - destination.x) + MathTools.Abs(z - destination.z);
            fullPath = FromStart + heuristic;
        }
    }
}
