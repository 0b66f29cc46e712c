// Stand-in for UnityEngine's Animator and AnimatorStateInfo. State only: it remembers the states played, the triggers and the bools.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal string name;
		public bool IsName(string name) => this.name == name;
	}

	// No controller runs here: the current state is the one last played, and a transition never lasts.
	public class Animator : Behaviour
	{
		public float speed = 1f;
		public List<string> played = new List<string>();
		public List<string> triggers = new List<string>();
		public Dictionary<string, bool> bools = new Dictionary<string, bool>();
		public void Play(string stateName) => played.Add(stateName);
		public void Play(string stateName, int layer, float normalizedTime) => played.Add(stateName);
		public void SetTrigger(string name) { if (!triggers.Contains(name)) triggers.Add(name); }
		public void ResetTrigger(string name) => triggers.Remove(name);
		public void SetBool(string name, bool value) => bools[name] = value;
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { name = played.Count > 0 ? played[played.Count - 1] : null };
		public bool IsInTransition(int layerIndex) => false;
	}
}
