/*
 * Builds, saves and reloads the maze instance in the scene. A new maze comes from the prefab's own
 * generator, while LoadMaze recreates every cell from a MazeData asset's flattened arrays and
 * SaveAsMazeData writes the live cells back into them. Either way the maze is handed to the game
 * manager and shifted so its start cell sits at the cube.
 */
using UnityEngine;

public class MazeGenerator : MonoBehaviour {

	public GameManager gameManager;
	public ColorManager colorManager;
	public Maze mazePrefab;
	public IntVector2 size;

	public Maze currentMaze;
	public MazeData data;

	public string mazeName = "New Maze";

	[Tooltip("Optimize maze mesh when it loaded from MazeData")]
	public bool optimizeOnLoad = true;

	public void GenerateNewMaze ()
	{
		if (currentMaze != null)
		{
			if(!Application.isPlaying && Application.isEditor)
				DestroyImmediate(currentMaze.gameObject);
			else
				DestroyImmediate(currentMaze.gameObject);
		}
			currentMaze = Instantiate(mazePrefab);
			currentMaze.size = size;
			currentMaze.colorManager = colorManager;
			currentMaze.Generate();
			gameManager.currentMaze = currentMaze;
			AdjustToCubePosition();
	}

	public void SaveAsMazeData()
	{
		// Refreshes the maze's cell array first so the saved data matches the cells in the scene.
		currentMaze.UpdateCellsArray();
		GetMazeData(currentMaze);
	}

	public void LoadMaze()
	{
		if (currentMaze != null)
		{
			if(!Application.isPlaying && Application.isEditor)
				DestroyImmediate(currentMaze.gameObject);
			else
				Destroy(currentMaze.gameObject);
		}
			currentMaze = Instantiate(mazePrefab);
			currentMaze.mazeGenerator = this;
			currentMaze.size = data.size;
			currentMaze.colorManager = colorManager;
			mazeName = data.name;


			// Cell counts are size plus one per axis; the flat index is i*(z+1)+j, so with size.z
			// 3 the cell (1, 2) reads entry 6.
			MazeCell[,] cells = new MazeCell[data.size.x + 1, data.size.z + 1];
			for (int i	= 0; i < data.size.x + 1; i++)
			{
				for (int j = 0; j < data.size.z + 1; j++)
				{
					int ind	= i * (data.size.z + 1) + j;
					cells[i, j] = currentMaze.CreateCell(new IntVector2(i, j), (MazeCell.CellType)data.cellsType[ind], (CellColorEnum)data.cellsColor[ind]);
					cells[i, j].SetChildRotation(data.cellsRotationsY[ind]);
				}
			}
					
			currentMaze.cells = cells;
			currentMaze.playerStartCoordinates = data.playerStartCoordinates;

			gameManager.currentMaze = currentMaze;
			// The cube's grid coordinates must match the start cell that AdjustToCubePosition
			// lines up with it.
			gameManager.cube.GetComponent<CubeControl>().coordinates = data.playerStartCoordinates;

			if(optimizeOnLoad)
				currentMaze.GetComponent<MazeMeshOptimizer>().CombineMesh();
			
			AdjustToCubePosition();
	}

	public MazeData GetMazeData(Maze maze)
	{
		// The existing asset is reused and overwritten only when its size matches; otherwise a
		// fresh instance replaces the reference.
		if(data == null || data.size != maze.size)
			data = ScriptableObject.CreateInstance (typeof(MazeData)) as MazeData;

		data.size = maze.size;
		data.name = mazeName;
		data.playerStartCoordinates = maze.playerStartCoordinates;

		int cellsArraySize = (maze.size.x + 1) * (maze.size.z + 1);

		data.cellsType = new int[cellsArraySize];
		data.cellsColor = new int[cellsArraySize];
		data.cellsRotationsY = new float[cellsArraySize];

		for (int i = 0; i < maze.size.x + 1; i++)
		{
			for (int j = 0; j < maze.size.z + 1; j++)
				{
					int ind = i * (maze.size.z + 1) + j;
					data.cellsType[ind] = (int)maze.cells[i, j].cellType;
					data.cellsColor[ind] = (int)maze.cells[i, j].cellColor;
					data.cellsRotationsY[ind] = maze.cells[i, j].rotationY;
				}
		}

		return data;
	}

	public void AdjustToCubePosition()
	{
		// Subtracting the start cell's local position moves the maze root so that cell lands on
		// the cube's position.
		currentMaze.transform.position = GameManager.instance.cube.transform.position - currentMaze.GetCell(currentMaze.playerStartCoordinates).transform.localPosition;
	}
}
