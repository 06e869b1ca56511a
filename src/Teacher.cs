/*
 * Controls the teacher. It turns each frame toward a target that is either the blackboard or the
 * player. When hit while not looking, it adds anger, plays a random clip and may start `LookBack`.
 * `LookBack` switches to danger music, turns to the player, sets `isLooking` after a delay, and
 * later restores everything.
 */
using System.Collections;
using UnityEngine;

namespace _conveyor.JamProject
{
	public class Teacher : MonoBehaviour
	{
		public bool isLooking { get; private set; }

		public Transform target;
		public float rotSpeed;

		public float backLookTime;
		public float trueLookTime;

		public AudioClip[] clips;
		
		private Transform blackBoard;
		private Transform player;

		private GameManager manager;
		private AudioSource source;

		void Start()
		{
			// Keeps the inspector target so `LookBack` and `Restart` can turn back to it.
			blackBoard = target;

			source = GetComponent<AudioSource>();

			player = GameObject.FindGameObjectWithTag("Player").transform;
			manager = FindObjectOfType<GameManager>();
		}

		public void RaiseAnger(int anger)
		{
			// Hits during a look-back add no anger.
			if (isLooking) return;

			manager.currentAnger += anger;
			manager.UpdateUI();

			int rand = Random.Range(0, clips.Length);

			source.clip = clips[rand];
			source.PlayOneShot(source.clip);

			// Reaching 100 ends the game before any new look-back can start.
			if (manager.currentAnger >= 100)
			{
				Debug.Log("Game Over! (anger exceeded min value!)");
				manager.GameOver();
				return;
			}

			if(manager.FindChance())
			{
				if(isLooking == false)
				{
					StartCoroutine(LookBack());
				}
			}
		}

		/// <summary>
		/// `isLooking` is false for the first `trueLookTime` seconds while the teacher turns. It is
		/// true only for the `backLookTime` window that follows, which is when `MouseLook` checks
		/// the camera.
		/// </summary>
		public IEnumerator LookBack()
		{
			target = player;

			manager.dangerUI.SetActive(true);

			manager.source.loop = true;
			manager.source.clip = manager.dangerClip;
			manager.source.Play();

			yield return new WaitForSeconds(trueLookTime);

			isLooking = true;

			yield return new WaitForSeconds(backLookTime);

			manager.source.Stop();

			if (!source.isPlaying)
			{
				manager.source.clip = manager.mainClip;
				source.loop = true;
				manager.source.Play();
			}

			target = blackBoard;

			manager.dangerUI.SetActive(false);
			isLooking = false;
		}

		void Update()
		{
			if (target != null)
			{
				Vector3 direction = (target.position - transform.position).normalized;
				// Flattening the direction keeps the turn to yaw only.
				Quaternion qDirection = Quaternion.LookRotation(new Vector3(direction.x, 0, direction.z));

				// Eases toward the target by a fraction `rotSpeed * deltaTime` each frame.
				transform.rotation = Quaternion.Slerp(transform.rotation, qDirection, rotSpeed * Time.deltaTime);
			}
		}

		public void Restart() 
		{
			manager.source.clip = manager.mainClip;
			manager.source.Play();

			Debug.Log("Teacher: Restarting...");
			target = blackBoard;
			// This stops only coroutines run on the teacher. A `LookBack` started by a `Student`
			// is not stopped here.
			StopAllCoroutines();
			isLooking = false;
		}
	}
}
