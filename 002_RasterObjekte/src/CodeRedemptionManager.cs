/*
 * Lets the player type a code that triggers an in-game event once per game session. Redeem
 * compares the input with the configured code and checks the session's list of redeemed codes. On
 * a first use it forces the configured event for the singleplayer player's country, records the
 * code in the session and saves the game. Each outcome shows its own error screen or succeeds
 * silently.
 */
using TMPro;
using UnityEngine;

[System.Serializable]
public class RedeemCodeList
{
    public string code;
    public RedeemableCodeLogic codeLogic;
}

public abstract class RedeemableCodeLogic : MonoBehaviour
{

    private void Start()
    {

    }

    public abstract void Redeem();
}


public class TheMinisterOfSecretsEventFastActivation : RedeemableCodeLogic
{
    // Start is called before the first frame update
    void Start()
    {

    }

    public override void Redeem()
    {
    }
}
public class CodeRedemptionManager : MonoBehaviour
{

    [SerializeField] private TMP_InputField inputField;
    [SerializeField] private GameObject runAGameErrorScreen;
    [SerializeField] private GameObject invalidCodeErrorScreen;
    [SerializeField] private GameObject redeemedCodeErrorScreen;


    [SerializeField] private string TheMinisterOfSecretsRedeemCode;
    [SerializeField] private string TheMinisterOfSecretsEventId;

    /// <summary>
    /// Without a running game there is no session to record redemptions in, so the error screen is
    /// shown instead.
    /// </summary>
    void Start()
    {
        if (GameManager.Instance == null)
        {
            runAGameErrorScreen.SetActive(true);
        }
    }

    public void Redeem()
    {
        Debug.Log(inputField.text);
        var country = GameManager.Instance.gameSession.GetSingleplayerPlayerCountry();
        // The input is lowercased but the stored code is not, so only a stored code written in
        // lowercase can ever match.
        if (TheMinisterOfSecretsRedeemCode.Equals(inputField.text.ToLower()))
        {
            // The check against the session list makes each code usable once per session; a repeat
            // only shows the already-redeemed screen.
            if (GameManager.Instance.gameSession.GameSessionSpecificCodeRedeemptions.Contains(TheMinisterOfSecretsRedeemCode))
            {
                Debug.Log("TheMinisterOfSecretsRedeemCode has already been redeemed!");
                redeemedCodeErrorScreen.SetActive(true);
                return;
            }

            Debug.Log("TheMinisterOfSecretsRedeemCode correct!");

            IngameEventsManager.Instance.ForceOccurEvent(TheMinisterOfSecretsEventId, country);
            // The code is recorded before Save so that the saved session already marks it as used.
            GameManager.Instance.gameSession.GameSessionSpecificCodeRedeemptions.Add(TheMinisterOfSecretsRedeemCode);

            GameManager.Instance.Save();
            return;
        }

        invalidCodeErrorScreen.SetActive(true);
    }
}
