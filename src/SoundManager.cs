/*
 * Each public method maps to one fixed clip index: effects use fxSound 0 and 1, and music uses
 * bgSound 0 to 5.
 */
using UnityEngine;

/// <summary>
/// Plays the music through the background source and the effects through the effects source,
/// both taken from GameManager.
/// </summary>
[CreateAssetMenu(fileName = "Sound", menuName = "Sound/SoundManager")]
public class SoundManager : ScriptableObject
{
    public AudioClip[] fxSound = new AudioClip[4];
    public AudioClip[] bgSound = new AudioClip[10];
    AudioSource auSourceBG, auSourceFX;

    /// <summary>
    /// A ScriptableObject gets OnEnable when the asset loads, so a GameManager has to be findable
    /// by then, or reading its sources throws.
    /// </summary>
    private void OnEnable()
    {
        auSourceBG = GameManager.instance.bgSound;
        auSourceFX = GameManager.instance.fxSound;
    }

    public void FxPoint()
    {
        auSourceFX.clip = fxSound[0];
        auSourceFX.Play();
    }

    public void FxHit()
    {
        auSourceFX.clip = fxSound[1];
        auSourceFX.Play();
    }
    public void Win()
    {
        ChangeSource(bgSound[3]);
    }
    public void StartSound()
    {
        ChangeSource(bgSound[0]);
    }
    public void Level1()
    {
        ChangeSource(bgSound[1]);
    }
    public void Level2()
    {
        ChangeSource(bgSound[2]);
    }
    public void Boss()
    {
        ChangeSource(bgSound[4]);
    }
    public void Credits()
    {
        ChangeSource(bgSound[5]);
    }

    void ChangeSource(AudioClip aClip)
    {
        // Setting the clip and calling Play restarts the music from the beginning, even if the
        // same clip was already playing.
        auSourceBG.clip = aClip;
        auSourceBG.Play();
    }
}
