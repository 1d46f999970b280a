using UnityEngine;

public class GameData : MonoBehaviour
{
    private static GameData _instance;

    public static GameData instance
    {
        get
        {
            if(_instance == null)
            {
                _instance = FindObjectOfType<GameData>();
            }
            return _instance;
        }
    }

    [SerializeField] PlayerData playerData;

    /// <summary>
    /// True selects the boy avatar and false the girl. The setters also write it to PlayerData,
    /// where the loading screen reads it.
    /// </summary>
    public bool playerAvatar = true;

    void Awake()
    {
        // A later copy sees more than one instance and destroys itself, keeping the instance
        // carried over by DontDestroyOnLoad.
        if (FindObjectsOfType<GameData>().Length > 1)
        {
            Destroy(gameObject);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    void OnValidate()
    {
        
    }

    public bool GetAvatar()
    {
        return playerAvatar;
    }

    public void SetBoyAvatar()
    {
        playerAvatar = true;
        playerData.PlayerAvatar = playerAvatar;
    }

    public void SetGirlAvatar()
    {
        playerAvatar = false;
        playerData.PlayerAvatar = playerAvatar;
    }

    public void SetAvatar()
    {
        playerAvatar = !playerAvatar;
        playerData.PlayerAvatar = playerAvatar;
    }

    public void DestroyData()
    {
        Destroy(gameObject);
    }
}
