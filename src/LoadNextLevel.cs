/*
 * Starts loading the next scene in build order at Start but holds it unactivated until
 * ActivateScene is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadNextLevel : MonoBehaviour
{
    [SerializeField]
    int level;
    AsyncOperation async;


    void Start()
    {
        StartCoroutine("Load");
    }
    IEnumerator Load()
    {
        level = SceneManager.GetActiveScene().buildIndex + 1;
        async = SceneManager.LoadSceneAsync(level);
        async.allowSceneActivation = false;
        yield return async;
    }
    public void ActivateScene()
    {
        // Must run after Start has assigned async; setting this flag lets the loaded scene switch
        // in.
        async.allowSceneActivation = true;
    }
}
