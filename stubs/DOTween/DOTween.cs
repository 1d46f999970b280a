// Stand-in for DOTween (DG.Tweening), not its code: float tweens that run each frame in game time,
// through a MonoBehaviour of their own that ends with the scene.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        OutQuad
    }

    public class Tweener
    {
        internal Action<float> setter;
        internal float from, to, duration, elapsed;
        internal bool snapping, killed;
        internal object id;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;

        public Tweener SetOptions(bool snapping)
        {
            this.snapping = snapping;
            return this;
        }

        public Tweener SetId(object id)
        {
            this.id = id;
            return this;
        }

        public Tweener SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        internal void Step(float deltaTime)
        {
            elapsed = Math.Min(elapsed + deltaTime, duration);
            float t = duration > 0 ? elapsed / duration : 1;
            // DOTween has many eases. This stub knows only Linear and OutQuad, t(2 − t), which
            // covers 75% of the distance at half the time.
            float value = from + (to - from) * (ease == Ease.Linear ? t : t * (2 - t));
            setter(snapping ? MathF.Round(value) : value);
            if (elapsed < duration)
                return;
            killed = true;
            DOTween.tweens.Remove(this);
            onComplete?.Invoke();
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tweener> tweens = new List<Tweener>();
        static DOTweenComponent runner;

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            // DOTween keeps its engine object across scene loads. Here the runner is a scene
            // object that a load destroys, and the tweens left from it are dropped when the next
            // tween starts.
            if (runner == null)
            {
                tweens.Clear();
                runner = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
            }
            var tween = new Tweener { setter = setter, from = getter(), to = endValue, duration = duration };
            tweens.Add(tween);
            return tween;
        }

        /// <summary>
        /// Ends every tween with this id, without completing it.
        /// </summary>
        public static int Kill(object targetOrId)
        {
            // Only ids are matched here. DOTween's Kill also matches a tween's target.
            tweens.Where(t => Equals(t.id, targetOrId)).ToList().ForEach(t => t.killed = true);
            return tweens.RemoveAll(t => t.killed);
        }
    }

    public class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            foreach (Tweener tween in DOTween.tweens.ToList())
                if (!tween.killed)
                    tween.Step(Time.deltaTime);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(() => target.position.x, x => target.position = new Vector3(x, target.position.y, target.position.z), endValue, duration).SetOptions(snapping);
        }

        public static Tweener DOMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(() => target.position.z, z => target.position = new Vector3(target.position.x, target.position.y, z), endValue, duration).SetOptions(snapping);
        }
    }
}
