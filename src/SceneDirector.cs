// The scene's director: the intro walk, the entrance door, the camera and the walk into each new maze.
using UnityEngine;

public class SceneDirector : MonoBehaviour
{
    public static SceneDirector instance = null;

    public DummyCube dummyCube;
    public Vector3 dummyFrom;
    public Vector3 dummyTo;
    public Door entranceDoor;
    public CameraController cameraController;
    /// <summary>
    /// This is the number of cells behind the cube where the walk into a new maze begins.
    /// </summary>
    public int walkCells = 2;

    public delegate void StartMenuAppearDelegate();
    public event StartMenuAppearDelegate StartMenuAppearEvent;
    public delegate void NextLevelDelegate();
    public event NextLevelDelegate NextLevelEvent;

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
        // Animation type 0 marks this as the intro walk for AnimationFinished.
        dummyCube.StartMoveFromTo(dummyFrom, dummyTo, 0);
    }

    /// <summary>
    /// Type 0 means the intro walk ended: the main menu starts and StartMenuAppearEvent is raised.
    /// Type 1 means the walk into a maze ended: the cube's coordinates are set to the maze start
    /// and the game begins. Any other value does nothing.
    /// </summary>
    public void AnimationFinished(int animType)
    {
        if (animType == 0)
        {
            UIManager.instance.StartMainMenuAnim();
            if (StartMenuAppearEvent != null) StartMenuAppearEvent();
        }
        else if (animType == 1)
        {
            GameManager.instance.cube.GetComponent<CubeControl>().coordinates = GameManager.instance.currentMaze.playerStartCoordinates;
            GameManager.instance.StartGame();
        }
    }

    public void CloseDoor(bool silent)
    {
        entranceDoor.CloseDoor(silent);
    }

    public void EnableCameraFollowing()
    {
        cameraController.cameraState = CameraStateEnum.FollowTheCube;
    }

    public void OnNextLevelButtonClick()
    {
        if (NextLevelEvent != null) NextLevelEvent();
        CubeControl control = GameManager.instance.cube.GetComponent<CubeControl>();
        // The walk starts walkCells cells back along the last move and ends where the cube stands.
        // For example, a last move East with walkCells 2 and the cube at (5, 0, 3) starts the walk
        // at (3, 0, 3).
        Vector3 to = control.transform.localPosition;
        IntVector2 dir = MazeDirections.ToIntVector2(control.lastMove);
        Vector3 from = to - new Vector3(dir.x, 0, dir.z) * walkCells;
        control.StartMoveFromTo(from, to, 1);
    }
}
