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
    /// True selects the boy avatar and false the girl. This value is not written to PlayerData
    /// here.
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
    }

    public void SetGirlAvatar()
    {
        playerAvatar = false;
    }

    public void SetAvatar()
    {
        playerAvatar = !playerAvatar;
    }

    public void DestroyData()
    {
        Destroy(gameObject);
    }
}
