/*
 * Shows one of two bubble objects when enabled: the teenager bubble for scenes with build index
 * above 4, otherwise the child bubble. After a real-time delay it sets that bubble's animator
 * ending flag. Disabling this component hides both bubbles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BubbleSelect : MonoBehaviour
{

    public Transform child;
    public Transform teenager;
    Transform _childComponent;

    MeshRenderer _renderer;
    [SerializeField]
    float timeToStartBlink = 6f;
    void OnEnable()
    {
        // Example: build index 5 selects teenager, while index 4 or lower selects child.
        if (SceneManager.GetActiveScene().buildIndex > 4)
        {
            _renderer = teenager.GetComponentInChildren<MeshRenderer>(true);
            StartCoroutine(StartBubble(teenager));
            
        }
        else
        {
            _renderer = child.GetComponentInChildren<MeshRenderer>(true);
            StartCoroutine(StartBubble(child));
        }

    }
    void OnDisable()
    {
        teenager.gameObject.SetActive(false);
        child.gameObject.SetActive(false);
    }
    IEnumerator StartBubble(Transform _object)
    {
        if (!_renderer.enabled)
        {
            _renderer.enabled = true;
        }
     
        _object.gameObject.SetActive(true);

        // The realtime wait counts unscaled seconds, so a time scale of zero does not stretch the
        // delay.
        yield return new WaitForSecondsRealtime(timeToStartBlink);

        _object.GetComponentInChildren<Animator>().SetBool("ending", true);
       
    }
}
