using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Talvolor
{
    /// <summary>
    /// WaitForSecondsReal
    /// Adds three coroutines for real time waiting:
    /// - WaitForSeconds, which can be paused with a behavior in the frame loop
    /// - WaitForSecondsPersistent, which will continue waiting despite being paused in the frame loop
    /// - WaitForSecondsFramed, which will pause until its respective behavior has been stopped
    /// </summary>
    public static class WaitForSecondsReal
    {
        public delegate bool IsPausedAction();

        public static Coroutine WaitForSeconds(MonoBehaviour mono, float seconds)
        {
            // Without a pause check the wait is never extended.
            return mono.StartCoroutine(Internal_WaitForSeconds(seconds, null));
        }

        public static Coroutine WaitForSeconds(MonoBehaviour mono, float seconds, IsPausedAction onIsPaused)
        {
            return mono.StartCoroutine(Internal_WaitForSeconds(seconds, onIsPaused));
        }

        static IEnumerator Internal_WaitForSeconds(float seconds, IsPausedAction onIsPaused)
        {
            // Determine whether or not the custom IsPaused function is assigned
            // (if not, it is just overhead that can have a severe impact on the garbage collector)
            bool onIsPausedAssigned = !(onIsPaused == null);

            float curr = RealTime();
            float last = curr;
            float target = curr + seconds;

            // A wait of 0 or less ends without yielding.
            while (curr < target)
            {
                curr = RealTime();

                // If paused by custom function, add the change in time to the target
                if (onIsPausedAssigned && onIsPaused())
                {
                    // While paused, the real time since the previous frame is added to the target,
                    // so a 3 second wait paused for 1 second ends after about 4.
                    target += curr - last;
                }

                last = curr;
                yield return null;
            }
        }

        public static Coroutine WaitForSecondsPersistent(MonoBehaviour mono, float seconds)
        {
            return mono.StartCoroutine(Internal_WaitForSecondsPersistent(seconds));
        }

        static IEnumerator Internal_WaitForSecondsPersistent(float seconds)
        {
            // realtimeSinceStartup ignores Time.timeScale, so the wait keeps running at timeScale
            // 0.
            var target = Time.realtimeSinceStartup + seconds;

            while (Time.realtimeSinceStartup < target)
            {
                yield return null;
            }
        }

        public static Coroutine WaitForSecondsFramed(MonoBehaviour mono, float seconds)
        {
            return mono.StartCoroutine(Internal_WaitForSecondsFramed(seconds));
        }

        static IEnumerator Internal_WaitForSecondsFramed(float seconds)
        {
            float elapsed = 0f;
            while (elapsed < seconds)
            {
                // deltaTime is scaled by Time.timeScale, so at timeScale 0 the wait holds until
                // time resumes.
                elapsed += Time.deltaTime;
                yield return null;
            }
        }

        static float RealTime()
        {
            // Rounds to five decimals through RoundTo, which formats and parses a string on every
            // call.
            return UnityEngine.Time.realtimeSinceStartup.RoundTo(5);
        }
    }
}
