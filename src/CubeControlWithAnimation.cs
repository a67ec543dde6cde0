/*
 * Turns a single-touch diagonal swipe into a one-cell maze move that an Animator plays through
 * bool parameters. Update collects touch points, WhatMove picks a direction, and Move checks the
 * target cell, advances coordinates and sets the matching bool. AnimFinished ends a move: it
 * clears every bool, snaps the transform to whole units, notifies the reached cell and adjacent
 * doors, then starts StartAutoMove. In dummy mode, set by StartMoveFromTo, input-driven moves are
 * blocked and lastMove repeats until x and z match the target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CubeControlWithAnimation : CubeControl
{
	public Animator animator;
	private static int forwardHash = Animator.StringToHash ("forward");
	private static int rightHash = Animator.StringToHash ("right");
	private static int backHash = Animator.StringToHash ("back");
	private static int leftHash = Animator.StringToHash ("left");
	/// <summary>
	/// Move indexes this array with (int)direction, so the entry order has to follow the
	/// MazeDirection values 0 to 3.
	/// </summary>
	int[] moveHashes = new int[]{ forwardHash, rightHash, backHash, leftHash };
	private float dragDistance;
	private Vector3 fromPosition;
	private Vector3 toPosition;
	private bool isDummy = false;
	private int animType = 0;


	void Start ()
	{
		cubeState = GetComponent<Cube> ();
		animator = GetComponent<Animator> ();
		// Integer arithmetic: a 1920-pixel-high screen gives 192 pixels of travel before a swipe
		// counts.
		dragDistance = Screen.height * 10 / 100;
	}

	void Update ()
	{

		if (GameManager.instance.IsGameRunning ()) {
			if (Input.touchCount == 1) {
				Touch touch = Input.GetTouch (0);
				if (touch.phase == TouchPhase.Began) {
					autoPilot = false;
					fp = touch.position;
					lp = touch.position;
				} else if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Ended) {
					lp = touch.position;
					WhatMove ();
				}
			}
		}
	}

	void WhatMove ()
	{
		if ((lp - fp).magnitude > dragDistance) {
			Vector2 gestureTravel = lp - fp;

			// Only gestures whose normalized x and y both stay at or below diagonalSwipeThreshold
			// reach a direction: up-right is North, down-right East, up-left West, down-left
			// South. Mathf.Sign returns 1 for zero, so a zero component counts as positive.
			if ((Mathf.Abs (gestureTravel.normalized.x) > diagonalSwipeThreshold)) {
				//Horizontal movement
				return;
			} else if ((Mathf.Abs (gestureTravel.normalized.y) > diagonalSwipeThreshold)) {
				//Vertical movement
				return;
			} else if (Mathf.Sign (gestureTravel.x) > 0) {
				//East or north movement
				if (Mathf.Sign (gestureTravel.y) > 0) {
					Move (MazeDirection.North);
				} else {
					Move (MazeDirection.East);
				}
			} else if (Mathf.Sign (gestureTravel.y) > 0) {
				//West or north movement
				Move (MazeDirection.West);
			} else {
				//East or south movement
				Move (MazeDirection.South);
			}
		} else {

		}
	}

	private void Move (MazeDirection direction)
	{
		// While a move is animating, in dummy mode, or when the cube is discharged, every swipe is
		// ignored.
		if (!isDummy && !isMoving && !cubeState.discharged) {

			IntVector2 nc = coordinates + MazeDirections.ToIntVector2 (direction);
			MazeCell c = GameManager.instance.currentMaze.GetCell (nc);
			if (c != null) {
				
				Transform wall = c.transform;
				if (wall != null) {
					bool canGoTo = true;
					IMazeCell te = c.GetComponentInChildren<IMazeCell> ();
					if (te != null) {
						canGoTo = te.AskToMoveHere ();
					}
					if (canGoTo) {
						isMoving = true;
						autoPilot = true;
						// coordinates already names the destination while the animation runs, and
						// AnimFinished relies on this.
						coordinates += MazeDirections.ToIntVector2 (direction);
						lastMove = direction;
						animator.SetBool (moveHashes [(int)direction], true);
						OnCubeMove (direction);

					}
				}

			} else {
				// move data isn't ready
			
			}
		}

	}

	protected override void OnCubeMove (MazeDirection dir)
	{
		base.OnCubeMove (dir);
	}

	private List<MazeDirection> GetAvailableMoves ()
	{
		List<MazeDirection> availables = new List<MazeDirection> ();
		if (GameManager.instance.currentMaze != null) {
			for (int i = 0; i < 4; i++) {
				MazeDirection d = (MazeDirection)i;
				IntVector2 nc = coordinates + MazeDirections.ToIntVector2 (d);
				MazeCell ce = GameManager.instance.currentMaze.GetCell (nc);
				if (ce != null) {
					bool canGoTo = true;
					IMazeCell te = ce.GetComponentInChildren<IMazeCell> ();
					if (te != null) {
						canGoTo = te.CanMoveHere ();
						if (te.GetType () == typeof(Door) || te.GetType () == typeof(DoorWithExit)) {
							Door d1 = te as Door;
							OnDoorDetected (d1);
						}
					}
					if (canGoTo) {
						availables.Add (d);
					}
				} 
			}
		} else {
		
		}
		return availables;
	}

	protected override void OnDoorDetected (Door door)
	{
		base.OnDoorDetected (door);
	}

	/// <summary>
	/// Keeps moving only along a corridor: after the way back is removed, exactly one open
	/// neighbour must remain. A new touch clears autoPilot and stops the chain.
	/// </summary>
	IEnumerator StartAutoMove ()
	{
		if (autoPilot) {
			List<MazeDirection> availableMoves = GetAvailableMoves ();
			availableMoves.Remove (MazeDirections.GetOpposite (lastMove)); //avoid repeating moves
			if (availableMoves.Count == 1) {
				yield return new WaitForEndOfFrame ();
				Move (availableMoves [0]);
			} 
		} 
	}

	public void AnimFinished ()
	{
		isMoving = false;
		PlayNextFootstepSound ();
		if (animator != null) {
			for (int i = 0; i < moveHashes.Length; i++) {
				animator.SetBool (moveHashes [i], false);
			}
		}
		// Rounding removes drift left by the animation, so 2.9998 becomes 3.
		transform.position = new Vector3 (
			Mathf.Round (transform.position.x),
			Mathf.Round (transform.position.y),
			Mathf.Round (transform.position.z));
		transform.rotation = Quaternion.Euler (0, 0, 0);


		if (!isDummy) {
			if (GameManager.instance.currentMaze != null) {
				
				MazeCell ce = GameManager.instance.currentMaze.GetCell (coordinates);
				if (ce != null) {
					IMazeCell te = ce.GetComponentInChildren<IMazeCell> ();
					if (te != null) {
						te.OnCubeCome ();
					}
				}
			}
			
			for (int i = 0; i < 4; i++) {
				MazeDirection d = (MazeDirection)i;
				IntVector2 nc = coordinates + MazeDirections.ToIntVector2 (d);
				MazeCell c = GameManager.instance.currentMaze.GetCell (nc);
				if (c != null) {
					if (c.cellType == MazeCell.CellType.Door
					    || c.cellType == MazeCell.CellType.DoorWithExit
					    || c.cellType == MazeCell.CellType.GreatDoorWithExit) {
						IMazeCell te = c.GetComponentInChildren<IMazeCell> ();
						if (te != null) {
							te.AskToMoveHere ();
						}
					}
				}
			}

			if (cubeState != null) {
				cubeState.MoveDone ();
			}
			StartCoroutine (StartAutoMove ());
		} else {
			Move ();
		}
	}

	private void PlayNextFootstepSound ()
	{ 
		SoundManager.instance.PlaySingle (AudioClipSfxEnum.Steps);
	}

	public override void StartMoveFromTo (Vector3 from, Vector3 to, int pAnimType)
	{

		isDummy = true;
		animType = pAnimType;
		fromPosition = from;
		toPosition = to;
		transform.position = from;
		Move ();
	}

	private void Move ()
	{
		// Only x and z are compared for exact equality; the move direction comes from lastMove,
		// not from the target.
		if (transform.position.x == toPosition.x && transform.position.z == toPosition.z) {
			SceneDirector.instance.AnimationFinished (animType);
			isDummy = false;
		} else if (isDummy && !isMoving) {
			isMoving = true;
			animator.SetBool (moveHashes [(int)lastMove], true);
		}
	}
}
