using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CubeControlSmooth : CubeControl
{

		private bool swipeDetected = false;
		private int movesForSwipe = 0;
		private float swipePower = 0;
		private float swipeValue = 0;
		private bool isDummy = false;
		private int animType = 0;
		private Animator animator;
		private Vector2 pp;
		private float dragThreshold;
		private Vector3 fromPosition;
		private Vector3 toPosition;
		private bool swipeFinished = false;
		private bool logs = false;
		private IEnumerator boosterCoroutine;
		private Vector3 position;
		private Vector3 rotation;
		public float boosterPower = 2f;
		public float boosterTime = 10f;
		private Coroutine finishMoveCoroutine;
		private bool finishAnimCoroutineIsRunning = false;
		private float swipeMagnitude = 1f;
		private float swipePowerMultiplier = 0.002f;
		private float swipeStartTime = 0;

		public AnimationCurve XZMove = AnimationCurve.Linear (0, 0, 1, 1);
		public AnimationCurve YMove = AnimationCurve.Linear (0, 0, 1, 1);
		public AnimationCurve Rotaion = AnimationCurve.Linear (0, 0, 1, 90);
		public AnimationCurve cubeSwipeMoveSpeedCurve = AnimationCurve.EaseInOut (0, 1.5f, 25, 3);

		void Start ()
		{
				cubeState = GetComponent<Cube> ();
				animator = GetComponent<Animator> ();
				dragThreshold = Screen.height / 100;
				swipeMagnitude = Screen.height / 100;
		}

		void Update ()
		{
			
				if (GameManager.instance.IsGameRunning ()) {
						if (Input.touchCount == 1) {
								Touch touch = Input.GetTouch (0);
								if (touch.phase == TouchPhase.Began) {
										if (logs) {
												Debug.Log ("Touch phase = TouchPhase.Began");
										}

										autoPilot = false;

										movesForSwipe = 0;
										swipePower = 0;
										swipeDetected = false;
										swipeFinished = false;
										swipeStartTime = Time.time;
										fp = touch.position;
										pp = touch.position;
										lp = touch.position;
								} else if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary) {
										lp = touch.position;
										WhatMove ();
										pp = touch.position;
								} else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
										if (logs) {
												Debug.Log ("Touch phase = " + (touch.phase == TouchPhase.Ended ? "TouchPhase.Ended" : "TouchPhase.Canceled") + " finishAnimCoroutineIsRunning = " + finishAnimCoroutineIsRunning);
										}

										lp = touch.position;
										swipeFinished = true;
										if (!finishAnimCoroutineIsRunning) {
												StartCoroutine ("ApplyFinishMoveValues");
										}
								}
						}
				}
		}

		//Compute the direction and the magnitude of the swipe
		void WhatMove ()
		{

				float longDist = (lp - fp).magnitude;
				float shortDist = (lp - pp).magnitude;

				if (logs) {
						Debug.Log ("swipeDetected = " + swipeDetected + ", gestureDist > dragThrehold" + (longDist > dragThreshold));
				}

				if ((!swipeDetected) && (longDist > dragThreshold)) {
						Vector2 gestureTravel = lp - fp;

						if ((Mathf.Abs (gestureTravel.normalized.x) > diagonalSwipeThreshold)) {
								//Horizontal movement
								return;
						} else if ((Mathf.Abs (gestureTravel.normalized.y) > diagonalSwipeThreshold)) {
								//Vertical movement
								return;
						} else if (Mathf.Sign (gestureTravel.x) > 0) {
								//East or north movement
								if (Mathf.Sign (gestureTravel.y) > 0) {
										Move (MazeDirection.North, shortDist);
								} else {
										Move (MazeDirection.East, shortDist);
								}
						} else if (Mathf.Sign (gestureTravel.y) > 0) {
								//West or north movement
								Move (MazeDirection.West, shortDist);
						} else {
								//East or south movement
								Move (MazeDirection.South, shortDist);
						}
				} else if (swipeDetected && isMoving) {
						Move (lastMove, shortDist);
				}
		}

		private void Move (MazeDirection direction)
		{
				Move (direction, 0);
		}

		private void Move (MazeDirection direction, float swipe)
		{
				if (!isDummy && !isMoving && !swipeDetected && !cubeState.discharged) {
			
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

										if (logs) {
												Debug.Log ("Move canGoTo = " + nc + ", " + canGoTo + ", swipeFinished = " + swipeFinished);
										}

										if (canGoTo) {
												isMoving = true;
												autoPilot = true;
												swipeDetected = true;
												lastMove = direction;

												OnCubeMove (direction);

												//We want to accumulate values.
												position = transform.localPosition;
												rotation = transform.localRotation.eulerAngles;

												ApplyMoveValues (swipe);
										} else {
												StopFinishMoveAnimation ();
										}

								}

						} else {
								// move data isn't ready
						}




				} else if (isMoving && swipeDetected) {
						ApplyMoveValues (swipe);
				}

		}

		protected override void OnCubeMove (MazeDirection dir)
		{
				base.OnCubeMove (dir);
		}

		private void StopFinishMoveAnimation ()
		{
				if (swipeFinished) {
						StopCoroutine ("ApplyFinishMoveValues");
						finishAnimCoroutineIsRunning = false;
				}
		}

		/**
	 * This function calculate the new position of the cube depending on the time, the swipe 
	 * magnitude and power.
	 * 
	 * swipePower: Is a kind of accumulator which can add to it a positive value or extract a negative one. At first the velocity of 
	 * the cube is increase bc swipePower is positive adding a bounce like to the movement, since the swipe and the 
	 * animation almost has the same velocity. If the swipe ends swipeFinished = true the swipe power starts going
	 * down depending on the boarding of the animation.
	 * 
	 * XZMove, YMove and Rotation have a AnimatorCurve of a linear transition of time and has to be evaluate with
	 * a value between 0 and 1 and it returns 0, 1 or it is interpolated in between.
	 * 
	 * */
		private void ApplyMoveValues (float swipe)
		{

				float swipeTime = swipeFinished ? 1 : (Time.time - swipeStartTime);
				swipeTime = isDummy ? 1 : swipeTime;

				if (IsBoosted) {
						swipe *= boosterPower;
				}

				swipePower += (swipe / swipeMagnitude) / (10 * swipeTime);
				if (logs) {
						Debug.Log ("swipe = " + swipe + ", swipePower = " + swipePower);
				}

				float speed = cubeSwipeMoveSpeedCurve.Evaluate (swipePower);
				if (IsBoosted) {
						speed *= boosterPower;
				}
				if (logs) {
						Debug.Log ("speed = " + speed);
				}

				if (swipePower > 0) {
						/*
			 * After a coroutine stops, swipePower has less value than 0, so that the position 
			 * returned by the AnimationCurves returns especially in X and Z distances beyond 
			 * 1. When this happens the cubeControl moves always in one direction due to that 
			 * the cube never under flow 1.
			 * */

						swipePower -= Time.fixedDeltaTime * speed;
						swipeValue += Time.fixedDeltaTime * speed;

				} else if (swipePower <= 0 && swipeFinished) {
						/*
			 * When swipePower reaches 0 and the cube has stopped to move, then swipePower can
			 * has either "positive" or "negative" values in the direction of movement.
			 * SwipeValue has a value between 0 and 1 that is how the animationCurve of the cube works.
			 * There are two segments in the animation, going from 0 to 0.5 and from 0.5 to 1.
			 * When swipeValue > 0.5 it is on the second segment and when it reaches 1 the animation is finished.
			 * When swipeValue <= 0.5 it is on the first segment and when it reaches 0 the animation is finished.
			 * */
						if (swipeValue > 0.5f) {
								swipeValue += Time.fixedDeltaTime * speed * Mathf.Pow (swipeValue, 3);
						} else if (swipeValue <= 0.5f) {
								swipeValue -= Time.fixedDeltaTime * speed * Mathf.Pow ((1 - swipeValue), 3);
						}
				}

				float x = XZMove.Evaluate (swipeValue);
				float y = YMove.Evaluate (swipeValue);
				float rot = Rotaion.Evaluate (swipeValue);

				transform.localPosition = position + new Vector3 (MazeDirections.ToIntVector2 (lastMove).x * x, y, MazeDirections.ToIntVector2 (lastMove).z * x);
				transform.localRotation = Quaternion.Euler (rotation + new Vector3 (MazeDirections.ToIntVector2 (lastMove).z * rot, 0, -MazeDirections.ToIntVector2 (lastMove).x * rot));

				if (swipeValue >= 1) {
						AnimFinished ();
				} else if (swipeValue <= 0) {
						swipeValue = 0;
						swipeDetected = false;
						isMoving = false;
						fp = pp;
				}
		}

		private IEnumerator ApplyFinishMoveValues ()
		{
				finishAnimCoroutineIsRunning = true;
				while (swipePower > 0 && isMoving) {
						swipeFinished = true;
						Move (MazeDirection.North);
						yield return new WaitForFixedUpdate ();
				}

				while (swipeValue > 0) {
						swipeFinished = true;
						ApplyMoveValues (0);
						yield return new WaitForFixedUpdate ();
				}

				finishAnimCoroutineIsRunning = false;

				if (logs) {
						Debug.Log ("------------");
				}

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
				}
				return availables;
		}

		protected override void OnDoorDetected (Door door)
		{
				base.OnDoorDetected (door);
		}

		private void StartAutoMove ()
		{
				if (autoPilot) {
						List<MazeDirection> availableMoves = GetAvailableMoves ();
						availableMoves.Remove (MazeDirections.GetOpposite (lastMove)); //avoid repeating moves
						if (availableMoves.Count == 1) {
								Move (availableMoves [0], 1);
						} else {
								StopFinishMoveAnimation ();
						}
				}
		}

		public void AnimFinished ()
		{
				isMoving = false;
				swipeDetected = false;
				swipeValue = 0;
				coordinates += MazeDirections.ToIntVector2 (lastMove);
				movesForSwipe++;
				PlayNextFootstepSound ();

				transform.localPosition = new Vector3 (
						Mathf.Round (transform.localPosition.x),
						Mathf.Round (transform.localPosition.y),
						Mathf.Round (transform.localPosition.z));
				transform.rotation = Quaternion.Euler (0, 0, 0);
				position = transform.localPosition;
				rotation = transform.localRotation.eulerAngles;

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

						if (swipeFinished) {
								StartAutoMove ();
						}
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
				swipePower = 25;
				transform.localPosition = from;
				position = transform.localPosition;
				Move ();
		}

		private void BoosterTimesUp ()
		{
				swipePower /= boosterPower;
				IsBoosted = false;

		}

		public override void PickUpBooster ()
		{
				swipePower *= boosterPower;
				IsBoosted = true;
				if (boosterCoroutine != null) {
						StopCoroutine (boosterCoroutine);
				}
				boosterCoroutine = BoosterTimer ();
				StartCoroutine (boosterCoroutine);
		}

		IEnumerator BoosterTimer ()
		{
				yield return new WaitForSeconds (boosterTime);
				BoosterTimesUp ();
		}

		private void Move ()
		{
				if (transform.localPosition.x == toPosition.x && transform.localPosition.z == toPosition.z) {
						SceneDirector.instance.AnimationFinished (animType);
						isDummy = false;
						StopCoroutine ("DummyMove");
				} else if (isDummy && !isMoving) {
						isMoving = true;
						StopCoroutine ("DummyMove");
						StartCoroutine ("DummyMove");
				}
		}

		IEnumerator DummyMove ()
		{
				while (isMoving) {
						ApplyMoveValues (0);
						yield return new WaitForFixedUpdate ();
				}
		}
}
