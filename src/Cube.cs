/*
 * Tracks the player cube's energy and drives its look from it. Each finished move costs one
 * charge. Below the discharge threshold, the lights and shader "_Charge" dim along
 * lightTransition, and at zero the discharge animation and game-over screen start. Battery pickups
 * add charge and brighten the cube over time, and Resurrect refills it and restarts the game.
 */
using UnityEngine;
using System.Collections;
using SmartLocalization;

//player control script
//This script handless cube appearance and energy level
public class Cube : MonoBehaviour {
	public Light cubeLight;
	public Light chandelierLight;
	public int charge;
	public ParticleSystem crumbs;
	public SpriteRenderer lampIndicator;
	public TextMesh textEnergy;

	public int maxCharge = 150;
	public CellColorEnum color = CellColorEnum.Orange;

	/// <summary>
	/// Below this charge, MoveDone dims the lights and AddCharge starts the Recharge coroutine.
	/// </summary>
	private int dischargeThreshold = 50;
	private float[] energyPositionZ = {-0.5f, 0f};
	private float[] energyScaleX = {0, 1.55f};

	[Tooltip("Discharge light transition. X-axis = charge 0 to 1, y-axis = light intensity")]
	public AnimationCurve lightTransition = AnimationCurve.EaseInOut(0, 0, 50, 4);
	private float lightMaxIntensity = 4;

	public bool discharged = false;
	private bool recharging = false;
	private Animator animator;
	
	private int dischargeHash = Animator.StringToHash("discharged");
	private int resurrectHash = Animator.StringToHash("resurrect");
	private Material material;

	private Chandelier chandelier;

	private CubeControl cubeControl;


	public delegate void IlluminatorPickedUpDelegate();
	public delegate void IlluminatorTurnOnDelegate();
	public delegate void BoosterPickUpDelegate();

	public delegate void GameOverDelegate();
	public event IlluminatorPickedUpDelegate IlluminatorPickedUpEvent;
	public event IlluminatorTurnOnDelegate IlluminatorTurnOnEvent;
	public event BoosterPickUpDelegate BoosterPickUpEvent;

	public event GameOverDelegate GameOverEvent;

	void Start () {
		animator = GetComponent<Animator>();
		material = GetComponent<MeshRenderer>().material;
		chandelier = chandelierLight.GetComponent<Chandelier>();
		cubeControl = GetComponent<CubeControl> ();

		//initial cube charge
		Init ();
	}

	public void OnGameStart() {
		Init();
		SetChargeIndicatorVisible(true, true);
		textEnergy.text = charge.ToString();
	}

	public void OnGameOver() {
		SetChargeIndicatorVisible (false, true);
	}

	public void Init(int pInitialCharge) {
		maxCharge = pInitialCharge;
		Init ();
	}

	/// <summary>
	/// Resets charge and brightness but leaves recharging as it was, and switches the chandelier
	/// off.
	/// </summary>
	public void Init() {
		charge = this.maxCharge;
		this.discharged = false;
		material.SetFloat("_Charge", 1);
		cubeLight.intensity = lightMaxIntensity;
		chandelierLight.enabled = false;
	}

	//called every time after move stopped to change energy cube state
	public void MoveDone() {
		// Charge drops even while discharged or recharging; only the visual updates below are
		// skipped in those states.
		charge--;
		
		if (!discharged && !recharging) {
			if(charge <= 0){
				discharged = true;
				// Ends all coroutines on this component, so no running animation keeps changing
				// lights or colours after the cube discharges.
				this.StopAllCoroutines();
				UIManager.instance.ShowGameOver();
				animator.SetTrigger(dischargeHash);
			} else if (charge < dischargeThreshold) {
				float lightIntensity = lightTransition.Evaluate(charge);
				cubeLight.intensity = lightIntensity;
				chandelier.ChangeIntensity(lightIntensity);
				material.SetFloat("_Charge", lightIntensity / lightMaxIntensity);
			}
		}
		UpdateChargeBar ();
	}

	//update energy text
	private void UpdateChargeBar() {
		textEnergy.text = charge.ToString ();
		if (charge.Equals (0)) {
			textEnergy.text = "";
		}
	}

	//called when cube retrieve battery pack
	public void AddCharge(int pBatteryCapacity, CellColorEnum cellColor){
		// The check uses the charge before the battery is added, so a low cube always gets the
		// brightening animation.
		if (charge < dischargeThreshold) {
			recharging = true;
			this.StopAllCoroutines();
			StartCoroutine(Recharge());
		}

		charge += pBatteryCapacity;

		//restrict max possible energy
		if (charge > maxCharge) {
			// Capped at one above maxCharge: with maxCharge 150, charge 140 plus 50 becomes 151,
			// and the next MoveDone shows 150.
			charge = maxCharge + 1;
		}
	}

	//restore cube full energy
	private IEnumerator Recharge() {
		// Runs for about three seconds, lerping the light toward full by Time.deltaTime * timer;
		// clearing recharging at the end lets MoveDone dim again.
		float timer = 3;
		while(timer > 0) {
			yield return new WaitForSeconds(Time.deltaTime);
			timer -= Time.deltaTime;
			float lightIntensity = Mathf.Lerp(cubeLight.intensity, lightMaxIntensity, Time.deltaTime*timer);
			cubeLight.intensity = lightIntensity;
			chandelier.ChangeIntensity(lightIntensity);
			material.SetFloat("_Charge", lightIntensity / lightMaxIntensity);
		}
		
		recharging = false;
	}

	public void DischargeAnimFinish() {
		GetComponent<MeshRenderer> ().enabled = false;
		crumbs.gameObject.SetActive (false);
		cubeLight.gameObject.SetActive (false);
		chandelierLight.enabled = false;
		GameOverEvent ();
	}

	public void Resurrect() {
		GetComponent<MeshRenderer> ().enabled = true;
		// When called after a discharge, charge is at or below zero, so this also starts Recharge;
		// from 0 with maxCharge 150 the result is 150.
		AddCharge(maxCharge, color);
		crumbs.gameObject.SetActive (true);
		cubeLight.gameObject.SetActive (true);
		GameManager.instance.StartGame ();

		animator.SetTrigger (resurrectHash);
		this.discharged = false;	

		lampIndicator.enabled = SaveManager.Instance.IlluminatorCount != 0;
	}

	public void ChangeColor(CellColorEnum cellColor) {
		// The enum value is used as an index into ColorManager's colour array.
		Color currColor = ColorManager.instance.colors [(int)color];
		Color nextColor = ColorManager.instance.colors [(int)cellColor];
		color = cellColor;
		crumbs.startColor = nextColor;
		StartCoroutine(ChangeColorAnim(currColor, nextColor));
	}

	/// <summary>
	/// Fades over one second in steps of 1/60 s; the text keeps the alpha it had when the fade
	/// began.
	/// </summary>
	private IEnumerator ChangeColorAnim(Color oldColor, Color newColor) {
		float time = 1f;
		float currTime = 0f;
		int fps = 60;
		float timeStep = 1f / fps;
		float alpha = textEnergy.color.a;
		while (currTime < time) {
			yield return new WaitForSeconds(timeStep);
			currTime += timeStep;
			Color color = Color.Lerp(oldColor, newColor, currTime / time);
			cubeLight.color = color;
			chandelierLight.color = color;
			material.color = color;
			lampIndicator.color = color;
			color.a = alpha;
			textEnergy.color = color;
		}
	}

	public void SetChargeIndicatorVisible(bool isVisible, bool animated) {

		textEnergy.gameObject.GetComponent<MeshRenderer> ().enabled = isVisible;
		// The lamp shows only when visible and the saved illuminator count is not zero.
		lampIndicator.enabled = isVisible && SaveManager.Instance.IlluminatorCount != 0;
		
		if (animated) {
			StartCoroutine (AnimateChargeIndicator (isVisible));
		} else {
			Color color = textEnergy.color;
			color.a = isVisible ? 1 : 0;

			textEnergy.color = color;
			lampIndicator.color = color;
		}
	}

	/// <summary>
	/// Fades alpha between 0 and 1 over half a second, reusing the text's current RGB for the lamp
	/// too.
	/// </summary>
	private IEnumerator AnimateChargeIndicator(bool isVisible) {

		float time = 0.5f;
		float currTime = 0f;
		int fps = 60;
		float timeStep = 1f / fps;
		Color color = textEnergy.color;
		float startA = isVisible ? 0 : 1;
		float endA = isVisible ? 1 : 0;

		while (currTime < time) {
			yield return new WaitForSeconds(timeStep);
			currTime += timeStep;
			color.a = Mathf.Lerp(startA, endA, currTime / time);
			textEnergy.color = color;
			lampIndicator.color = color;
		}
	}

	public void PickUpBooster() {
		// A second booster is refused with a narrator message and leaves state unchanged.
		if (cubeControl.IsBoosted) {
			UIManager.instance.InitNarrator();
			UIManager.instance.AddNarratorSay(LanguageManager.Instance.GetTextValue("BoosterAlreadyHave"));
			UIManager.instance.StartNarration();
			return;
		}
		if (BoosterPickUpEvent != null) {
			BoosterPickUpEvent ();
		}
		cubeControl.PickUpBooster ();
	}

	public void PickUpIlluminator() {
		// Only one illuminator can be held; another pickup is refused with a narrator message.
		if (SaveManager.Instance.IlluminatorCount > 0) {
			UIManager.instance.InitNarrator();
			UIManager.instance.AddNarratorSay(LanguageManager.Instance.GetTextValue("IlluminatorAlreadyHave"));
			UIManager.instance.StartNarration();
			return;
		}
		if (IlluminatorPickedUpEvent != null) {
			IlluminatorPickedUpEvent ();
		}
		SaveManager.Instance.IlluminatorCount++;
		this.lampIndicator.enabled = true;
		if (SoundManager.instance != null) {
			SoundManager.instance.PlaySingle (AudioClipSfxEnum.PickUp);
		}
	}

	public void IlluminatorTurnOn() {
		if (SaveManager.Instance.IlluminatorCount == 0) {
			return;
		}
		if (IlluminatorTurnOnEvent != null) {
			IlluminatorTurnOnEvent ();
		}
		this.chandelierLight.GetComponent<Chandelier>().TurnOn ();
		SaveManager.Instance.IlluminatorCount--;
		this.lampIndicator.enabled = false;
	}
}
