// Stand-in for the engine's Component, Behaviour and MonoBehaviour (Invoke, coroutines) and the yield instructions.
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        internal override bool alive { get { return !destroyed && (object)m_GameObject != null; } }
        internal override string GetName() { return (object)m_GameObject != null ? m_GameObject.name : base.GetName(); }
        internal override void SetName(string value)
        {
            if ((object)m_GameObject != null) m_GameObject.name = value;
            else base.SetName(value);
        }

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return (object)m_GameObject != null ? m_GameObject.transform : this as Transform; } }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb) EngineHost.EnabledChanged(mb);
            }
        }

        public bool isActiveAndEnabled
        {
            get
            {
                if (!alive) return false;
                if (this is MonoBehaviour mb) return mb.onEnabled;
                return m_Enabled && m_GameObject.activeInHierarchy && !m_GameObject.IsAsset;
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, onEnabled, started, deferred;
        internal long addIndex;

        public void Invoke(string methodName, float time) { EngineHost.Schedule(time, this, methodName, null); }
        public void CancelInvoke(string methodName) { EngineHost.timed.RemoveAll(t => ReferenceEquals(t.owner, this) && t.method == methodName); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return EngineHost.StartRoutine(this, routine);
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in EngineHost.coroutines)
                if (c.owner == this) c.done = true;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal float resumeAt;
        internal int frame;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        /// <summary>
        /// There is no WaitForSeconds(float) constructor here, unlike Unity, so game code cannot
        /// set the delay.
        /// </summary>
        internal float m_Seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
}
