// Stand-in of the Unity engine: Animator keeps its parameters and current state (nothing is animated).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        string _state = "";

        public void SetInteger(string name, int value) => _parameters[name] = value;
        public int GetInteger(string name) => _parameters.TryGetValue(name, out object v) && v is int i ? i : 0;
        public void SetBool(string name, bool value) => _parameters[name] = value;
        public bool GetBool(string name) => _parameters.TryGetValue(name, out object v) && v is bool b && b;
        /// <summary>
        /// A trigger is stored as true and stays set until something overwrites it; Unity's
        /// Animator clears a trigger once a transition uses it.
        /// </summary>
        public void SetTrigger(string name) => _parameters[name] = true;
        public void Play(string stateName) => _state = stateName;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(_state);
    }

    public struct AnimatorStateInfo
    {
        readonly string _name;
        internal AnimatorStateInfo(string name) { _name = name; }
        public bool IsName(string name) => _name == name;
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}
