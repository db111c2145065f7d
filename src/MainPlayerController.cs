using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

namespace UnityStandardAssets.Characters.ThirdPerson {

	/// <summary>
	/// Reads one player's axes and jump button each frame and moves its ThirdPersonCharacter relative
	/// to where that player's camera faces.
	/// </summary>
	public class MainPlayerController : MonoBehaviour {
		public Transform m_Cam;
		public int playerNumber;

		private bool preventMovement;

		public void PreventMovement (bool prevent) {
			preventMovement = prevent;
		}

		protected virtual bool ReadsInput () {
			return true;
		}

		void Update () {
			if (!ReadsInput ())
				return;
			float h = Input.GetAxis ("Horizontal" + playerNumber);
			float v = Input.GetAxis ("Vertical" + playerNumber);
			bool jump = CrossPlatformInputManager.GetButtonDown ("Jump" + playerNumber);
			if (preventMovement) {
				h = 0;
				v = 0;
				jump = false;
			}

			Vector3 camForward = Vector3.Scale (m_Cam.forward, new Vector3 (1, 0, 1)).normalized;
			Vector3 move = v * camForward + h * m_Cam.right;
			GetComponent<ThirdPersonCharacter> ().Move (move, jump);
		}
	}
}
