namespace UnityStandardAssets.Characters.ThirdPerson {

	/// <summary>
	/// A network player's character: it moves as a local one does; only its controller tells the
	/// local player from a remote one.
	/// </summary>
	public class ThirdPersonCharacterNetwork : ThirdPersonCharacter {
	}
}
