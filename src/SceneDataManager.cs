/*
 * Component whose Start and Update are empty; it does no work.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class SceneDataManager : MonoBehaviour
{

    void Start()
    {
       
    }

    void Update()
    {
       
    }
}
