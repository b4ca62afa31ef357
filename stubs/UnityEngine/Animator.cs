// Part of the stand-in for the Unity engine: Animator (parameters and current state recorded, no clips) and AnimatorStateInfo.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // Parameters and state are kept outside the component's fields, so a copy made by
        // Instantiate starts afresh, as in Unity, instead of sharing the original's.
        private class State
        {
            public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
            public readonly Dictionary<string, int> integers = new Dictionary<string, int>();
            public readonly HashSet<string> triggers = new HashSet<string>();
            public string currentState;
            public float speed = 1f;
        }

        private static readonly ConditionalWeakTable<Animator, State> s_States = new ConditionalWeakTable<Animator, State>();

        private State state
        {
            get { return s_States.GetOrCreateValue(this); }
        }

        public float speed
        {
            get { return state.speed; }
            set { state.speed = value; }
        }

        public void SetBool(string name, bool value)
        {
            state.bools[name] = value;
        }

        public bool GetBool(string name)
        {
            bool value;
            return state.bools.TryGetValue(name, out value) && value;
        }

        public void SetInteger(string name, int value)
        {
            state.integers[name] = value;
        }

        public int GetInteger(string name)
        {
            int value;
            return state.integers.TryGetValue(name, out value) ? value : 0;
        }

        public void SetTrigger(string name)
        {
            state.triggers.Add(name);
        }

        // Test-facing: whether SetTrigger(name) has been called on this Animator.
        public bool WasTriggered(string name)
        {
            return state.triggers.Contains(name);
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            state.currentState = stateName;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(state.currentState);
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string m_Name;

        internal AnimatorStateInfo(string name)
        {
            m_Name = name;
        }

        public bool IsName(string name)
        {
            return m_Name != null && m_Name == name;
        }
    }
}
