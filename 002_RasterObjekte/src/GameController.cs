/*
 * Runs the game loop for one scene: it advances an in-game clock, fades the lighting from day to
 * night, drains and refills the headlamp battery, and forwards pickup and throw events to every
 * registered enemy. Start resets the day look, registers a debug enemy if one is set and starts
 * play at once. Update does nothing unless the state is GAME. Generator reports each activated
 * piece here, and once enough of the campground is explored the AlwaysTryWin flag tells it to
 * place the win piece.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ice;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour {
	public Enemy debugEnemy;
	public UIController uiController;

	public AudioSource pickupSound;
	public AudioSource throwSound;
	public AudioSource connectSound;
	public AudioSource endcapSound;

	public float drainRate;
	public GameObject deathfx;

	private List<Enemy> knownEnemies;
	private Player player;
	/// <summary>
	/// Seconds of play since start, compared against dayCycleTime to trigger the one night
	/// transition.
	/// </summary>
	private float t = 0;
	private float batteryCharge;

	#region Day cycle
	public Color dayColor;
	public Color nightColor;
	public Color dayCameraBg;
	public Color nightCameraBg;
	public Color daySunBg;
	public Color nightSunBg;
	public float daySunAngle;
	public float nightSunAngle;
	public float dayCycleTime;
	public float nightTransitionTime;
	private float transitionTimer = 0;
	/// <summary>
	/// Set once and never cleared, so the day-to-night fade runs only once per scene load.
	/// </summary>
	private IEnumerator transitionRoutine;
	public Light sun;

	public bool AlwaysTryWin { get; set; } = false;

	private DateTime dt;
	private static DateTime night = new DateTime(2005, 1, 1, 8, 0, 0);
	private bool IsNight {
		get {
			// Night begins halfway through the fade, so battery drain starts before the lighting
			// reaches full night.
			return transitionTimer > nightTransitionTime / 2;
		}
	}
	#endregion

	// Start is called before the first frame update
	void Start() {
		float apparentDayCycleTime = dayCycleTime;
		// Update adds one clock minute per real second, so the clock reaches the time of the night
		// constant just as t passes dayCycleTime; with dayCycleTime 120 it starts at 6:00 and
		// reaches 8:00 after 120 s.
		dt = night.AddMinutes(-apparentDayCycleTime);

		// player must be set before NotifyEnemySpawned, which hands it to each enemy.
		player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
		knownEnemies = new List<Enemy>();
		if (debugEnemy != null) {
			NotifyEnemySpawned(debugEnemy);
		}
		SyncDayCycle();
		player.gameObject.SetActive(false);

		uiController.UpdateBattery(batteryCharge);
		uiController.UpdateTime(dt);

		StartGame();
	}

	// Update is called once per frame
	void Update() {
		// state starts as MENU, its enum default, until StartGame or StartGameEasy sets GAME.
		if (state != State.GAME) {
			return;
		}

		t += Time.deltaTime;
		if (t > dayCycleTime && transitionRoutine == null) {
			transitionTimer = 0;
			transitionRoutine = Transition();
			StartCoroutine(transitionRoutine);
		}

		dt = dt.AddMinutes(Time.deltaTime);

		if (IsNight) {
			// Charge stops at zero, so a battery found later still gives its 0.30. The headlamp
			// stays off once the charge is not positive.
			batteryCharge = Mathf.Max(batteryCharge - drainRate * Time.deltaTime, 0);
			if (batteryCharge > 0) {
				player.EnableHeadlamp();
			} else {
				player.DisableHeadlamp();
			}
		}

		uiController.UpdateTime(dt);
		uiController.UpdateBattery(batteryCharge);
	}

	#region Game end
	private enum State {
		MENU,
		GAME
	}

	private State state;

	public void Death() {
		StartCoroutine(DeathRoutine());
	}

	public void Win() {
		player.gameObject.SetActive(false);
		uiController.ShowWin();
	}

	/// <summary>
	/// Hides the player, waits 2 s, shows the death screen, waits 2 s more, then reloads the "Game"
	/// scene.
	/// </summary>
	private IEnumerator DeathRoutine() {
		Instantiate(deathfx, player.transform.position, Quaternion.identity);

		player.gameObject.SetActive(false);
		yield return new WaitForSeconds(2);
		uiController.ShowDeath();
		yield return new WaitForSeconds(2);
		SceneManager.LoadScene("Game");
	}
	#endregion

	#region Time progression
	public void StartGameEasy() {
		batteryCharge = .5f;
		state = State.GAME;
		player.gameObject.SetActive(true);
	}

	public void StartGame() {
		state = State.GAME;
		player.gameObject.SetActive(true);
	}
	#endregion

	#region Notifications
	/// <summary>
	/// Puts ambient light, camera background and sun back to their day values, with the same -30
	/// yaw that Transition uses.
	/// </summary>
	[ExposeMethod]
	public void SyncDayCycle() {
		RenderSettings.ambientLight = dayColor;
		Camera.main.backgroundColor = dayCameraBg;

		sun.color = daySunBg;
		sun.transform.rotation = Quaternion.Euler(daySunAngle, -30, 0);
	}

	public void NotifyPickupSpawned(Pickup p) {
	}

	public void NotifyEnemySpawned(Enemy enemy) {
		knownEnemies.Add(enemy);
		enemy.SetPlayer(player);
	}

	public void NotifyItemThrown(Pickup p) {
		uiController.HidePickup();

		// Enemies stay in the list while inactive and are only skipped, so they get later
		// notifications again once reactivated.
		foreach (var enemy in knownEnemies) {
			if (enemy.gameObject.activeInHierarchy) {
				enemy.NotifyThrowable(p);
			}
		}
	}

	public void NotifyItemPickedUp(Pickup p) {
		uiController.ShowBall();

		foreach (var enemy in knownEnemies) {
			if (enemy.gameObject.activeInHierarchy) {
				enemy.NotifyPickupBall(p);
			}
		}
	}

	public void PickupBattery() {
		// Capped at 1: a charge of 0.85 becomes 1.0, not 1.15.
		batteryCharge = Mathf.Min(batteryCharge + .30f, 1);
		uiController.UpdateBattery(batteryCharge);
	}
	#endregion

	#region Piece counting
	public int campgroundSize;
	private int piecesFound = 0;

	public void NotifyPieceActivated(Piece p) {
		piecesFound += 1;
		// With campgroundSize 20, the 18th piece gives 0.9 and sets AlwaysTryWin. With
		// campgroundSize 0, float division gives infinity, which also sets it.
		float f = piecesFound / (float)campgroundSize;
		uiController.SetExploredAmount(f);

		if (f >= 0.9f) {
			AlwaysTryWin = true;
		}
	}
	#endregion

	public static GameController Find() {
		return GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
	}

	private IEnumerator Transition() {
		while (transitionTimer < nightTransitionTime) {
			transitionTimer += Time.deltaTime;
			// This local t hides the field t. Color.Lerp and Mathf.Lerp clamp their fraction, so a
			// last frame slightly past 1 still gives the night values.
			float t = EasingFunction.GetEasingFunction(EasingFunction.Ease.Linear).Invoke(0, 1, transitionTimer / nightTransitionTime);
			RenderSettings.ambientLight = Color.Lerp(dayColor, nightColor, t);
			Camera.main.backgroundColor = Color.Lerp(dayCameraBg, nightCameraBg, t);

			sun.color = Color.Lerp(daySunBg, nightSunBg, t);
			sun.transform.rotation = Quaternion.Euler(Mathf.Lerp(daySunAngle, nightSunAngle, t), -30, 0);
			yield return null;
		}
	}

	public void BarkSound() {
	}
}
