using System;
using System.Globalization;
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
    // A 12-hour face without am/pm: the day runs up to 8:00 in the evening.
    timeText.text = time.ToString("h:mm", CultureInfo.InvariantCulture);
  }

  public void UpdateBattery(float charge) {
    batteryText.text = Mathf.RoundToInt(charge * 100) + "%";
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
