using UnityEngine;

public class LockCursor : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
		// Initial for Mouse use only
		Cursor.lockState = CursorLockMode.Locked;
		Cursor.visible = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Correction for Mouse use only
		Cursor.lockState = CursorLockMode.Locked;
		// Reapplied every frame so the lock is restored if something else releases the cursor.
		Cursor.visible = false;
	}
}
