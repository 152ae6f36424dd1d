// Stand-in for the Unity engine (not the engine): an Animator that keeps its parameters and runs
// the controller that the scene gives it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct AnimatorStateInfo { }

    /// <summary>
    /// A state is entered while its bool parameter has the given value (or always, with none);
    /// the first such state in the list wins.
    /// </summary>
    public class AnimatorState
    {
        public string parameter;
        public bool value = true;
        public float length = 1f;
        public bool loop = true;
        public string speedParameter;
        public List<(float time, string message)> events = new List<(float, string)>();
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
    }

    public class RuntimeAnimatorController : Object
    {
        public List<AnimatorState> states = new List<AnimatorState>();
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        Dictionary<string, float> parameters = new Dictionary<string, float>();
        AnimatorState state;
        float time;

        public void SetBool(string name, bool value) { parameters[name] = value ? 1 : 0; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetInteger(string name, int value) { parameters[name] = value; }

        internal override Component Copy()
        {
            var copy = (Animator)base.Copy();
            copy.parameters = new Dictionary<string, float>(parameters);
            copy.state = null;
            return copy;
        }

        float Get(string name, float missing) { return name != null && parameters.TryGetValue(name, out float v) ? v : missing; }

        /// <summary>
        /// Picks the state after Update, then plays it for a step, sending each animation event
        /// that the clip passes to the object's scripts.
        /// </summary>
        internal void Step()
        {
            var next = runtimeAnimatorController.states.First(s => s.parameter == null || (Get(s.parameter, 0) != 0) == s.value);
            if (next != state)
            {
                state = next;
                time = 0;
                foreach (var b in next.behaviours) { b.OnStateEnter(this, default, 0); }
            }

            var playing = state;
            float from = time;
            time += Time.deltaTime * Get(playing.speedParameter, 1);
            while (true)
            {
                foreach (var e in playing.events.Where(e => e.time > from && e.time <= time)) { Engine.Send(gameObject, e.message); }
                if (time < playing.length) { break; }
                if (!playing.loop) { time = playing.length; break; }
                time -= playing.length;
                from = 0;
            }
        }
    }
}
