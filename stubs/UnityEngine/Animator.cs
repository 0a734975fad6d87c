// Stand-in for the Unity engine: Animator with bool parameters and the states that the scene's
// controller binds to a parameter. A state is entered while its parameter is true and left after its
// length, calling OnStateEnter and OnStateExit of the StateMachineBehaviours attached to it.
using System.Collections.Generic;

namespace UnityEngine {
	public class Animator : Behaviour {
		class State {
			public string parameter;
			public float length, left;
			public bool active;
			public StateMachineBehaviour[] behaviours;
		}
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		readonly List<State> states = new List<State>();

		/// <summary>Called by the host as the scene's controller would hold it.</summary>
		public void AddState(string parameter, float length, params StateMachineBehaviour[] behaviours) {
			states.Add(new State { parameter = parameter, length = length, behaviours = behaviours });
		}

		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }

		internal void Advance(float deltaTime) {
			foreach (State s in states) {
				if (s.active) {
					s.left -= deltaTime;
					if (s.left > 0) continue;
					s.active = false;
					foreach (StateMachineBehaviour b in s.behaviours) b.OnStateExit(this, new AnimatorStateInfo { length = s.length }, 0);
				} else if (GetBool(s.parameter)) {
					s.active = true;
					s.left = s.length;
					foreach (StateMachineBehaviour b in s.behaviours) b.OnStateEnter(this, new AnimatorStateInfo { length = s.length }, 0);
				}
			}
		}
	}

	public struct AnimatorStateInfo {
		public float length;
	}

	public abstract class StateMachineBehaviour : Object {
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {}
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {}
	}
}
