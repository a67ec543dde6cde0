// The maze: a grid of cells with their items, built from level data or carved at random.
using System.Collections.Generic;
using UnityEngine;

public class Maze : MonoBehaviour
{
    public IntVector2 size;
    public ColorManager colorManager;
    public MazeGenerator mazeGenerator;
    /// <summary>
    /// The array is indexed [x, z] with size (size.x + 1) by (size.z + 1), so size holds the
    /// largest coordinate rather than a count. For example, size (10, 10) gives 11 by 11 cells.
    /// </summary>
    public MazeCell[,] cells;
    public IntVector2 playerStartCoordinates;

    public MazeCell cellPrefab;
    public MazeCell wallPrefab;
    public Door doorPrefab;
    public DoorWithExit doorWithExitPrefab;
    public Battery batteryPrefab;
    public Booster boosterPrefab;
    public Illuminator illuminatorPrefab;
    public CrumbsIncreaser crumbsIncreaserPrefab;
    public Exit exitPrefab;

    public MazeCell CreateCell(IntVector2 coordinates, MazeCell.CellType cellType, CellColorEnum cellColor)
    {
        // Wall cells clone the wall prefab, and every other type clones the floor cell. Item types
        // additionally get their prefab cloned as a child of the cell. The item is coloured from
        // colorManager's palette at index cellColor, so colorManager must be set first.
        MazeCell cell = Instantiate(cellType == MazeCell.CellType.Wall ? wallPrefab : cellPrefab, transform);
        cell.transform.localPosition = new Vector3(coordinates.x, 0, coordinates.z);
        cell.coordinates = coordinates;
        cell.cellType = cellType;
        cell.cellColor = cellColor;
        cell.name = "Maze Cell " + coordinates;
        MonoBehaviour prefab = cellType switch
        {
            MazeCell.CellType.Door => doorPrefab,
            MazeCell.CellType.DoorWithExit or MazeCell.CellType.GreatDoorWithExit => doorWithExitPrefab,
            MazeCell.CellType.Battery => batteryPrefab,
            MazeCell.CellType.Booster => boosterPrefab,
            MazeCell.CellType.Illuminator => illuminatorPrefab,
            MazeCell.CellType.CrumbsIncreaser => crumbsIncreaserPrefab,
            MazeCell.CellType.Exit => exitPrefab,
            _ => null
        };
        if (prefab != null)
        {
            // Each item prefab's script must implement IMazeCell, or this cast throws
            // InvalidCastException.
            IMazeCell item = (IMazeCell)Instantiate(prefab, cell.transform);
            item.OnAttachedToCell(cell);
            item.UpdateColor(colorManager.colors[(int)cellColor]);
        }
        return cell;
    }

    public MazeCell GetCell(IntVector2 coordinates)
    {
        // The bounds are inclusive of size, matching the array's dimensions. A coordinate out of
        // range and a wall cell both return null.
        if (coordinates.x < 0 || coordinates.z < 0 || coordinates.x > size.x || coordinates.z > size.z)
        {
            return null;
        }
        MazeCell cell = cells[coordinates.x, coordinates.z];
        return cell.cellType == MazeCell.CellType.Wall ? null : cell;
    }

    public void Generate()
    {
        // Random depth-first carving over the odd coordinates; the rest stays wall.
        bool[,] open = new bool[size.x + 1, size.z + 1];
        // Carving starts at (1, 1). Each step jumps two cells and opens the cell in between.
        // Targets must lie strictly between 0 and size, so the border rows at 0 and at size stay
        // walls. For size (4, 4), only the odd coordinates 1 and 3 are visited, which forms a 2 by
        // 2 grid of rooms.
        List<IntVector2> stack = new List<IntVector2> { new IntVector2(1, 1) };
        open[1, 1] = true;
        while (stack.Count > 0)
        {
            IntVector2 current = stack[stack.Count - 1];
            List<IntVector2> steps = new List<IntVector2>();
            for (int d = 0; d < 4; d++)
            {
                // Direction values 0 to 3 are North, East, South and West, in the order of
                // MazeDirections' vector table.
                IntVector2 n = current + MazeDirections.ToIntVector2((MazeDirection)d) * 2;
                if (n.x > 0 && n.z > 0 && n.x < size.x && n.z < size.z && !open[n.x, n.z])
                {
                    steps.Add(n);
                }
            }
            if (steps.Count == 0)
            {
                stack.RemoveAt(stack.Count - 1);
                continue;
            }
            // Random.Range with int arguments excludes the maximum, so any index from 0 to
            // steps.Count - 1 can be picked.
            IntVector2 next = steps[Random.Range(0, steps.Count)];
            // The cell between the two points is opened. For example, current (1, 1) and next (3,
            // 1) open (2, 1).
            open[(current.x + next.x) / 2, (current.z + next.z) / 2] = true;
            open[next.x, next.z] = true;
            stack.Add(next);
        }
        // Every coordinate gets a cell, walls included, and every cell is coloured None.
        cells = new MazeCell[size.x + 1, size.z + 1];
        for (int x = 0; x <= size.x; x++)
        {
            for (int z = 0; z <= size.z; z++)
            {
                cells[x, z] = CreateCell(new IntVector2(x, z), open[x, z] ? MazeCell.CellType.Floor : MazeCell.CellType.Wall, CellColorEnum.None);
            }
        }
        // The player always starts on the first carved cell.
        playerStartCoordinates = new IntVector2(1, 1);
    }

    public void UpdateCellsArray()
    {
        // The array is rebuilt from the child MazeCell components, each placed by its own
        // coordinates. If two children share coordinates, the later one wins.
        cells = new MazeCell[size.x + 1, size.z + 1];
        foreach (MazeCell cell in GetComponentsInChildren<MazeCell>())
        {
            cells[cell.coordinates.x, cell.coordinates.z] = cell;
        }
    }
}
