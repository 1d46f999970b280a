/*
 * Central hub of static, parameterless game events: components subscribe handlers to the static
 * events, and any instance of this component raises one through its matching public method. Each
 * method checks for subscribers first, so raising an event that has none does nothing. Handlers
 * run synchronously in subscription order. Because the events are static, subscriptions outlive
 * any one instance and scene, so subscribers must remove their own handlers, as LevelScroller does
 * in its OnDisable.
 */
using UnityEngine;

public class EventManager : MonoBehaviour
{
    /// <summary>
    /// Shared signature for every event here: no arguments and no return value, so handlers learn
    /// only that the event happened.
    /// </summary>
    public delegate void LevelEventHandler();

    /// <summary>
    /// LevelScroller tweens its level sideways on these two events.
    /// </summary>
    public static event LevelEventHandler LevelUpEvent;
    public static event LevelEventHandler LevelDownEvent;

    public static event LevelEventHandler StartBossEvent;
    public static event LevelEventHandler CancelBoostEvent;

    public static event LevelEventHandler JumpEvent;
    public static event LevelEventHandler FallJumpEvent;

    public static event LevelEventHandler HitObstacleEvent;

    public static event LevelEventHandler WinEvent;
    public static event LevelEventHandler DeadEvent;

    public static event LevelEventHandler HitBossEvent;

    public static event LevelEventHandler SlideEvent;

    //Powers and Items

    public static event LevelEventHandler MagneticEvent;
    public static event LevelEventHandler FlyEvent;

    public static event LevelEventHandler CancelFlyEvent;
    public static event LevelEventHandler CancelMagneticEvent;

    public static event LevelEventHandler BoostEvent;    
    public static event LevelEventHandler EndBossEvent;

    public static event LevelEventHandler PowerUpEvent;

    public static event LevelEventHandler StarEvent;
    public static event LevelEventHandler GoodItenEvent;
    public static event LevelEventHandler BadItenEvent;

    



    /// <summary>
    /// Invoking the event calls each handler in turn; an exception thrown by one handler skips the
    /// handlers after it and propagates to the caller.
    /// </summary>
    public void LevelUp()
    {
        if (LevelUpEvent != null)
        {
            LevelUpEvent();
        }
        
    }
    public void LevelDown()
    {
        if (LevelDownEvent != null)
        {
            LevelDownEvent();
        }
    }
    public void StartBoss()
    {
        if (StartBossEvent != null)
        {
            StartBossEvent();
        }
    }
    public void CancelBoost()
    {
        if (CancelBoostEvent != null)
        {
            CancelBoostEvent();
        }
    }
    public void Jump()
    {
        if (JumpEvent != null)
        {
            JumpEvent();
        }
    }
    public void FallJump()
    {
        if (FallJumpEvent != null)
        {
            FallJumpEvent();
        }
    }
    /// <summary>
    /// Raises DeadEvent; the method and event names differ, so subscribers must attach to DeadEvent
    /// to hear it.
    /// </summary>
    public void PlayerDead()
    {
        if (DeadEvent != null)
        {
            DeadEvent();
        }
    }
    public void Win()
    {
        if (WinEvent != null)
        {
            WinEvent();
        }
    }
    public void HitObstacle()
    {
        if(HitObstacleEvent != null)
        {
            HitObstacleEvent();
        }
    }
    public void Slide()
    {
        if(SlideEvent != null)
        {
            SlideEvent();
        }
    }
    public void Magnetic()
    {
        if(MagneticEvent != null)
        {
            MagneticEvent();
        }
    }
    public void Fly()
    {
        // The log line is written only when at least one handler is subscribed.
        if(FlyEvent != null)
        {
            Debug.Log("Flying");
            FlyEvent();
        }
    }
    public void CancelFly()
    {
        if(CancelFlyEvent != null)
        {
            CancelFlyEvent();
        }
    }    
    public void CancelMagnetic()
    {
        if(CancelMagneticEvent != null)
        {
            CancelMagneticEvent();
        }
    }    
    public void Boost()
    {
        if(BoostEvent != null)
        {
            BoostEvent();
        }
    }
    public void EndBoss()
    {
        if(EndBossEvent != null)
        {
            EndBossEvent();
        }
    }    
    public void HitBoss()
    {
        if(HitBossEvent != null)
        {
            HitBossEvent();
        }
    }
    public void PowerUp()
    {
        if(PowerUpEvent != null)
        {
            PowerUpEvent();
        }       
    }

    public void Star()
    {
         if(StarEvent != null)
        {
            StarEvent();
        }
    }
    /// <summary>
    /// GoodIten and BadIten raise GoodItenEvent and BadItenEvent, and subscribers must use exactly
    /// that spelling.
    /// </summary>
    public void GoodIten()
    {
        if(GoodItenEvent != null)
        {
            GoodItenEvent();
        }
    }
    public void BadIten()
    {
        if(BadItenEvent != null)
        {
            BadItenEvent();
        }
    }
}
