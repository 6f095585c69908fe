using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The day/night game's screen: clock, battery, explored share, the held ball and the end
/// screens. GameController pushes every value in.
/// </summary>
public class UIController : MonoBehaviour {
  public Text timeText;
  public Text batteryText;
  public Text exploredText;
  public GameObject ballIcon;
  public GameObject winScreen;
  public GameObject deathScreen;

  public void UpdateTime(DateTime time) {
    timeText.text = time.ToString("HH:mm");
  }

  public void UpdateBattery(float charge) {
    // The charge can fall below zero at night; the display stops at empty.
    batteryText.text = Mathf.RoundToInt(Mathf.Clamp01(charge) * 100) + "%";
  }

  public void SetExploredAmount(float amount) {
    exploredText.text = Mathf.RoundToInt(amount * 100) + "% explored";
  }

  public void ShowBall() {
    ballIcon.SetActive(true);
  }

  public void HidePickup() {
    ballIcon.SetActive(false);
  }

  public void ShowWin() {
    winScreen.SetActive(true);
  }

  public void ShowDeath() {
    deathScreen.SetActive(true);
  }
}
