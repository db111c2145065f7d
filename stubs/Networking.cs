// Stand-in for the Unity engine's networking. There is no network: the host
// spawns the players and says which one is local. Not Unity's code; written from the calls that the
// game's scripts make.
namespace UnityEngine.Networking {

	/// <summary>Marks a spawned player; the host sets isLocalPlayer on the one this machine plays.</summary>
	public class NetworkIdentity : Component {
		public bool isLocalPlayer;
	}

	public class NetworkBehaviour : MonoBehaviour {
		public bool isLocalPlayer {
			get { return GetComponent<NetworkIdentity> () != null && GetComponent<NetworkIdentity> ().isLocalPlayer; }
		}
	}

	public class NetworkManagerHUD : MonoBehaviour {
	}
}
