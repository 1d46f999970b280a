/*
 * Toggles global listener volume between 0 and 1, using its own flag separate from GameManager's.
 */
using UnityEngine;
using UnityEngine.UI;

public class MuteSoundBtn : MonoBehaviour
{
    bool _mute = false;
    public void SetMuteSound ()
    {
        _mute = !_mute;
        if(_mute)
            AudioListener.volume = 0;
        else
            AudioListener.volume = 1;
    }
}
