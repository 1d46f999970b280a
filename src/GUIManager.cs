using UnityEngine;

/// <summary>
/// The game's screens: the boss talk, the tutorial screens and the pause panel.
/// </summary>
public class GUIManager : MonoBehaviour
{
    private static GUIManager _instance;

    [SerializeField] private GameObject bossTalk;
    [SerializeField] private GameObject[] tutoScreens;
    [SerializeField] private GameObject pausePanel;

    public static GUIManager instance
    {
        get{
            if(_instance == null)
            {
                _instance = FindObjectOfType<GUIManager>();
            }
            return _instance;
        }
    }

    public void BossTalk(bool show)
    {
        bossTalk.SetActive(show);
    }

    /// <summary>
    /// Shows tutorial screen index and hides the others.
    /// </summary>
    public void TutoScreen(int index)
    {
        for (int i = 0; i < tutoScreens.Length; i++)
        {
            tutoScreens[i].SetActive(i == index);
        }
    }

    /// <summary>
    /// Pauses the game, or resumes it when called again, as the pause button does.
    /// </summary>
    public void Pause()
    {
        bool pause = !pausePanel.activeSelf;
        Time.timeScale = pause ? 0 : 1;
        pausePanel.SetActive(pause);
    }
}
