// Engine stand-in: UnityEngine.Animator and Animation with a blank controller: a state that is
// played runs for a fixed length, telling its state behaviours when it is entered and left, and
// then returns to the default state; a state's clip may show the animated object's children.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string m_Name;

        public bool IsName(string name)
        {
            return m_Name == name || (m_Name != null && m_Name.EndsWith("." + name));
        }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash)
        {
        }
    }

    public class Animator : Behaviour
    {
        internal const float StateLength = 0.5f;
        internal const string DefaultState = "Default";

        [SerializeField]
        private List<StateMachineBehaviour> m_Behaviours = new List<StateMachineBehaviour>();
        private string m_State = DefaultState;
        private float m_StateTime;
        private bool m_Playing;

        /// <summary>The controller's default state, played each time the animator is enabled.</summary>
        [SerializeField]
        private string m_EntryState;

        /// <summary>The states whose clip shows the animated object's children; any other state played hides them.</summary>
        [SerializeField]
        private List<string> m_ChildrenShownIn = new List<string>();

        public float speed { get; set; } = 1f;

        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            T[] all = GetBehaviours<T>();
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>The blank controller holds one state behaviour of each type asked for.</summary>
        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            List<T> list = new List<T>();
            foreach (StateMachineBehaviour b in m_Behaviours)
            {
                if (b is T)
                    list.Add((T)b);
            }
            if (list.Count == 0 && !typeof(T).IsAbstract)
            {
                T created = ScriptableObject.CreateInstance<T>();
                m_Behaviours.Add(created);
                list.Add(created);
            }
            return list.ToArray();
        }

        private AnimatorStateInfo Info
        {
            get
            {
                AnimatorStateInfo info = new AnimatorStateInfo();
                info.m_Name = m_State;
                return info;
            }
        }

        public void Play(string stateName)
        {
            Play(stateName, -1, 0f);
        }

        public void Play(string stateName, int layer)
        {
            Play(stateName, layer, 0f);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (m_Playing)
                Exit();
            m_State = stateName;
            m_StateTime = normalizedTime * StateLength;
            m_Playing = true;
            if (m_ChildrenShownIn.Count > 0)
            {
                foreach (Transform child in transform)
                    child.gameObject.SetActive(m_ChildrenShownIn.Contains(stateName));
            }
            AnimatorStateInfo info = Info;
            foreach (StateMachineBehaviour b in m_Behaviours.ToArray())
                b.OnStateEnter(this, info, 0);
        }

        public void PlayInFixedTime(string stateName)
        {
            Play(stateName);
        }

        private void Exit()
        {
            m_Playing = false;
            AnimatorStateInfo info = Info;
            foreach (StateMachineBehaviour b in m_Behaviours.ToArray())
                b.OnStateExit(this, info, 0);
        }

        internal void Tick(float deltaTime)
        {
            if (!m_Playing)
                return;
            m_StateTime += deltaTime * (speed <= 0f ? 0f : speed);
            if (float.IsInfinity(speed) || m_StateTime >= StateLength)
            {
                Exit();
                if (!m_Playing)
                {
                    m_State = DefaultState;
                    m_StateTime = 0f;
                }
            }
            else
            {
                AnimatorStateInfo info = Info;
                foreach (StateMachineBehaviour b in m_Behaviours.ToArray())
                    b.OnStateUpdate(this, info, 0);
            }
        }

        private void OnEnable()
        {
            if (!string.IsNullOrEmpty(m_EntryState))
                Play(m_EntryState);
        }
    }

    public sealed class AnimationState
    {
        public float speed = 1f;
        public float time;
        public float length = Animator.StateLength;
        public AnimationClip clip;
    }

    public class Animation : Behaviour
    {
        private readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
        private AnimationState m_Playing;

        [SerializeField]
        internal AnimationClip m_Clip;

        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                if (!m_States.TryGetValue(name, out state))
                {
                    state = new AnimationState();
                    m_States[name] = state;
                }
                return state;
            }
        }

        public bool isPlaying
        {
            get { return m_Playing != null && m_Playing.time < m_Playing.length; }
        }

        public bool Play()
        {
            return Play(m_Clip != null ? m_Clip.name : "Default");
        }

        public bool Play(string animation)
        {
            m_Playing = this[animation];
            m_Playing.time = 0f;
            return true;
        }

        public void Stop()
        {
            m_Playing = null;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            this[newName].clip = clip;
        }

        private void Update()
        {
            if (m_Playing != null)
                m_Playing.time += Time.deltaTime * m_Playing.speed;
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        public void Call(string methodName, params object[] args)
        {
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaProxy
    {
        public AndroidJavaProxy(string javaInterface)
        {
        }
    }
}
