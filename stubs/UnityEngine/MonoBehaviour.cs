// Stands in for the Unity engine: scripts, their coroutines and the wait they can yield.
using System.Collections;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Component
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(coroutine);
            coroutine.Resume();
            return coroutine;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo method = Engine.FindMethod(GetType(), methodName, 0);
            return method == null ? null : StartCoroutine((IEnumerator)method.Invoke(this, null));
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine coroutine in Engine.coroutines.Where(c => c.owner == this))
                coroutine.finished = true;
        }
    }

    /// <summary>
    /// A running routine: null waits one frame, WaitForSeconds waits that much game time.
    /// </summary>
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool finished;
        private int yieldFrame;
        private float waited;

        internal void Resume()
        {
            finished = !routine.MoveNext();
            yieldFrame = Engine.frame;
            waited = 0;
        }

        /// <summary>
        /// Called once a frame after Update; a routine never resumes in the frame it yielded.
        /// </summary>
        internal void Step()
        {
            if (finished || yieldFrame == Engine.frame)
                return;
            if (routine.Current is WaitForSeconds wait)
            {
                waited += Time.deltaTime;
                if (waited < wait.seconds)
                    return;
            }
            Resume();
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
