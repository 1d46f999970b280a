/*
 * Drives a boss that trails the player. After an intro timer it follows the player's X and moves
 * along Z depending on game speed. When the player touches it, it spawns a hit effect, reports the
 * hit and backs off, pausing the chase for another timer. A player death event makes it hide
 * itself when the next intro ends.
 */
using DG.Tweening;
using UnityEngine;

public class Boss : MonoBehaviour
{
    GameManager gm;
    PlayerController playerController;
    float oldXPosition;
    float startXPosition;

    [SerializeField] private GameObject particleHitPuff;
    [SerializeField] private Vector3 particleOffset;
    [SerializeField] [Tooltip("Tempo para o primeira ataque após ativado")]
    float timeToStartAttack = 10f;
    [SerializeField] [Tooltip("Movimentação lateral para seguir player")]
    float speedToMoveX = 2f;
    [SerializeField] float catchSpeed = 6f;
    [SerializeField] float backSpeed = 5f;
    float time;
    PlayMakerFSM gameCamFSM;

    EventManager _eventHandler;
    bool stopMove, intro= true;

    private void OnEnable()
    {
        EventManager.DeadEvent += OnPlayerDead;
    }

    private void OnDisable()
    {
        EventManager.DeadEvent -= OnPlayerDead;
    }

    void OnPlayerDead ()
    {
        stopMove = true;
    }
    
    void Start()
    {
        gm = GameManager.instance;
        playerController = PlayerController.instance;
        _eventHandler = GetComponent<EventManager>();
        gameCamFSM = Camera.main.GetComponent<PlayMakerFSM>();
        oldXPosition = transform.position.x;

        // Tweening the otherwise idle time value to 1 acts as a timer that calls Intro after
        // timeToStartAttack seconds.
        DOTween.To(()=> time, x=> time = x, 1 ,timeToStartAttack).SetOptions(false).OnComplete(Intro);

        gameCamFSM.SendEvent("BOSS");
    }

    void Intro()
    {
        // If the player died while the timer ran, the whole boss parent is hidden.
        if(stopMove){
            transform.parent.gameObject.SetActive(false);
        }
        intro = false;
        gm.gameCam.GetComponent<Camera>().enabled = true;
        gameCamFSM.SendEvent("BACK");
    }

    void Update()
    {
        if(intro)
            return;

        // The X tween restarts only when the player's X changes, so while the player holds still a
        // single tween keeps running.
        if (oldXPosition != playerController._position.x)
        {
            oldXPosition = playerController._position.x;
            DOTween.Kill("Move");
            transform.DOMoveX(oldXPosition, speedToMoveX).SetId("Move");
        }

        // Below startSpeed plus increaseSpeed the boss closes in toward z 100, and at or above it
        // falls back to 90. Each branch kills the other's tween so they never pull against each
        // other.
        if(gm.currentSpeed < gm.startSpeed + gm.increaseSpeed)
        {
            DOTween.Kill("Back");
            transform.DOMoveZ(100, catchSpeed).SetId("Catch");
            return;
        }else
        {
            DOTween.Kill("Catch");
            transform.DOMoveZ(90, backSpeed).SetEase(Ease.Linear).SetId("Back");
            return;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag("Player")){
            Instantiate(particleHitPuff, transform.position + particleOffset, Quaternion.identity);
            _eventHandler.HitBoss();
            MoveBack();
        }
    }

    public void MoveBack()
    {
        if(gm.stoped)
        {
            // This lowered speed stays in place for every later retreat.
            backSpeed = 1;
        }
        
        intro = true;
        DOTween.Kill("Catch");
        transform.DOMoveZ(90, backSpeed).SetEase(Ease.Linear).SetId("Back");
        DOTween.To(()=> time, x=> time = x, 1 ,5).SetOptions(false).OnComplete(Intro);
    }
}
