/*
 * Makes a student show speech balloons. An idle loop shows a random message after a random wait
 * and hides it five seconds later. A hit calls `DisplayDangerText`, which shows a danger message
 * at once, adds anger through the `GameManager` and makes the teacher look back.
 */
using System.Collections;
using UnityEngine;

public class Student : MonoBehaviour
{
	public GameObject baloon;
	public TextMesh text;

	[TextArea(3, 8)]
	public string[] messages;

	[TextArea(3, 8)]
	public string[] dangerMessages;

	public float minTime;
	public float maxTime;

	private bool isProcessing;

	private _conveyor.JamProject.GameManager manager;

	private _conveyor.JamProject.Teacher teacher;

	private void Start()
	{
		manager = FindObjectOfType<_conveyor.JamProject.GameManager>();
		teacher = FindObjectOfType<_conveyor.JamProject.Teacher>();
	}

	public void DisplayDangerText(int danger)
	{
		// Cancels a pending timer or balloon hide, so the balloon restarts its full five seconds
		// below.
		StopAllCoroutines();

		int rand = Random.Range(0, dangerMessages.Length);

		ShowMessage(dangerMessages[rand]);

		manager.currentAnger += danger;
		manager.UpdateUI();

		// This coroutine runs on this student, not on the teacher.
		StartCoroutine(teacher.LookBack());

		StartCoroutine(DelayBaloon());
	}

	void Update()
    {
        // `isProcessing` stays true from the start of the wait until `DelayBaloon` hides the
        // balloon, so only one cycle runs at a time.
        if (!isProcessing && !baloon.activeSelf)
		{
			StartCoroutine(DelayedTimer());
		}
    }

	IEnumerator DelayedTimer()
	{
		isProcessing = true;

		yield return new WaitForSeconds(Random.Range(minTime, maxTime));

		int rand = Random.Range(0, messages.Length);

		ShowMessage(messages[rand]);

		StartCoroutine(DelayBaloon());
	}

	IEnumerator DelayBaloon()
	{
		yield return new WaitForSeconds(5.0f);

		baloon.SetActive(false);
		isProcessing = false;
	}

	public void ShowMessage(string message)
	{
		baloon.SetActive(true);
		text.text = message;
	}
}
