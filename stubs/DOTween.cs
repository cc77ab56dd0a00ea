// Stand-in for DOTween (DG.Tweening), only what the game calls. It is not DOTween: a tween is a
// plain linear change run on the engine stand-in's frames.
using System.Collections;
using UnityEngine;

namespace DG.Tweening
{
    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public sealed class Tweener
    {
        int loops = 1;
        LoopType loopType;

        /// <summary>
        /// loops -1 repeats for ever; Yoyo runs every other loop backwards.
        /// </summary>
        public Tweener SetLoops(int loops, LoopType loopType)
        {
            this.loops = loops;
            this.loopType = loopType;
            return this;
        }

        internal IEnumerator Run(Transform target, Vector3 endValue, float duration)
        {
            Vector3 startValue = target.localScale;
            for (int loop = 0; loops < 0 || loop < loops; loop++)
            {
                for (float elapsed = 0f; elapsed < duration;)
                {
                    yield return null;
                    elapsed += Time.deltaTime;
                    float t = Mathf.Clamp01(elapsed / duration);
                    target.localScale = Vector3.Lerp(startValue, endValue, loopType == LoopType.Yoyo && loop % 2 == 1 ? 1f - t : t);
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// Starts at once and advances with the engine's frames, ending with its object.
        /// </summary>
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            var tweener = new Tweener();
            Engine.StartCoroutine(target, tweener.Run(target, endValue, duration), null);
            return tweener;
        }
    }
}
