// Stand-in for the Unity engine: input axes and buttons, the cursor, and the Standard Assets'
// CrossPlatformInputManager. Not Unity's code; written from the calls that the game's scripts make.
using System.Collections.Generic;
namespace UnityEngine {

	/// <summary>The host holds axes and presses buttons; a press lasts for one frame.</summary>
	public static class Input {
		private static readonly Dictionary<string, float> axes = new Dictionary<string, float> ();
		private static readonly HashSet<string> pressed = new HashSet<string> ();

		public static float GetAxis (string axisName) {
			return axes.TryGetValue (axisName, out float value) ? value : 0;
		}

		public static bool GetButtonDown (string buttonName) {
			return pressed.Contains (buttonName);
		}

		public static void SetAxis (string axisName, float value) {
			axes [axisName] = value;
		}

		public static void PressButton (string buttonName) {
			pressed.Add (buttonName);
		}

		internal static void EndFrame () {
			pressed.Clear ();
		}

		internal static void Reset () {
			axes.Clear ();
			pressed.Clear ();
		}
	}

	public enum CursorLockMode {
		None,
		Locked,
		Confined
	}

	public static class Cursor {
		public static CursorLockMode lockState;
		public static bool visible = true;
	}
}

namespace UnityStandardAssets.CrossPlatformInput {

	public static class CrossPlatformInputManager {
		public static bool GetButtonDown (string name) {
			return UnityEngine.Input.GetButtonDown (name);
		}
	}
}
