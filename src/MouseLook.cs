/*
 * Drives the first-person camera. Each frame it turns mouse movement into clamped pitch and yaw,
 * and ends the game if the view passes a pitch limit while the teacher is looking. A left click
 * picks up a `Throwable` in front of the camera, and the next click drops it and throws it
 * forward.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace _conveyor.JamProject
{
	public class MouseLook : MonoBehaviour
	{
		public bool isPicking { get; set; }

		public float throwForce = 250f;

		public float sensetivity;

		[Space]
		public float yMinClamp;
		public float yMaxClamp;

		public float xMinClamp;
		public float xMaxClamp;

		public float pickMinDistance;
		public LayerMask throwableLayer;

		public GameObject pickObject;
		public float pickFollowSpeed;

		[Space]
		public float minFaceDownAngle;

		private Rigidbody carryingRb;

		private float xRot;
		private float yRot;


		private GameManager manager;
		private Teacher teacher;

		void Start()
		{
			manager = FindObjectOfType<GameManager>();
			teacher = FindObjectOfType<Teacher>();

			Cursor.lockState = CursorLockMode.Locked;
			Cursor.visible = false;
		}

		void Update()
		{
			// While the pointer is over UI, the cursor is freed and all look and pick input is
			// skipped for that frame.
			if (EventSystem.current.IsPointerOverGameObject())
			{
				Cursor.lockState = CursorLockMode.None;
				Cursor.visible = true;
				return;
			}

			if (manager.gameOver == true)
			{
				return;
			}

			float x = Input.GetAxis("Mouse X") * sensetivity * Time.deltaTime;
			float y = Input.GetAxis("Mouse Y") * sensetivity * Time.deltaTime;

			// Vertical mouse motion is subtracted from pitch, so moving the mouse up lowers
			// `xRot`.
			xRot -= y;
			xRot = Mathf.Clamp(xRot, xMinClamp, xMaxClamp);

			yRot += x;
			yRot = Mathf.Clamp(yRot, yMinClamp, yMaxClamp);

			transform.localRotation = Quaternion.Euler(xRot, yRot, 0);

			// Checked after clamping. If `xMinClamp` is not below `minFaceDownAngle`, this can
			// never fire.
			if(xRot < minFaceDownAngle && teacher.isLooking)
			{
				Debug.Log("Game Over (improper cam look)");
				manager.GameOver();
			}

			if (Input.GetMouseButtonDown(0))
			{
				Debug.Log("is clicking");

				if (!isPicking)
				{
					// The ray reaches only `pickMinDistance`, hits only `throwableLayer` and
					// ignores trigger colliders.
					if (Physics.Raycast(transform.position, transform.forward, out RaycastHit hit, pickMinDistance, throwableLayer, QueryTriggerInteraction.Ignore))
					{
						if(hit.collider.GetComponent<Throwable>() != null)
						{
							hit.collider.GetComponent<Throwable>().Pick();
							carryingRb = hit.collider.GetComponent<Rigidbody>();
						}

						Debug.Log("Carrying " + hit.transform.name);
					}
				}
				else
				{
					if(carryingRb != null)
					{
						// `Drop` comes first so the object's `Update` stops overwriting its
						// velocity and the impulse below can take effect.
						carryingRb.GetComponent<Throwable>().Drop();

						carryingRb.AddForce(transform.forward * throwForce);
					}
				}
			}
		}
	}
}
