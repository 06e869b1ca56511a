/*
 * Spins its object about the world Z axis at `speed` degrees per second.
 */
using UnityEngine;

public class Rotation : MonoBehaviour
{
	public float speed;

    private Vector3 rot;

	private void Start()
	{
		rot = new Vector3(0, 0, transform.rotation.z);
	}

	private void Update()
	{
		rot.x = 0;
		rot.y = 0;
		// X and Y stay zero, so only roll accumulates. For example, a speed of 90 gives a quarter
		// turn each second.
		rot.z += Time.deltaTime * speed;

		transform.rotation = Quaternion.Euler(rot);
	}
}
