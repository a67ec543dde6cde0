/*
 * Positions the camera every LateUpdate from a state set by game events. A level start chooses
 * plain following or, from MinLevel on and unless a resurrect or restart came first, a flight
 * toward the maze exit door that fades, then snaps back onto the target; next-level switches to a
 * smooth catch-up, and maze load supplies the door position.
 */
using System;
using UnityEngine;

[Serializable]
public class FlightToDoor
{
    [NonSerialized]
    public Vector3 ExitDoorCoord;
    public float MaxSpeed = 0.5f;
    public float SmoothSpeed = 0.1f;
    public int MinLevel = 2;
    [NonSerialized]
    public float LocalSpeed = 0;
}

public class CameraController : MonoBehaviour
{
	
	public Transform target;
	public Vector3 offset;
	[Header("Following speed")]
	private float changeLevelSpeed = 3;
	public CameraStateEnum cameraState = CameraStateEnum.None;

	public FlightToDoor FlightToDoorParams;

	bool stopFlight = false;

	// Use this for initialization
	void Start ()
	{
		SceneDirector.instance.NextLevelEvent += OnNextLevel;
		GameManager.instance.LevelLoadedEvent += OnStartLevel;
		GameManager.instance.MazeDataLoadEvent += OnMazeDataLoad;
		GameManager.instance.MazeRestartEvent += OnMazeRestart;
		UIManager.instance.ResurrectEvent += OnResurrect;
	}

	private void OnResurrect()
	{
		stopFlight = true;
	}

	private void OnMazeRestart()
	{
		stopFlight = true;
	}

	void OnMazeDataLoad(MazeData mazeData, Maze maze, int level)
	{
		// The flight aims at this position, so this must run before FlightToExit starts.
		FlightToDoorParams.ExitDoorCoord = maze.GetCell(mazeData.exitDoorCoordinates).transform.position;
	}

	private void OnStartLevel(int level)
	{
		cameraState = CameraStateEnum.FollowTheCube;
		// A resurrect or restart skips the flight for one level start only, since the flag is
		// cleared here.
		if(stopFlight)
		{
			stopFlight = false;
		}
		else if(level >= FlightToDoorParams.MinLevel)
		{
			cameraState = CameraStateEnum.FlightToExit;
		}
	}
	
	void OnNextLevel()
	{
		cameraState = CameraStateEnum.ChangeLevel;
		
	}

	void CameraFlight(CameraStateEnum state)
	{
		switch (state)
		{
			case CameraStateEnum.ChangeLevel:
				// At 60 fps this moves 1/60*3 = 0.05 of the remaining gap per frame, so the
				// approach slows as it nears.
				transform.position = Vector3.Lerp(transform.position, target.position + offset, Time.deltaTime * changeLevelSpeed);
				break;
			case CameraStateEnum.FlightToExit:
				// With SmoothSpeed 0.1, LocalSpeed reaches the 0.5 MaxSpeed cap after five
				// seconds.
				FlightToDoorParams.LocalSpeed += Time.deltaTime * FlightToDoorParams.SmoothSpeed;
				transform.position = Vector3.Lerp(transform.position, FlightToDoorParams.ExitDoorCoord + offset, Time.deltaTime * Mathf.Clamp(FlightToDoorParams.LocalSpeed, 0, FlightToDoorParams.MaxSpeed));
				// V3Equal tests squared distance: 0.5 means within about 0.71 units, starting the
				// fade; 0.1, about 0.32 units, ends the flight.
				if (V3Equal(transform.position, FlightToDoorParams.ExitDoorCoord + offset, 0.5f) && !UIManager.instance.IsFaded())
					UIManager.instance.FadeIn();
				if(V3Equal(transform.position, FlightToDoorParams.ExitDoorCoord + offset, 0.1f))
				{
					cameraState = CameraStateEnum.BackToStart;
					FlightToDoorParams.LocalSpeed = 0;
				}
				break;
			case CameraStateEnum.BackToStart:
				UIManager.instance.FadeOut();
				transform.position = target.position + offset;
				cameraState = CameraStateEnum.FollowTheCube;
				break;
			case CameraStateEnum.FollowTheCube:
				transform.position = target.position + offset;
				break;
			case CameraStateEnum.None:
			break;
		}
		// Reports the state this frame began in, not any change made above.
		GameManager.instance.CameraState = state;
	}
	
	// Update is called once per frame
	void LateUpdate () 
	{
        CameraFlight(cameraState);
	}

	public bool V3Equal(Vector3 a, Vector3 b, float threshold)
	{
		return (Vector3.SqrMagnitude(a - b) < threshold);
	}

	private void OnDisable()
	{
	}
}
