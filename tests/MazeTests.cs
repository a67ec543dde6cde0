// Jobs 20 and 21: levels loaded from MazeData, the maze tool, and the maze mesh optimiser.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MazeTests : GameTest
{
    /// <summary>
    /// Launches the normal scene, then swaps the generator's data for the named level and reloads.
    /// The returned maze is the newly loaded one.
    /// </summary>
    Maze Load(string level)
    {
        Launch();
        scene.generator.data = Resources.Load<MazeData>(level);
        scene.generator.LoadMaze();
        return scene.generator.currentMaze;
    }

    [Fact]
    public void LevelLoadedFromMazeDataHoldsItsCellsAndSavesBackTheSame()
    {
        Maze maze = Load("Levels/Level2");
        MazeData data = Resources.Load<MazeData>("Levels/Level2");
        // The cube starts on the saved start cell, in both grid coordinates and world position.
        Assert.Equal(data.playerStartCoordinates, scene.control.coordinates);
        Assert.Equal(scene.cube.transform.position, maze.GetCell(data.playerStartCoordinates).transform.position);
        // cells is indexed [x, z].
        MazeCell door = maze.cells[7, 7];
        Assert.Equal(MazeCell.CellType.Door, door.cellType);
        Assert.Equal(CellColorEnum.Blue, door.cellColor);
        // The Door component under the cell points back to that same cell.
        Assert.Same(door, door.GetComponentInChildren<Door>().cell);
        // Saving the loaded maze must give back every array of the source data unchanged.
        MazeData saved = scene.generator.GetMazeData(maze);
        Assert.Equal(data.cellsType, saved.cellsType);
        Assert.Equal(data.cellsColor, saved.cellsColor);
        Assert.Equal(data.cellsRotationsY, saved.cellsRotationsY);
        Assert.Equal(data.playerStartCoordinates, saved.playerStartCoordinates);
    }

    [Fact]
    public void GetCellIsNullOnWallsAndOutside()
    {
        Maze maze = Load("Levels/Level1");
        // (0, 0) lies inside the grid but is a wall, so null here means "not walkable" as well as
        // "out of range".
        Assert.Null(maze.GetCell(new IntVector2(0, 0)));
        Assert.Null(maze.GetCell(new IntVector2(-1, 1)));
        Assert.Null(maze.GetCell(new IntVector2(1, maze.size.z + 1)));
        Assert.NotNull(maze.GetCell(new IntVector2(1, 1)));
    }

    [Fact]
    public void GeneratedMazeIsWalledAndEveryFloorIsReachable()
    {
        Launch();
        // The loops run x over 0..10 and z over 0..8 inclusive, so the grid checked is 11 by 9,
        // with indices 10 and 8 on the border.
        MazeData data = scene.Generate(10, 8);
        Maze maze = scene.generator.currentMaze;
        Assert.Equal(data.cellsType, scene.generator.GetMazeData(maze).cellsType);
        int floors = 0;
        for (int x = 0; x <= 10; x++)
            for (int z = 0; z <= 8; z++)
            {
                bool border = x == 0 || z == 0 || x == 10 || z == 8;
                Assert.True(!border || maze.cells[x, z].cellType == MazeCell.CellType.Wall);
                if (maze.cells[x, z].cellType == MazeCell.CellType.Floor)
                    floors++;
            }
        // Breadth-first search from the start over the four directions, stepping only where
        // GetCell is non-null. The HashSet's Add returns false for a visited cell, so each cell is
        // queued once.
        var seen = new HashSet<IntVector2> { maze.playerStartCoordinates };
        var todo = new Queue<IntVector2>(seen);
        while (todo.Count > 0)
        {
            IntVector2 at = todo.Dequeue();
            for (int d = 0; d < 4; d++)
            {
                IntVector2 next = at + MazeDirections.ToIntVector2((MazeDirection)d);
                if (maze.GetCell(next) != null && seen.Add(next))
                    todo.Enqueue(next);
            }
        }
        // Equal counts mean every Floor cell was reached and nothing else GetCell returns was.
        Assert.Equal(floors, seen.Count);
        // Keeps a nearly solid maze from passing the reachability check trivially.
        Assert.True(floors >= 20);
    }

    [Fact]
    public void CellMeshesAreCombinedShownHiddenAndWelded()
    {
        Maze maze = Load("Levels/Level1");
        var optimizer = maze.GetComponent<MazeMeshOptimizer>();
        Mesh combined = maze.GetComponent<MeshFilter>().sharedMesh;
        int walls = 0;
        foreach (MazeCell cell in maze.cells)
            walls += cell.cellType == MazeCell.CellType.Wall ? 1 : 0;
        // 8 vertices for each of the 81 cells. Triangle indices are 36 per wall (12 triangles) and
        // 6 per other cell (2 triangles). With 10 walls that is 360 + 71 × 6 = 786.
        Assert.Equal(81 * 8, combined.vertexCount);
        Assert.Equal(walls * 36 + (81 - walls) * 6, combined.triangles.Length);
        Assert.Contains(maze.transform.position + new Vector3(8.5f, 1, 8.5f), combined.vertices);
        MeshRenderer cellRenderer = maze.cells[1, 1].GetComponent<MeshRenderer>();
        // After loading, the cells' own renderers are off and the maze's combined renderer is on.
        // The battery's renderer stays on, so pickups stay visible.
        Assert.False(cellRenderer.enabled);
        Assert.True(maze.GetComponent<MeshRenderer>().enabled);
        Assert.True(maze.cells[3, 2].GetComponentInChildren<Battery>().meshRenderer.enabled);
        // ShowCellsMesh and HideCellsMesh switch between the per-cell renderers and the combined
        // one.
        optimizer.ShowCellsMesh();
        Assert.True(cellRenderer.enabled);
        Assert.False(maze.GetComponent<MeshRenderer>().enabled);
        optimizer.HideCellsMesh();
        Assert.False(cellRenderer.enabled);
        int triangles = combined.triangles.Length;
        // Welding must merge shared corners to fewer than 324 vertices, half of 648, while keeping
        // every triangle index.
        Mesh welded = MazeMeshOptimizer.AutoWeld(combined, 0.001f, 1f);
        Assert.True(welded.vertexCount < 81 * 8 / 2);
        Assert.Equal(triangles, welded.triangles.Length);
    }
}
