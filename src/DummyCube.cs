/*
 * Walks forward one animation step at a time from the start point: each AnimFinished snaps the
 * position and starts another step until z equals the target z, then reports animType to
 * SceneDirector. Only z is compared; the target's x and y are never used.
 */
using UnityEngine;

public class DummyCube : MonoBehaviour
{
	public Animator animator;
	private static int forwardHash = Animator.StringToHash ("forward");
	private Vector3 fromPosition;
	private Vector3 toPosition;
	private bool isMoving = false;
	private int footstepIndex = 0;
	private int animType = 0;

	void Start ()
	{
	}


	public void StartMoveFromTo (Vector3 from, Vector3 to, int pAnimType)
	{
		animType = pAnimType;
		fromPosition = from;
		toPosition = to;
		transform.position = from;
		Move ();
	}

	private void Move ()
	{
		if (!isMoving) {
			if (transform.position.z != toPosition.z) {
				isMoving = true;
				animator.SetBool (forwardHash, true);
			}
		}
	}

	public void AnimFinished ()
	{
		isMoving = false;
		animator.SetBool (forwardHash, false);
		transform.position = new Vector3 (
			Mathf.Round (transform.position.x),
			Mathf.Round (transform.position.y),
			Mathf.Round (transform.position.z));
		transform.rotation = Quaternion.Euler (0, 0, 0);

		// z is compared after rounding, so a step can only end on a whole-number z.
		if (!toPosition.z.Equals (transform.position.z)) {
			Move ();
		} else {
			SceneDirector.instance.AnimationFinished (animType);
		}
	}

	private void PlayNextFootstepSound ()
	{
		footstepIndex++; 
		SoundManager.instance.PlaySingle (AudioClipSfxEnum.Steps);
	}

}
