using UnityEngine;
using System.Collections.Generic;

namespace ElriNex.AI
{
    /// <summary>
    /// A* pathfinder for 2D grid with dinstance between adjacent cells = 1 
    /// </summary>
    public static class PathFinder
    {
        static bool initialized = false;
        /// <summary>
        /// Shared by every call; FreeLists empties them at the start of each search.
        /// </summary>
        static List<PathCell> toCheck, checkedCells;
        /// <summary>
        /// A grid value of 0 marks a blocked cell; any other value is walkable.
        /// </summary>
        const int EMPTY = 0;
        const int DISTANCE_BETWEEN = 1;

        public static List<PathCell> GetPath(int[,] grid, PathCell start, PathCell destination)
        {
            // if destination cell is empty (0), path can`t be found
            if (grid[destination.X, destination.Z] == EMPTY)
                return null;

            int gridW = grid.GetLength(0);
            int gridH = grid.GetLength(1);

            FreeLists();

            // add start cell
            PathCell startCell = new PathCell(start);
            startCell.CalcHeuristic(destination);
            toCheck.Add(startCell);

            // while exists at least one cell to check check it.
            while (toCheck.Count > 0)
            {
                // Re-sorting each pass moves the lowest FullPath to index 0. List.Sort is not
                // stable, so cells with equal FullPath come out in no fixed order.
                toCheck.Sort();
                PathCell checkedCell = toCheck[0];

                // if cell to check is destination, return path to it
                if (checkedCell.Equals(destination))
                    return GetPathForCell(checkedCell);

                // remove from to cell to check and add to checked
                toCheck.Remove(checkedCell);
                checkedCells.Add(checkedCell);

                // get all neighbour cell
                var neighbours = GetNeighbours(checkedCell, destination, grid, gridW, gridH);

                // check all neighbours
                foreach (var item in neighbours)
                {
                    // if cell was already checked, continue
                    if (checkedCells.Contains(item))
                        continue;
                    // if cell was to check already, check updates needed
                    else if (toCheck.Contains(item))
                    {
                        int index = toCheck.IndexOf(item);
                        PathCell cellToCheck = toCheck[index];

                        // if could get better patch set updates
                        if (cellToCheck.FromStart > item.FromStart)
                        {
                            cellToCheck.Previous = checkedCell;
                            cellToCheck.FromStart = item.FromStart;
                            cellToCheck.CalcHeuristic(destination);
                        }
                    }
                    // if cell wasnt check, add it to to check list
                    else
                        toCheck.Add(item);
                }
            }

            // default result - could not found path.
            return null;
        }

        /// <summary>
        /// Gives one direction per step, so the result holds path.Count - 1 entries: empty when
        /// start equals destination, null when no path exists. +x is Right, -x Left, +z Forward, -z
        /// Backward.
        /// </summary>
        public static List<PathDirection> GetDirections(int[,] grid, PathCell start, PathCell destination)
        {
            List<PathCell> path = GetPath(grid, start, destination);

            if (path == null)
                return null;

            List<PathDirection> findedDirs = new List<PathDirection>();

            int pathLength = path.Count;

            int xOffset, zOffset;
            PathDirection dir = PathDirection.Deadlock;

            for (int i = 0; i < pathLength - 1; i++)
            {
                xOffset = path[i + 1].X - path[i].X;
                zOffset = path[i + 1].Z - path[i].Z;

                if (xOffset > 0)
                    dir = PathDirection.Right;
                else if (xOffset < 0)
                    dir = PathDirection.Left;
                else if (zOffset > 0)
                    dir = PathDirection.Forward;
                else if (zOffset < 0)
                    dir = PathDirection.Backward;
                else
                    dir = PathDirection.Deadlock;

                findedDirs.Add(dir);
            }

            return findedDirs;
        }

        /// <summary>
        /// Candidates come in the order +x, -x, +z, -z. Cells outside the grid or holding 0 are
        /// skipped. Each new cell links back to `cell` at one more step from the start.
        /// </summary>
        static List<PathCell> GetNeighbours(PathCell cell, PathCell destination, int[,] grid, int gridWidth, int gridHeight)
        {
            List<PathCell> neighbours = new List<PathCell>();

            // cell neigbour positions depend on cell positions
            int[] xx = { cell.X + DISTANCE_BETWEEN, cell.X - DISTANCE_BETWEEN, cell.X, cell.X };
            int[] zz = { cell.Z, cell.Z, cell.Z + DISTANCE_BETWEEN, cell.Z - DISTANCE_BETWEEN };

            // for all positions
            int nx, nz;
            for (int i = 0; i < 4; i++)
            {
                nx = xx[i];
                nz = zz[i];

                // skip cell if position is wrong
                if (nx < 0 || nx >= gridWidth || nz < 0 || nz >= gridHeight)
                    continue;

                // skip cell if his cell value is 0 (empty)
                if (grid[nx, nz] == EMPTY)
                    continue;

                // create path cell and setup his prev cell and heuristic
                PathCell newCell = new PathCell(nx, nz);
                newCell.Previous = cell;
                newCell.FromStart = cell.FromStart + DISTANCE_BETWEEN;
                newCell.CalcHeuristic(destination);

                neighbours.Add(newCell);
            }

            return neighbours;
        }

        static List<PathCell> GetPathForCell(PathCell cell)
        {
            // create path list
            List<PathCell> path = new List<PathCell>();

            // for every cell which has previous cell inited
            for (PathCell pc = cell; pc != null; pc = pc.Previous)
                path.Add(pc); // add to path

            // because we collect path from startup we must reverse it
            path.Reverse();

            return path;
        }

        /// <summary>
        /// Creates the lists on first use, otherwise empties them for a new search.
        /// </summary>
        static void FreeLists()
        {
            if (toCheck == null)
                toCheck = new List<PathCell>();
            else
            {
                while (toCheck.Count > 0)
                {
                    toCheck.RemoveAt(0);
                }
            }

            if (checkedCells == null)
                checkedCells = new List<PathCell>();
            else
            {
                while (checkedCells.Count > 0)
                {
                    checkedCells.RemoveAt(0);
                }
            }
        }
    }
}
