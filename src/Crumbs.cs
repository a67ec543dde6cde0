/*
 * Emits crumb particles at emissionRate per second while the parent CubeControl reports movement,
 * and stops emission while the cube is idle.
 */
using UnityEngine;

public class Crumbs : MonoBehaviour {
	
	private CubeControl cube;
	private ParticleSystem.EmissionModule emission;
	public float emissionRate = 3f;

	void Awake () {
		emission = GetComponent<ParticleSystem>().emission;
	}
	
	void Start () {
		cube = this.GetComponentInParent<CubeControl> ();
		emission = GetComponent<ParticleSystem>().emission;
	}
	
	
	void FixedUpdate () {
		if (cube.isMoving) {
			emission.rateOverTime = emissionRate;
		} else {
			emission.rateOverTime = 0;
		}
	}
}
