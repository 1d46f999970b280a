// Stand-in for PlayMaker's PlayMakerFSM, not its code: there is no FSM here, so an event is only
// logged.
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
    public void SendEvent(string eventName)
    {
        Debug.Log(gameObject.name + " FSM event " + eventName);
    }
}
