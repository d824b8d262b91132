// Stand-in for the Unity engine (UnityEngine): what is animated. Animation clips and controllers are missing
// art, so an Animator plays nothing: its current state is the one last played or cross-faded to, already at
// its end (normalizedTime 1 when it is entered, and past 1 as game time goes on, as a finished state's time
// does; the default state counts from enable), and its parameters keep what was set. The transitions that its
// controller would hold come from the scene data too. The animation events that
// its clips would send come from the scene data (SceneData).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object { }

    public struct AnimatorStateInfo
    {
        internal int m_ShortNameHash;
        internal int m_FullPathHash;
        internal float m_NormalizedTime;

        public int shortNameHash { get { return m_ShortNameHash; } }
        public int fullPathHash { get { return m_FullPathHash; } }
        public float normalizedTime { get { return m_NormalizedTime; } }

        // The short name or the full path ("Base Layer.Name") of the state.
        public bool IsName(string name)
        {
            int hash = Animator.StringToHash(name);
            return hash == m_ShortNameHash || hash == m_FullPathHash;
        }
    }

    public class Animator : Behaviour
    {
        private class LayerState
        {
            public int shortNameHash;
            public int fullPathHash;
            public float enteredAt = float.NegativeInfinity;
        }

        private readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        private readonly Dictionary<int, LayerState> layers = new Dictionary<int, LayerState>();
        private double time;
        private float enabledAt;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;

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
            state.shortNameHash = StringToHash(shortName);
            state.fullPathHash = StringToHash(layerName + "." + shortName);
            state.enteredAt = Time.time;
            SceneData.AnimatorEntered(this, state.shortNameHash, false);
        }

        private void Enter(int stateNameHash, int layer)
        {
            var state = Layer(layer);
            if (stateNameHash != state.shortNameHash && stateNameHash != state.fullPathHash)
            {
                state.shortNameHash = stateNameHash;
                state.fullPathHash = stateNameHash;
            }
            state.enteredAt = Time.time;
            SceneData.AnimatorEntered(this, state.shortNameHash, false);
        }

        // The default state is entered on enable and runs on from there.
        private void OnEnable()
        {
            enabledAt = Time.time;
            SceneData.AnimatorEntered(this, 0, true);
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { Enter(stateName, layer); }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) { Enter(stateNameHash, layer); }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) { Enter(stateName, layer); }
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) { Enter(stateHashName, layer); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var state = Layer(layerIndex);
            float elapsed = Math.Max(0f, Time.time - (float.IsNegativeInfinity(state.enteredAt) ? enabledAt : state.enteredAt));
            return new AnimatorStateInfo
            {
                m_ShortNameHash = state.shortNameHash,
                m_FullPathHash = state.fullPathHash,
                m_NormalizedTime = 1f + elapsed,
            };
        }

        // States are entered at once: no transition is ever in progress.
        public bool IsInTransition(int layerIndex) { return false; }

        public void SetBool(string name, bool value) { parameters[StringToHash(name)] = value; }
        public bool GetBool(string name) { return Get(StringToHash(name), false); }
        public void SetInteger(string name, int value) { parameters[StringToHash(name)] = value; }
        public int GetInteger(string name) { return Get(StringToHash(name), 0); }
        public void SetFloat(string name, float value) { parameters[StringToHash(name)] = value; }
        public float GetFloat(string name) { return Get(StringToHash(name), 0f); }

        // A trigger stays set until it is reset, as nothing consumes it.
        public void SetTrigger(string name) { parameters[StringToHash(name)] = true; }
        public void ResetTrigger(string name) { parameters[StringToHash(name)] = false; }

        // A transition that waits on a trigger uses it up.
        internal bool UseTrigger(string name)
        {
            bool set = Get(StringToHash(name), false);
            ResetTrigger(name);
            return set;
        }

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

        public void Stop() { }

        // No controller is loaded, so no state machine behaviour exists.
        public T GetBehaviour<T>() where T : StateMachineBehaviour { return null; }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}
