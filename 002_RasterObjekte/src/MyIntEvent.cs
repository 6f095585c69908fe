using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Serializable so that Unity can store the event and its listeners on a component. Listeners get
/// two Leader arguments in the order that Ping names: defeated, then victorious.
/// </summary>
[System.Serializable]
public class MyIntEvent : UnityEvent<Leader, Leader>
{
}

public class ExampleClass : MonoBehaviour
{
    public MyIntEvent m_MyEvent;

    void Start()
    {
        // The event is created only when none was serialized, so listeners added in the inspector
        // are kept.
        if (m_MyEvent == null)
            m_MyEvent = new MyIntEvent();

        m_MyEvent.AddListener(Ping);
    }


    void Update()
    {
        // Each time the Event is invoked, it sends two Leader parameters in its call.
        // These parameters can be received by any subscribers that have matching Leader parameters
        // on the method signatures.
        if (Input.anyKeyDown && m_MyEvent != null)
            m_MyEvent.Invoke(new TheConqueror(new LeaderMonoBehaviour()), new ThePlayer(new LeaderMonoBehaviour()));
    }

    void Ping(Leader defeatedLeader, Leader victoriousLeader)
    {
        Debug.Log("Ping" + defeatedLeader + victoriousLeader);
    }



}
