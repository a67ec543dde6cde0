// The game flow: loads levels, starts, solves and restarts them, and keeps progress.
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager instance = null;

    public Cube cube;
    public Maze currentMaze;
    public MazeGenerator mazeGenerator;
    /// <summary>
    /// This is added to the crumbs particles' startLifetime on each crumbs-increaser pickup.
    /// </summary>
    public float crumbsIncrease = 2f;

    public int LevelNumber { get; set; }
    public CameraStateEnum CameraState { get; set; }

    /// <summary>
    /// Set by StartGame and cleared by MazeSolved.
    /// </summary>
    private bool running = false;

    public delegate void LevelLoadedDelegate(int level);
    public event LevelLoadedDelegate LevelLoadedEvent;
    public delegate void MazeDataLoadDelegate(MazeData data, Maze maze, int level);
    public event MazeDataLoadDelegate MazeDataLoadEvent;
    public delegate void MazeRestartDelegate();
    public event MazeRestartDelegate MazeRestartEvent;
    public delegate void CrumbsIncreaserDelegate();
    public event CrumbsIncreaserDelegate CrumbsIncreaserEvent;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        // A saved crumbs length replaces the particle lifetime, and the current lifetime is kept
        // when nothing is saved. The cube's GameOverEvent also closes the lantern offer.
        cube.crumbs.startLifetime = PlayerPrefs.GetFloat(PrefsTags.CRUMBS_LENGTH, cube.crumbs.startLifetime);
        cube.GameOverEvent += UIManager.instance.HideGetLantern;
    }

    public bool IsGameRunning()
    {
        // All three conditions must hold: a level was started, the cube still has charge, and the
        // camera state is following the cube.
        return running && !cube.discharged && CameraState == CameraStateEnum.FollowTheCube;
    }

    public void LoadGame()
    {
        // With no save, the level defaults to 0 and the colour defaults to the cube's current
        // colour. The colour is applied silently before the level is loaded.
        CubeStateData state = new CubeStateData();
        state.Level = PlayerPrefs.GetInt(PrefsTags.SAVED_LEVEL, 0);
        state.CurrentColor = (CellColorEnum)PlayerPrefs.GetInt(PrefsTags.SAVED_COLOR, (int)cube.color);
        LevelNumber = state.Level;
        ColorManager.instance.SetCurrentColor(state.CurrentColor, true);
        LoadLevel();
    }

    private void LoadLevel()
    {
        // currentMaze is read only after LoadMaze returns, and then passed to MazeDataLoadEvent
        // together with the level data.
        mazeGenerator.data = LevelData(LevelNumber);
        mazeGenerator.LoadMaze();
        if (MazeDataLoadEvent != null) MazeDataLoadEvent(mazeGenerator.data, currentMaze, LevelNumber);
    }

    // Level files are numbered from 1, level numbers from 0.
    private MazeData LevelData(int levelNumber)
    {
        // For example, LevelNumber 0 loads "Levels/Level1", and LevelNumber 4 loads
        // "Levels/Level5".
        return Resources.Load<MazeData>("Levels/Level" + (levelNumber + 1));
    }

    public void StartGame()
    {
        running = true;
        cube.OnGameStart();
        if (LevelLoadedEvent != null) LevelLoadedEvent(LevelNumber);
        // The lantern offer appears only when the player holds no illuminator and an ad is ready
        // to show.
        if (SaveManager.Instance.IlluminatorCount == 0 && UnityAdsManager.Instance.IsAdReadyToShow())
        {
            UIManager.instance.ShowGetLantern();
        }
    }

    public void MazeSolved()
    {
        running = false;
        UIManager.instance.HideGetLantern();
        // Whether the next level exists is checked by loading its data. If it does, the next index
        // and the cube colour are saved so LoadGame resumes there. LevelNumber itself only
        // advances in NextMaze.
        if (LevelData(LevelNumber + 1) != null)
        {
            PlayerPrefs.SetInt(PrefsTags.SAVED_LEVEL, LevelNumber + 1);
            PlayerPrefs.SetInt(PrefsTags.SAVED_COLOR, (int)cube.color);
            UIManager.instance.ShowGameWinDialog();
        }
        else
        {
            PlayerPrefs.SetInt(PrefsTags.GAME_PASSED, 1);
            UIManager.instance.ShowGameEndDialog();
        }
    }

    public void NextMaze()
    {
        // NextMaze loads the next level without saving anything. MazeSolved has already saved it.
        LevelNumber++;
        LoadLevel();
    }

    public void RestartGame()
    {
        // The same level is rebuilt from its data. After that, MazeRestartEvent is raised and the
        // cube is resurrected.
        UIManager.instance.OnRestart();
        LoadLevel();
        if (MazeRestartEvent != null) MazeRestartEvent();
        cube.Resurrect();
    }

    public void PickUpCrumbsIncreaser()
    {
        // Each pickup adds crumbsIncrease and saves the result, so the longer trail persists
        // across runs. With the default of 2, a lifetime of 3 becomes 5.
        cube.crumbs.startLifetime += crumbsIncrease;
        PlayerPrefs.SetFloat(PrefsTags.CRUMBS_LENGTH, cube.crumbs.startLifetime);
        if (CrumbsIncreaserEvent != null) CrumbsIncreaserEvent();
    }
}
