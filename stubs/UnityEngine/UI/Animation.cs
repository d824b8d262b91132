// Stand-in for the Unity engine (UnityEngine): what is animated. Animation clips and controllers are missing
// art, so an Animator plays nothing: its current state is the one last played or cross-faded to, already at
// its end (normalizedTime 1 when it is entered, and past 1 as game time goes on, as a finished state's time
// does), and its parameters keep what was set.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get { return new AnimationClip[0]; } }
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        internal int m_ShortNameHash;
        internal int m_FullPathHash;
        internal float m_NormalizedTime;

        public int shortNameHash { get { return m_ShortNameHash; } }
        public int fullPathHash { get { return m_FullPathHash; } }
        public int nameHash { get { return m_FullPathHash; } }
        public float normalizedTime { get { return m_NormalizedTime; } }
        public float length { get { return 1f; } }
        public float speed { get { return 1f; } }
        public bool loop { get { return false; } }

        // The short name or the full path ("Base Layer.Name") of the state.
        public bool IsName(string name)
        {
            int hash = Animator.StringToHash(name);
            return hash == m_ShortNameHash || hash == m_FullPathHash;
        }

        public bool IsTag(string tag) { return false; }
    }

    public class Animator : Behaviour
    {
        private class LayerState
        {
            public string name;
            public int shortNameHash;
            public int fullPathHash;
            public float enteredAt = float.NegativeInfinity;
        }

        private readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        private readonly Dictionary<int, LayerState> layers = new Dictionary<int, LayerState>();
        private double time;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public bool keepAnimatorControllerStateOnDisable { get; set; }
        public bool isInitialized { get { return true; } }
        public int layerCount { get { return 1; } }

        // A 32-bit CRC of the UTF-8 name: the same name always gives the same id.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? string.Empty))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
                }
            }
            return unchecked((int)~crc);
        }

        private static string LayerName(int layer)
        {
            return layer <= 0 ? "Base Layer" : "Layer " + layer;
        }

        private LayerState Layer(int layer)
        {
            if (layer < 0)
            {
                layer = 0;
            }
            LayerState state;
            if (!layers.TryGetValue(layer, out state))
            {
                state = new LayerState();
                layers[layer] = state;
            }
            return state;
        }

        private void Enter(string stateName, int layer)
        {
            string layerName = LayerName(layer);
            string shortName = stateName;
            if (stateName.StartsWith(layerName + ".", StringComparison.Ordinal))
            {
                shortName = stateName.Substring(layerName.Length + 1);
            }
            var state = Layer(layer);
            state.name = shortName;
            state.shortNameHash = StringToHash(shortName);
            state.fullPathHash = StringToHash(layerName + "." + shortName);
            state.enteredAt = Time.time;
        }

        private void Enter(int stateNameHash, int layer)
        {
            var state = Layer(layer);
            if (stateNameHash != state.shortNameHash && stateNameHash != state.fullPathHash)
            {
                state.name = null;
                state.shortNameHash = stateNameHash;
                state.fullPathHash = stateNameHash;
            }
            state.enteredAt = Time.time;
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { Enter(stateName, layer); }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) { Enter(stateNameHash, layer); }
        public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = float.NegativeInfinity) { Enter(stateName, layer); }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) { Enter(stateName, layer); }
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) { Enter(stateHashName, layer); }
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f) { Enter(stateName, layer); }
        public void CrossFadeInFixedTime(int stateHashName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f) { Enter(stateHashName, layer); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var state = Layer(layerIndex);
            float elapsed = float.IsNegativeInfinity(state.enteredAt) ? 0f : Math.Max(0f, Time.time - state.enteredAt);
            return new AnimatorStateInfo
            {
                m_Name = state.name,
                m_ShortNameHash = state.shortNameHash,
                m_FullPathHash = state.fullPathHash,
                m_NormalizedTime = 1f + elapsed,
            };
        }

        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
        public bool IsInTransition(int layerIndex) { return false; }
        public bool HasState(int layerIndex, int stateID) { return false; }

        public void SetBool(string name, bool value) { parameters[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { parameters[id] = value; }
        public bool GetBool(string name) { return Get(StringToHash(name), false); }
        public bool GetBool(int id) { return Get(id, false); }
        public void SetInteger(string name, int value) { parameters[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { parameters[id] = value; }
        public int GetInteger(string name) { return Get(StringToHash(name), 0); }
        public int GetInteger(int id) { return Get(id, 0); }
        public void SetFloat(string name, float value) { parameters[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { parameters[id] = value; }
        public float GetFloat(string name) { return Get(StringToHash(name), 0f); }
        public float GetFloat(int id) { return Get(id, 0f); }

        // A trigger stays set until it is reset, as nothing consumes it.
        public void SetTrigger(string name) { parameters[StringToHash(name)] = true; }
        public void SetTrigger(int id) { parameters[id] = true; }
        public void ResetTrigger(string name) { parameters[StringToHash(name)] = false; }
        public void ResetTrigger(int id) { parameters[id] = false; }

        private T Get<T>(int id, T fallback)
        {
            object value;
            return parameters.TryGetValue(id, out value) && value is T ? (T)value : fallback;
        }

        // Back to the controller's start: parameters cleared and no state entered.
        public void Rebind()
        {
            parameters.Clear();
            layers.Clear();
        }

        public void Update(float deltaTime)
        {
            time += deltaTime * speed;
        }

        public double GetTime() { return time; }
        public void SetTime(double time) { this.time = time; }

        public void StartPlayback() { }
        public void StopPlayback() { }
        public void Stop() { }

        // No controller is loaded, so no state machine behaviour exists.
        public T GetBehaviour<T>() where T : StateMachineBehaviour { return null; }
        public T[] GetBehaviours<T>() where T : StateMachineBehaviour { return new T[0]; }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}
