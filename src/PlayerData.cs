/*
 * Shared asset holding the player's progress: health, the tutorial flag, a capped good-item count,
 * stars and the avatar choice. Every component referencing the same asset reads and writes one set
 * of values. ResetInGame leaves the avatar and tutorial flag untouched, and ResetData clears them
 * too.
 */
using UnityEngine;
using UnityEngine.Serialization;

[CreateAssetMenu(fileName = "PlayerData", menuName = "Data/PlayerData", order = 1)]
public class PlayerData : ScriptableObject
{
    [SerializeField] int _playerHealth;
    [SerializeField] bool _tutorialCompleted;
    [SerializeField] int _goodItensCount;
    
    /// <summary>
    /// Keeps values that were serialized under the old _maxGoodItem name.
    /// </summary>
    [FormerlySerializedAs("_maxGoodItem")]
    [Tooltip("The max GoodItens value to win the level")]
    [HideInInspector] public int maxGoodItem;

    [SerializeField] [Tooltip("Número de estrelas necessárias para conseguir recompensa")] int _starsCount, _starsToReward;
    [SerializeField]
    [Tooltip("True para ativar garoto. False para garota.")]
    bool playerAvatar = true;


    public int PlayerHealth
    {
        get
        {
            return _playerHealth;
        }
        set
        {
            _playerHealth = value;
        }
    }

    public bool TutorialCompleted
    {
        get{
            return _tutorialCompleted;
        }
        set{
            _tutorialCompleted = value;
        }
    }

    public int GoodItensCount
    {
        get{
            return _goodItensCount;
        }
        set{
            // The cap checks the stored count, not the new value. With a cap of 10 and a count of
            // 9, setting 15 stores 15, and the next set stores 10.
            if(_goodItensCount < maxGoodItem)
                _goodItensCount = value; 
            else
                _goodItensCount = maxGoodItem;  
        }
    }

    public int StarsCount
    {
        get
        {
            return _starsCount;
        }
        set
        {
            _starsCount = value;
            // Flags a reward on each exact multiple. With 20 stars per reward, 20 and 40 set it,
            // 21 clears it, and 0 also sets it. If _starsToReward is zero, this throws
            // DivideByZeroException.
            if(_starsCount % _starsToReward == 0)
            {
                GetStarReward = true;
            }else
            {
                GetStarReward = false;
            }
            
        }
    }

    [HideInInspector] public bool GetStarReward { get; private set; }
    
    public int StarsToReward
    {
        get
        {
            return _starsToReward;
        }
    }

    public bool PlayerAvatar
    {
        get
        {
            return playerAvatar;
        }
        set
        {
            playerAvatar = value;
        }
    }

    public void ResetData()
    {
        _starsCount = 0;
        _goodItensCount = 0;
        _playerHealth = 3;
        _starsToReward = 20;
        GetStarReward = false;
        playerAvatar = true;
        _tutorialCompleted = false;
    }

    public void ResetInGame()
    {
        _starsCount = 0;
        _goodItensCount = 0;
        _playerHealth = 3;
        _starsToReward = 20;
        GetStarReward = false;
    }
}
