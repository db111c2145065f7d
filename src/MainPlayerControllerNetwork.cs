using UnityEngine.Networking;

namespace UnityStandardAssets.Characters.ThirdPerson {

	/// <summary>
	/// A network player's controller: only the local player's reads input.
	/// </summary>
	public class MainPlayerControllerNetwork : MainPlayerController {
		protected override bool ReadsInput () {
			return GetComponent<NetworkIdentity> ().isLocalPlayer;
		}
	}
}
