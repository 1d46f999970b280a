/*
 * On each level-up or level-down event, tweens rightSideLevel left or right by the player's
 * movement distance over one second.
 */
using UnityEngine;
using DG.Tweening;

public class LevelScroller : MonoBehaviour
{
    public GameObject rightSideLevel;
    PlayerController pController;

    void Awake()
    {
        // PlayerController.instance must be set before this Awake runs, because the reference is
        // cached only here.
        pController = PlayerController.instance;
    }

    void OnEnable()
    {
        EventManager.LevelUpEvent += LevelUp;
        EventManager.LevelDownEvent += LevelDown;
    }
    void OnDisable()
    {
        EventManager.LevelUpEvent -= LevelUp;
        EventManager.LevelDownEvent -= LevelDown;
    }


    void LevelUp()
    {
        // The DOTween id Moving lets other code find or kill this tween.
        rightSideLevel.transform.DOMoveX(rightSideLevel.transform.position.x - pController.movement, 1f, false).SetId("Moving");
    }
    void LevelDown()
    {
        rightSideLevel.transform.DOMoveX(rightSideLevel.transform.position.x + pController.movement, 1f, false);

    }
}
