using System.Collections;
using UnityEngine;

/// <summary>
/// The player on the roads: steps onto a road that opens (one movement step to -x) and back when
/// it closes, carries the shield and shows the bubble again when the road count changes.
/// </summary>
public class PlayerController : MonoBehaviour
{
    private static PlayerController _instance;

    [Tooltip("Width of one road")]
    public float movement;
    public Vector3 _position;
    public bool shield;

    [SerializeField] private GameObject bubble;
    [SerializeField] float timeToDisableShield = 1f;

    public static PlayerController instance
    {
        get{
            if(_instance == null)
            {
                _instance = FindObjectOfType<PlayerController>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        _position = transform.position;
    }

    public void OpenRoad()
    {
        MoveX(-movement);
    }

    public void CloseRoad()
    {
        MoveX(movement);
    }

    void MoveX(float step)
    {
        _position.x += step;
        transform.position = new Vector3(_position.x, transform.position.y, transform.position.z);
    }

    public void WaitAndDisableShield()
    {
        StartCoroutine(DisableShield());
    }

    IEnumerator DisableShield()
    {
        yield return new WaitForSeconds(timeToDisableShield);
        shield = false;
    }

    public void AlignBubble()
    {
        bubble.transform.position = transform.position;
        bubble.SetActive(false);
        bubble.SetActive(true);
    }
}
