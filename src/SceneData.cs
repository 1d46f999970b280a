/*
 * Per-scene settings asset holding a scene name, three level point thresholds and whether a boss
 * follows the level. GameManager uses Level3Points as the good-item cap, and EndLevel checks
 * hasBoss to choose between winning at once and starting the boss sequence.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SceneData", menuName = "Data/SceneData", order = 2)]
public class SceneData : ScriptableObject
{
    [SerializeField] int _level1Points;
    [SerializeField] int _level2Points, _level3Points;
    [SerializeField] string _sceneName = "SceneName";
    public bool hasBoss;

    public string SceneName
    {
        get { return _sceneName; }
    }

    public int Level1Points
    {
        get
        {
            return _level1Points;
        }
        set
        {
            _level1Points = value;
        }
    }

    public int Level2Points
    {
        get
        {
            return _level2Points;
        }
        set
        {
            _level2Points = value;
        }
    }

    public int Level3Points
    {
        get
        {
            return _level3Points;
        }
        set
        {
            _level3Points = value;
        }
    }
}
