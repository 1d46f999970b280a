/*
 * Holds the run's shared state and drives it: scrolling speed, open road count, the spawning
 * managers, tutorial steps and the boss sequence. Speed changes and delays are DOTween tweens.
 * Many of them run on the waitTime float only as timers and carry ids such as "Boost" or
 * "BossCounter", so later calls can cancel a whole group. Other components reach it through the
 * instance property, and obstacle hits arrive through the static HitObstacleEvent.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    private static GameManager _instance;

    [Header("Speed Settings")]
    public float currentSpeed;
    public float boostSpeed, increaseSpeed;
    public float startSpeed, minSpeed;

    [Header("Managers Settings")]
    public PullingManager obstacleManager;
    public PullingManager itemManager, boostManager;

    [Header("Sound Settings")]
    public SoundManager soundmanager;
    public AudioSource fxSound, bgSound;
    public AudioListener audiolistener;
    public bool mute;
    Color lerpedColor;
    bool tweenColors;

    [Header("Others")]
    public bool bossTime;
    public GameObject boss;
    public PlayMakerFSM gameCamFSM;
    public Transform gameCam;
    public int openRoads;
    public bool stoped, obstaclesOn, powerUpTime;
    public int currentLevel, levelArraySize;
    public float waitTime, powerUpTimeCounter, spawPowerUpTime;
    int multiplyCounter, multiplyFator;

    //TUTORIAL
    public GameObject[] tutorialArray;
    public int indexTutorial;

    int boostsCollected;
    public int totalBoosts;
    public Transform startTutorial, endTutorial;

    public Material skybox;
    float rot;
    public float skyRotSpeed;

    public SceneData sceneData;
    [SerializeField] private PlayerData playerData;

    PlayerController pController;
    EventManager _eventHandler;

    [Header("Material Fx")]
    public Color targetColor = Color.black;

    public bool firstRun = true;

    public static GameManager instance
    {
        get{
            if(_instance == null)
            {
                _instance = FindObjectOfType<GameManager>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        rot = skybox.GetFloat("_Rotation");
        _eventHandler = GetComponent<EventManager>();
        multiplyFator = 1;
        powerUpTimeCounter = Time.timeSinceLevelLoad;
        waitTime = 1f;
        pController = PlayerController.instance;
    }

    void Start()
    {
        // Places the manager 40 units behind the player on Z.
        transform.position = new Vector3(pController.transform.position.x, pController.transform.position.y, pController.transform.position.z - 40);

        currentSpeed = startSpeed;

        // The scene's third level point total becomes the good-item cap in PlayerData.
        playerData.maxGoodItem = sceneData.Level3Points;
    }

    void OnEnable()
    {
        EventManager.HitObstacleEvent += HitEvent;
        int index = SceneManager.GetActiveScene().buildIndex;
        // Scenes with build index 0, 1, 3, 5, 7 or 9 skip tutorial loading entirely.
        if(index != 0 && index != 1 && index != 3 && index != 5 && index != 7 && index != 9)
            StartCoroutine(LoadData());
    }

    IEnumerator LoadData()
    {
        // The half-second delay runs before the tutorial flag is read. A completed tutorial turns
        // on the spawners and opens two roads at once.
        yield return new WaitForSeconds(0.5f);
        if(playerData.TutorialCompleted)
        {
            startTutorial.gameObject.SetActive(false);
            endTutorial.gameObject.SetActive(true);
            InstantiateGameItens();
            SkipTutorial();
        }else{
            startTutorial.gameObject.SetActive(true);
            endTutorial.gameObject.SetActive(false);
        }
    }

    void OnDisable()
    {
        EventManager.HitObstacleEvent -= HitEvent;
    }

    void LateUpdate()
    {
        // Opens a power-up window each time the level clock passes the last mark plus the
        // interval. Random.Range with ints excludes the maximum, so the next interval is 18 to 24
        // seconds. For example, a mark of 10 and an interval of 20 trigger just after 30 s and set
        // a new mark of 30. powerUpTime is not cleared here.
        if(Time.timeSinceLevelLoad > powerUpTimeCounter + spawPowerUpTime)
        {
            spawPowerUpTime = Random.Range(18, 25);
            powerUpTimeCounter = Time.timeSinceLevelLoad;
            powerUpTime = true;
        }

        if(!tweenColors)
            return;
    }

    public void Wait()
    {
        waitTime = 0;
        DOTween.To(()=> waitTime, x=> waitTime = x, 1 ,2).SetOptions(false);
    }

    void HitEvent()
    {
        // With a shield up, a hit only starts the shield's removal and does not stop the run.
        if(!pController.shield)
        {
            stoped = true;
        }
        else
        {
            pController.WaitAndDisableShield();
        }
    }
    
    public void LevelUp()
    {
        // Roads top out at 4. Each level up shortens the obstacle and item spawn ceilings by 0.5
        // and 0.4.
        if(openRoads < 4)
        {
            openRoads++;
            gameCamFSM.enabled = true;
            gameCamFSM.SendEvent("NEXT");
            pController.AlignBubble();
            pController.OpenRoad();
            obstacleManager.maxfrequency -= 0.5f;
            itemManager.maxfrequency -= 0.4f;
            _eventHandler.LevelUp();
        }
        
    }

    public void WaitingForStartBoss()
    {
        // Five seconds after the level ends, StartBoostObjects runs. Obstacles and items stop
        // spawning in the meantime.
        DOTween.To(()=> waitTime, x=> waitTime = x, 1 ,5).SetOptions(false).SetId("BossCounter").OnComplete(StartBoostObjects);
        obstacleManager.stopMakeObj = true;
        itemManager.stopMakeObj = true;
    }

    void StartBoostObjects()
    {
        bossTime = true;
        // From here the boss appears after 4 s and the boost spawner after 8 s. Because they share
        // the "BossCounter" id, LevelDown can cancel both while the boss is still hidden.
        DOTween.To(()=> waitTime, x=> waitTime = x, 1 ,4).SetOptions(false).SetId("BossCounter").OnComplete(StartBoss);
        DOTween.To(()=> waitTime, x=> waitTime = x, 1 ,8).SetOptions(false).SetId("BossCounter").OnComplete(StartBoost);
        GUIManager.instance.BossTalk(true);
        DOTween.To(()=> bgSound.volume, x=> bgSound.volume = x, 0 ,3).SetOptions(false);
        soundmanager.Boss();
    }

    void StartBoost()
    {
        boostManager.gameObject.SetActive(true);
    }

    void StartBoss()
    {
        ControlSpeed();
        GUIManager.instance.BossTalk(false);
        boostManager.stopMakeObj = false;
        boss.SetActive(true);
    }

    public void EndLevel()
    {
        if(!sceneData.hasBoss){
            WinGame();
            return;
        }
        WaitingForStartBoss();
    }

    public void LevelDown()
    {
        // This runs even at 2 roads, so losing a level always cancels a pending boss start and
        // lets obstacles and items spawn again. Once the boss is out, its boosts still come.
        if(!boss.activeSelf && DOTween.Kill("BossCounter") > 0)
        {
            bossTime = false;
            obstacleManager.stopMakeObj = false;
            itemManager.stopMakeObj = false;
        }
        pController.AlignBubble();
        gameCamFSM.SendEvent("BACK");
        // Roads never drop below 2, and the spawn ceilings get back the same amounts LevelUp took.
        if(openRoads > 2)
        {
            obstacleManager.maxfrequency += 0.5f;
            itemManager.maxfrequency += 0.4f;
            _eventHandler.LevelDown();
            openRoads--;
            pController.CloseRoad();
            ControlSpeed();
        }
    }

    IEnumerator TweenColor()
    {
        tweenColors = true;
        
        while(true)
        {
            yield return new WaitForSeconds(2f);
            tweenColors = false;
        }   
    }
   
    public void MultiplyCounter()
    {
            ControlSpeed();
    }

    public void LooseMultiply()
    {
            SlowDown();
    }

    public void Boost()
    {
        _eventHandler.Boost();
        DOTween.Kill("Boost");
        // Speed ramps to boostSpeed over 2 s, and 5 s later ControlSpeed eases it back to
        // startSpeed over 4 s. All three tweens carry the "Boost" id, so a new boost cancels the
        // previous ramp and return timer before starting its own.
        DOTween.To(()=> currentSpeed, x=> currentSpeed = x, boostSpeed ,2).SetOptions(false).SetId("Boost");
        DOTween.To(()=> waitTime, x=> waitTime = x, 1 ,5).SetOptions(false).OnComplete(ControlSpeed).SetId("Boost");
        if(bossTime)
        {
            boostsCollected++;
            // The test is strictly greater, so with totalBoosts at 3 it is the fourth boost
            // collected during boss time that wins the level.
            if(boostsCollected > totalBoosts)
            {
                WinGame();
            }
        }
    }
    public void WinGame(){
        _eventHandler.Win();
        DOTween.To(()=> bgSound.volume, x=> bgSound.volume = x, 0 ,2).SetOptions(false);
        itemManager.gameObject.SetActive(false);
        obstacleManager.gameObject.SetActive(false);
        boostManager.gameObject.SetActive(false);
        boss.SetActive(false);
    }

    public void ControlSpeed()
    {
        DOTween.To(()=> currentSpeed, x=> currentSpeed = x, startSpeed ,4).SetOptions(false).SetId("Boost").SetEase(Ease.Linear);
    }

    public void SlowDown()
    {
        // This tween has no id, so killing "Boost" leaves it running.
        DOTween.To(()=> currentSpeed, x=> currentSpeed = x, minSpeed ,4).SetOptions(false).SetEase(Ease.Linear);
    }

    public void StartTutorialScreen()
    {
        // Each call shows the current tutorial screen and advances the index. Step 1 also opens a
        // road, and from index 3 on, calls do nothing.
        if(indexTutorial == 0)
        {
            GUIManager.instance.TutoScreen(indexTutorial);
        }
        else if (indexTutorial == 1)
        {
            GUIManager.instance.TutoScreen(indexTutorial);
            _eventHandler.LevelUp();
            gameCamFSM.enabled = true;
            openRoads++;
            pController.OpenRoad();
        }
        else if (indexTutorial == 2)
        {
            GUIManager.instance.TutoScreen(indexTutorial);
        }else{
            return;
        }
        
        indexTutorial++;
    }

    public void StartTutorialObj()
    {
        Debug.Log("Start TUTORIAL OBJ");
        // Reads indexTutorial minus one, so it has to follow StartTutorialScreen's increment; at
        // index 0 the array access is out of range.
        tutorialArray[indexTutorial-1].SetActive(true);
    }

    public void DisablePlayerMove()
    {
        pController.enabled = false;
    }

    public void EnablePlayerMove()
    {
        pController.enabled = true;
    }

    public void SkipTutorial()
    {
        _eventHandler.LevelUp();
        EnablePlayerMove();
        gameCamFSM.enabled = true;
        // Sets the road count straight to 2 instead of counting up.
        openRoads = 2;
        pController.OpenRoad();
        ControlSpeed();
    }

    public void InstantiateGameItens()
    {
        obstacleManager.gameObject.SetActive(true);
        itemManager.gameObject.SetActive(true);
        obstacleManager.stopMakeObj = false;
        itemManager.stopMakeObj = false;
    }

    public void Endtutorial()
    {
        startTutorial.gameObject.SetActive(false);
        endTutorial.gameObject.SetActive(true);
        InstantiateGameItens();
        EnablePlayerMove();
        gameCamFSM.enabled = true;
        ControlSpeed();
        // The flag is stored in PlayerData so that LoadData skips the tutorial next time.
        playerData.TutorialCompleted = true;
    }

    public void MuteSound()
    {
        mute = !mute;
        if(mute){
            // AudioListener.volume is global, so this silences every audio source at once.
            AudioListener.volume = 0;
        }else{
            AudioListener.volume = 1;
        }
            
    }

    public void SetVolume(float _volume)
    {
        bgSound.volume = _volume;
    }

    public void GoToNextScene ()
    {
        GUIManager.instance.Pause();
        WinGame();
    }
}
