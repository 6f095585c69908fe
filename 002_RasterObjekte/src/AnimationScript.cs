using UnityEngine;
using UnityEngine.Serialization;

public class AnimationScript : MonoBehaviour
{
    public Animator anim;
    public LeaderMonoBehaviour leaderMonoBehaviour;
    public bool hasAlreadyTransitionedToWar;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Checked every frame. The flag makes the switch one-way: the war state is set once and is
        // never reverted here, even if the war ends.
        if (LeaderMonoBehaviour.GameManager.gameSession.FindRelationship(LeaderMonoBehaviour.GameManager.gameSession.CurrentCountry, leaderMonoBehaviour.leader.Country.CountryId).AtWar && !hasAlreadyTransitionedToWar)
        {
            anim.SetInteger("State",1);
            hasAlreadyTransitionedToWar = true;
        }
    }
}
