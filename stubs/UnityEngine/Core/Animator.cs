// Engine stand-in: UnityEngine.Animator and Animation with a blank controller: a state that is
// played runs for a fixed length, telling its state behaviours when it is entered and left, and
// then returns to the default state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string m_Name;
        internal float m_NormalizedTime;
        internal float m_Length;

        public bool IsName(string name)
        {
            return m_Name == name || (m_Name != null && m_Name.EndsWith("." + name));
        }

        public bool IsTag(string tag)
        {
            return false;
        }

        public float normalizedTime
        {
            get { return m_NormalizedTime; }
        }

        public float length
        {
            get { return m_Length; }
        }

        public int fullPathHash
        {
            get { return Animator.StringToHash(m_Name ?? string.Empty); }
        }

        public int shortNameHash
        {
            get { return Animator.StringToHash(m_Name ?? string.Empty); }
        }

        public int nameHash
        {
            get { return fullPathHash; }
        }

        public bool loop
        {
            get { return false; }
        }

        public float speed
        {
            get { return 1f; }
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

        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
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
        private readonly Dictionary<string, object> m_Parameters = new Dictionary<string, object>();
        private string m_State = DefaultState;
        private float m_StateTime;
        private bool m_Playing;

        [SerializeField]
        internal RuntimeAnimatorController m_Controller;

        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set { m_Controller = value; }
        }

        public static int StringToHash(string name)
        {
            unchecked
            {
                int hash = 23;
                foreach (char c in name)
                    hash = hash * 31 + c;
                return hash;
            }
        }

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
                info.m_Length = StateLength;
                info.m_NormalizedTime = m_StateTime / StateLength;
                return info;
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return Info;
        }

        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
        {
            return Info;
        }

        public bool IsInTransition(int layerIndex)
        {
            return false;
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
            AnimatorStateInfo info = Info;
            foreach (StateMachineBehaviour b in m_Behaviours.ToArray())
                b.OnStateEnter(this, info, 0);
        }

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            Play(stateNameHash.ToString(), layer, normalizedTime);
        }

        public void PlayInFixedTime(string stateName)
        {
            Play(stateName);
        }

        public void PlayInFixedTime(string stateName, int layer, float fixedTime)
        {
            Play(stateName, layer, fixedTime / StateLength);
        }

        public void CrossFade(string stateName, float transitionDuration)
        {
            Play(stateName);
        }

        public void CrossFade(string stateName, float transitionDuration, int layer)
        {
            Play(stateName, layer);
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

        public void Update(float deltaTime)
        {
            Tick(deltaTime);
        }

        public void Rebind()
        {
            m_State = DefaultState;
            m_StateTime = 0f;
            m_Playing = false;
        }

        public void SetTrigger(string name)
        {
            m_Parameters[name] = true;
            Play(name);
        }

        public void ResetTrigger(string name)
        {
            m_Parameters.Remove(name);
        }

        public void SetBool(string name, bool value)
        {
            m_Parameters[name] = value;
        }

        public bool GetBool(string name)
        {
            object value;
            return m_Parameters.TryGetValue(name, out value) && value is bool && (bool)value;
        }

        public void SetInteger(string name, int value)
        {
            m_Parameters[name] = value;
        }

        public int GetInteger(string name)
        {
            object value;
            return m_Parameters.TryGetValue(name, out value) && value is int ? (int)value : 0;
        }

        public void SetFloat(string name, float value)
        {
            m_Parameters[name] = value;
        }

        public float GetFloat(string name)
        {
            object value;
            return m_Parameters.TryGetValue(name, out value) && value is float ? (float)value : 0f;
        }
    }

    public sealed class AnimationState
    {
        public string name;
        public float speed = 1f;
        public float time;
        public float normalizedTime;
        public float length = Animator.StateLength;
        public bool enabled;
        public float weight;
        public WrapMode wrapMode;
        public AnimationClip clip;
    }

    public class Animation : Behaviour
    {
        private readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
        private AnimationState m_Playing;

        [SerializeField]
        internal AnimationClip m_Clip;

        public AnimationClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }

        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                if (!m_States.TryGetValue(name, out state))
                {
                    state = new AnimationState();
                    state.name = name;
                    m_States[name] = state;
                }
                return state;
            }
        }

        public bool isPlaying
        {
            get { return m_Playing != null && m_Playing.time < m_Playing.length; }
        }

        public bool IsPlaying(string name)
        {
            return isPlaying && m_Playing.name == name;
        }

        public bool Play()
        {
            return Play(m_Clip != null ? m_Clip.name : "Default");
        }

        public bool Play(string animation)
        {
            m_Playing = this[animation];
            m_Playing.time = 0f;
            m_Playing.enabled = true;
            return true;
        }

        public void Stop()
        {
            m_Playing = null;
        }

        public void Stop(string name)
        {
            if (m_Playing != null && m_Playing.name == name)
                m_Playing = null;
        }

        public void CrossFade(string animation)
        {
            Play(animation);
        }

        public void CrossFade(string animation, float fadeLength)
        {
            Play(animation);
        }

        public void Sample()
        {
        }

        public AnimationClip GetClip(string name)
        {
            return null;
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
        public AndroidJavaObject(string className, params object[] args)
        {
        }

        public void Call(string methodName, params object[] args)
        {
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return default(T);
        }

        public T Get<T>(string fieldName)
        {
            return default(T);
        }

        public void Set<T>(string fieldName, T val)
        {
        }

        public void CallStatic(string methodName, params object[] args)
        {
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return default(T);
        }

        public T GetStatic<T>(string fieldName)
        {
            return default(T);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    public class AndroidJavaProxy
    {
        public readonly string javaInterface;

        public AndroidJavaProxy(string javaInterface)
        {
            this.javaInterface = javaInterface;
        }
    }
}
