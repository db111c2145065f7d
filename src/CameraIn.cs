using UnityEngine;

/// <summary>
/// Casts straight down each frame but acts on nothing it hits.
/// </summary>
public class CameraIn : MonoBehaviour {
	public GameObject cameraHolder;
	public GameObject center;
	public GameObject camera;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		RaycastHit hit;
		if (Physics.Raycast (transform.position, -Vector3.up, out hit)) {
			if (hit.transform.gameObject.tag != "Player") {
			}
		}
	}
}
