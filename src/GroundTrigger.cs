/*
 * Sends any object tagged "Throwable" that enters this trigger back to its recorded start position
 * two seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace _conveyor.JamProject
{
	public class GroundTrigger : MonoBehaviour
	{
		private void OnTriggerEnter(Collider other)
		{
			if(other.tag == "Throwable")
			{
				StartCoroutine(DelayReturning(other.gameObject));
			}
		}

		IEnumerator DelayReturning(GameObject other)
		{
			yield return new WaitForSeconds(2.0f);

			// Only the position is set. Rotation and velocity are left as they are.
			other.transform.position = other.GetComponent<Throwable>().originalPos;
		}
	}
}
