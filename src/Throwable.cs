/*
 * Makes an object the player can carry, throw and reset. While picked it is pinned to the
 * `MouseLook` pick point. Collisions play a sound and, depending on the other collider's tag,
 * either make a student react or raise the teacher's anger and add score.
 */
using UnityEngine;

namespace _conveyor.JamProject
{
	public class Throwable : MonoBehaviour
	{
		public int collideScores;
		public int angerAmount;

		public AudioClip collideClip;
		
		public Vector3 originalPos { get; private set; }
		private bool isPicked;

		private GameObject pickPos;
		private Rigidbody rb;
		private MouseLook look;
		private GameManager manager;
		private AudioSource source;

		private Quaternion realRot;
		private string pickedBool;

		void Start()
		{
			// The start position and rotation recorded here are what `GroundTrigger` and `Reset`
			// return it to.
			originalPos = transform.position;
			realRot = transform.rotation;

			source = GetComponent<AudioSource>();

			rb = GetComponent<Rigidbody>();
			manager = FindObjectOfType<GameManager>();
			pickPos = FindObjectOfType<MouseLook>().pickObject;

			look = FindObjectOfType<MouseLook>();
		}

		void Update()
		{
			if(isPicked)
			{
				transform.position = pickPos.transform.position;
				// The position is snapped each frame, and velocity is also set toward the pick
				// point.
				rb.velocity = (pickPos.transform.position - rb.transform.position) * look.pickFollowSpeed;
			}
		}

		public void Pick()
		{
			// The chosen bool name is stored so `Drop` clears the same one even if anger has
			// changed the band since.
			manager.crosshairAnimator.SetBool(pickedBool = manager.GetBoolName(), true);
			isPicked = true;
			look.isPicking = true;
		}

		public void Drop()
		{
			manager.crosshairAnimator.SetBool(pickedBool, false);
			isPicked = false;
			look.isPicking = false;
		}

		public void Reset()
		{
			transform.position = originalPos;
			transform.rotation = realRot;
		}

		private void OnCollisionEnter(Collision collisionInfo)
		{
			// Collisions with "Finish" are silent.
			if(collisionInfo.collider.tag != "Finish")
			{
				source.PlayOneShot(collideClip);
			}

			if(collisionInfo.collider.tag == "Girl")
			{
				collisionInfo.collider.GetComponent<Animator>().SetTrigger("Trigger");
				collisionInfo.collider.GetComponent<Student>().DisplayDangerText(angerAmount);
			}

			if(collisionInfo.collider.tag == "Teacher")
			{
				collisionInfo.collider.GetComponent<Teacher>().RaiseAnger(angerAmount);
				// Score is added even when `RaiseAnger` ignores the hit because the teacher is
				// looking.
				manager.Scores += collideScores;
			}
		}
	}
}
