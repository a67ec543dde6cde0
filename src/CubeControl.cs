/*
 * Abstract base for cube movement: it holds grid coordinates, movement and booster state, and
 * raises door and move events through overridable helpers, leaving moving and boosting to
 * subclasses.
 */
using UnityEngine;

public abstract class CubeControl : MonoBehaviour {

	public IntVector2 coordinates;
	protected Cube cubeState;
	protected Vector2 fp;   // first finger position
	protected Vector2 lp;   // last finger position
	
	/// <summary>
	/// Read by Crumbs each physics step to switch particle emission on or off.
	/// </summary>
	public bool isMoving = false;
	public MazeDirection lastMove = MazeDirection.North;
	public bool autoPilot = true;

	protected float diagonalSwipeThreshold = 0.9f;

	public bool IsBoosted { get; protected set; }

	public delegate void DoorDetectedDelegate(DoorStateEnum state);
	public delegate void CubeMoveDelegate(MazeDirection direction);

	public event DoorDetectedDelegate DoorDetectedEvent;
	public event CubeMoveDelegate CubeMoveEvent;

	protected virtual void OnDoorDetected(Door door) {
		// The door's state is queried only when at least one handler is subscribed.
		if (DoorDetectedEvent != null) {
			DoorStateEnum state = door.GetDoorState ();
			DoorDetectedEvent (state);
		}
	}

	protected virtual void OnCubeMove(MazeDirection dir) {
		if (CubeMoveEvent != null) {
			CubeMoveEvent (dir);
		}
	}

	public virtual void StartMoveFromTo(Vector3 from, Vector3 to, int pAnimType) {}
	public virtual void PickUpBooster() {}
}
