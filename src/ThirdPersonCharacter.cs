using UnityEngine;

namespace UnityStandardAssets.Characters.ThirdPerson {

	/// <summary>
	/// Moves a character's Rigidbody as its controller asks, jumps from the ground, and tells its
	/// Animator how it moves.
	/// </summary>
	public class ThirdPersonCharacter : MonoBehaviour {
		public Animator anim;
		public bool slowed;

		private float moveSpeed = 6f;
		private float slowedSpeed = 2.5f;
		private float jumpPower = 6f;
		private Rigidbody body;
		private GroundTrigger ground;

		/// <summary>Taken from the GroundTrigger at the character's feet.</summary>
		public bool m_IsGrounded {
			get { return ground.grounded; }
		}

		// Awake runs even while disabled, so a golem's anim can be read before anyone rides it.
		void Awake () {
			anim = GetComponent<Animator> ();
			body = GetComponent<Rigidbody> ();
			ground = GetComponentInChildren<GroundTrigger> ();
		}

		public void Move (Vector3 move, bool jump) {
			if (move.magnitude > 1f)
				move = move.normalized;
			float turn = 0;
			if (move.magnitude > 0) {
				Vector3 local = Quaternion.Inverse (transform.rotation) * move;
				turn = Mathf.Atan2 (local.x, local.z);
				transform.rotation = Quaternion.Euler (0, Mathf.Atan2 (move.x, move.z) * Mathf.Rad2Deg, 0);
			}

			float speed = slowed ? slowedSpeed : moveSpeed;
			float up = body.velocity.y;
			if (jump && m_IsGrounded)
				up = jumpPower;
			body.velocity = new Vector3 (move.x * speed, up, move.z * speed);

			anim.SetFloat ("Forward", move.magnitude);
			anim.SetFloat ("Turn", turn);
			anim.SetBool ("OnGround", m_IsGrounded);
			if (!m_IsGrounded)
				anim.SetFloat ("Jump", up);
		}

		/// <summary>A fresh upward jump in the air.</summary>
		public void DoubleJump () {
			body.velocity = new Vector3 (body.velocity.x, jumpPower, body.velocity.z);
		}

		// A character that nobody drives any more stands still instead of sliding on.
		void OnDisable () {
			body.velocity = new Vector3 (0, body.velocity.y, 0);
		}
	}
}
