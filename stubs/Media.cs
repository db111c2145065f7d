// Stand-in for the Unity engine: animators, sound, materials, renderers, cameras and UI text. Nothing is
// drawn or heard. Not Unity's code; written from the calls that the game's scripts make.
using System.Collections.Generic;
using System.Linq;
namespace UnityEngine {

	/// <summary>A state of an animator's controller: entered when its parameter is set, left after length seconds.</summary>
	public class AnimatorState {
		public string name;
		public string parameter;
		public float length;
	}

	public struct AnimatorStateInfo {
		internal string name;

		public bool IsName (string stateName) {
			return name == stateName;
		}
	}

	/// <summary>Plays the states of a controller that the host gives it; a trigger is used up by the state it starts.</summary>
	public class Animator : Behaviour {
		public AnimatorState[] states = new AnimatorState[0];
		private readonly Dictionary<string, float> parameters = new Dictionary<string, float> ();
		private readonly HashSet<string> triggers = new HashSet<string> ();
		private AnimatorState current;
		private float timeInState;

		public string currentState { get { return current == null ? "" : current.name; } }

		public void SetBool (string name, bool value) {
			parameters [name] = value ? 1 : 0;
			triggers.Remove (name);
		}

		public void SetFloat (string name, float value) {
			parameters [name] = value;
		}

		public void SetTrigger (string name) {
			parameters [name] = 1;
			triggers.Add (name);
		}

		public bool GetBool (string name) {
			return GetFloat (name) != 0;
		}

		public float GetFloat (string name) {
			return parameters.TryGetValue (name, out float value) ? value : 0;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo (int layerIndex) {
			return new AnimatorStateInfo { name = currentState };
		}

		internal void Advance (float deltaTime) {
			timeInState += deltaTime;
			if (current != null && timeInState >= current.length)
				current = null;
			if (current != null)
				return;
			current = states.FirstOrDefault (state => GetBool (state.parameter));
			timeInState = 0;
			if (current != null && triggers.Remove (current.parameter))
				parameters [current.parameter] = 0;
		}
	}

	public class AudioClip : Object {
	}

	/// <summary>Remembers what it was asked to play; there is no sound device.</summary>
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public bool isPlaying { get; private set; }

		public void Play () {
			isPlaying = true;
		}
	}

	public class Material : Object {
	}

	public class Renderer : Component {
		public Material material;
	}

	public class MeshRenderer : Renderer {
	}

	public class SkinnedMeshRenderer : Renderer {
	}

	public class Camera : Behaviour {
	}
}

namespace UnityEngine.UI {

	public class Text : Behaviour {
		public string text = "";
	}
}
