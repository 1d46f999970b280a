using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GetLoadInfo : MonoBehaviour
{
    public Transform[] boyInfo, girlInfo;
    [SerializeField] private PlayerData playerData;
    // Start is called before the first frame update
    void Start()
    {
        // Only activates the matching set. The other set keeps whatever active state it was
        // authored with.
        if(playerData.PlayerAvatar)
        {
            foreach (Transform bi in boyInfo)
            {
                bi.gameObject.SetActive(true);
            }

        }else{
            foreach (Transform gi in girlInfo)
            {
                gi.gameObject.SetActive(true);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
