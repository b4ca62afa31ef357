// Part of the stand-in for the Unity engine: Animator (parameters and current state recorded, and the blank
// clips of its states run for their events), AnimatorStateInfo, AnimationClip and AnimationEvent.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // Instantiate gives a copy its own dictionaries, as Unity gives each Animator its own parameters.
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, int> integers = new Dictionary<string, int>();
        private readonly HashSet<string> triggers = new HashSet<string>();
        private string currentState;
        // The clips of the object's states, each keyed by the trigger, bool or state name that starts it.
        private readonly List<State> states = new List<State>();
        private State playing;
        private float playingTime;
        private bool looping;
        private int plays;

        private class State
        {
            public string name;
            public AnimationClip clip;
            public string integerName;
            public int integerValue;
        }

        public float speed { get; set; } = 1f;

        public void SetBool(string name, bool value)
        {
            bool was = GetBool(name);
            bools[name] = value;
            if (value && !was) Begin(name, true);
            else if (!value && playing != null && playing.name == name) playing = null;
        }

        public bool GetBool(string name)
        {
            bool value;
            return bools.TryGetValue(name, out value) && value;
        }

        public void SetInteger(string name, int value)
        {
            integers[name] = value;
        }

        public int GetInteger(string name)
        {
            int value;
            return integers.TryGetValue(name, out value) ? value : 0;
        }

        public void SetTrigger(string name)
        {
            triggers.Add(name);
            Begin(name, false);
        }

        // Test-facing: whether SetTrigger(name) has been called on this Animator.
        public bool WasTriggered(string name)
        {
            return triggers.Contains(name);
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            currentState = stateName;
            Begin(stateName, false);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(currentState);
        }

        /// <summary>
        /// Host-facing: the blank clip that the trigger, bool or state name starts, as the object's
        /// animator controller holds it; with an integer named, only while that parameter holds the value.
        /// </summary>
        public void AddClip(string name, AnimationClip clip, string integerName = null, int integerValue = 0)
        {
            states.Add(new State { name = name, clip = clip, integerName = integerName, integerValue = integerValue });
        }

        /// <summary>Host-facing: the clip of the controller's default state, played once from the object's start.</summary>
        public AnimationClip entryClip
        {
            set { AddClip("Entry", value); Begin("Entry", false); }
        }

        // A trigger or state plays its clip once, a bool loops it; the clip that is already playing goes on.
        private void Begin(string name, bool loop)
        {
            State state = states.Find(s => s.name == name && (s.integerName == null || GetInteger(s.integerName) == s.integerValue));
            if (state == null || state == playing) return;
            playing = state;
            playingTime = 0f;
            looping = loop;
            plays++;
        }

        /// <summary>
        /// Runs the playing clip on by the frame's game time at this Animator's speed, calling on its
        /// object each event whose time it passes; a looped clip starts again the frame after its end.
        /// </summary>
        internal void Advance(float deltaTime)
        {
            if (playing == null) return;
            State state = playing;
            int play = plays;
            float from = playingTime, to = playingTime + deltaTime * speed;
            bool end = to >= state.clip.length;
            foreach (AnimationEvent animationEvent in state.clip.events)
            {
                if (animationEvent.time < from || (animationEvent.time >= to && !end)) continue;
                gameObject.SendMessage(animationEvent.functionName);
                if (plays != play || playing == null) return;
            }
            if (!end) playingTime = to;
            else if (looping) playingTime = 0f;
            else playing = null;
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

    public class AnimationClip : Object
    {
        // Host-facing: Unity's length is read-only; here the host sets it (seconds).
        public float length { get; set; }
        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
    }

    public class AnimationEvent
    {
        public string functionName { get; set; }
        public float time { get; set; }
    }
}
