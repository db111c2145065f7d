/*
 * Drives one player's camera pivot, whose mouse axes are named with playerNumber appended.
 * Horizontal input turns it and vertical input pitches it within limits. Each frame a linecast
 * from the pivot to the child camera sets the pivot's scale, which moves the camera nearer or
 * farther. An obstacle not tagged Player pulls it in, while a clear line or a Player hit pushes it
 * out. LateUpdate snaps the pivot onto charPos, which CharacterHandler swaps between player and
 * golem; FlipSize raises cutoff to 2.4 for the golem.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {
	private bool mouseDown;
	private float lookSpeed;
	private float followSpeed;

	public Vector3 angle;
	private float currentScale;
	private float cutoff;
	private float cutin;
	private int vertFlip;
	private int horzFlip;
	private bool changeSize;

	public int playerNumber;
	public GameObject charPos;
	// Use this for initialization
	void Start () {
		vertFlip = 1;
		horzFlip = 1;
		lookSpeed = 5f;
		followSpeed = 0.7f;
		currentScale = 1;
		cutoff = 0.95f;
		cutin = 0.25f;
		angle = Vector3.zero;
		changeSize = false;
	}
	
	// Update is called once per frame
	void Update () {
		HandleCameraSizing ();
		float moveHorz = Input.GetAxis ("Mouse X" + playerNumber);
		if (moveHorz*horzFlip < 0)
			transform.rotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y-lookSpeed*moveHorz*horzFlip, 0);
		if (moveHorz*horzFlip > 0)
			transform.rotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y-lookSpeed*moveHorz*horzFlip, 0);

		float moveVert = Input.GetAxis ("Mouse Y" + playerNumber);
		// For negative input the new pitch must be at most 70 or at least 275 degrees, and for
		// positive input at most 100 or at least 300. eulerAngles.x reads as 0..360, so each test
		// covers both sides of zero.
		if (moveVert*vertFlip < 0 && (transform.eulerAngles.x-lookSpeed*moveVert*vertFlip <= 70 || transform.eulerAngles.x-lookSpeed*moveVert*vertFlip >= 275))
			transform.rotation = Quaternion.Euler(transform.eulerAngles.x-lookSpeed*moveVert*vertFlip, transform.eulerAngles.y, 0);
		if (moveVert*vertFlip > 0 && (transform.eulerAngles.x-lookSpeed*moveVert*vertFlip <= 100 || transform.eulerAngles.x-lookSpeed*moveVert*vertFlip >= 300))
			transform.rotation = Quaternion.Euler(transform.eulerAngles.x-lookSpeed*moveVert*vertFlip, transform.eulerAngles.y, 0);
	}

	void HandleCameraSizing() {
		RaycastHit hit;
		if (Physics.Linecast (transform.position, GetComponentInChildren<Camera> ().transform.position, out hit)) {
			print (hit.collider.gameObject.tag);
			if (hit.collider.gameObject.tag == "Player") {
				MoveCameraOut ();
			} else {
				MoveCameraIn ();
			}
		} else {
			MoveCameraOut ();
		}
	}

	void MoveCameraIn() {
		// At or below cutin the scale is parked at cutin minus 0.05 without touching localScale.
		if (currentScale <= cutin) {
			currentScale = cutin - 0.05f;
			return;
		}

		currentScale -= 0.05f;
		transform.localScale = new Vector3 (currentScale, currentScale, currentScale);
		RaycastHit hit;
		// This recurses in 0.05 steps within one frame while a non-Player obstacle still blocks
		// the line, and stops once the line is clear or a Player is hit.
		if (Physics.Linecast (transform.position, GetComponentInChildren<Camera> ().transform.position, out hit)) {
			if (hit.collider.gameObject.tag != "Player") {
				MoveCameraIn ();
			}
		} 
	}

	void MoveCameraOut() {
		if (currentScale >= cutoff) {
			currentScale = cutoff + 0.05f;
			return;
		}
		currentScale += 0.05f;
		transform.localScale = new Vector3 (currentScale, currentScale, currentScale);
		RaycastHit hit;
		// A larger scale that brings an obstacle into the line is undone. Otherwise growth
		// continues this frame until cutoff is reached.
		if (Physics.Linecast (transform.position, GetComponentInChildren<Camera> ().transform.position, out hit)) {
			if (hit.collider.gameObject.tag != "Player") {
				currentScale -= 0.05f;
				transform.localScale = new Vector3 (currentScale, currentScale, currentScale);
			} else {
				MoveCameraOut ();
			}
		} else {
			MoveCameraOut ();	
		}
	}

	void LateUpdate()
	{
		transform.position = charPos.transform.position;
	}

	public void FlipHorz () {
		horzFlip *= -1;
	}

	public void FlipVert () {
		vertFlip *= -1;
	}
	
	public void FlipSize (bool set) {
        if (set == changeSize)
        {
            return;
        }
        changeSize = set;

        if (changeSize == true)
        {
            cutin = 0.25f;
            cutoff = 2.4f;
        }
        else
        {
            cutin = 0.25f;
            cutoff = 0.95f;
            // Back on foot the pivot comes in to the smaller range at once.
            currentScale = cutoff;
            transform.localScale = new Vector3 (currentScale, currentScale, currentScale);
        }
    }

}
