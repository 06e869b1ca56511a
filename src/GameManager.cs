/*
 * Runs the classroom game's shared state: score, an anger value from 0 upward, the on-screen
 * panels and the background music. Other components raise `currentAnger` and `Scores` directly and
 * then call `UpdateUI`, while `Update` drains anger one step per `delay` through a coroutine.
 * `GameOver` freezes time and shows the end screen. `Restart` undoes that, resets every
 * `Throwable` found at start and tells the `Teacher` to restart.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace _conveyor.JamProject
{
	public class GameManager : MonoBehaviour
	{

		public int Scores;
		public int currentAnger;

		public GameObject gameoverScreen;
		public GameObject gameScreen;
		public GameObject dangerUI;

		public Text scoresText;
		public Text gameOverText;

		public Animator crosshairAnimator;
		public Image angerSlider;

		public AudioSource source;

		[Space]
		public AudioClip dangerClip;
		public AudioClip mainClip;
		public AudioClip gameOverClip;

		public bool gameOver
		{
			get;
			private set;
		}

		[Space]
		public float delay = 0.1f;
		public int factorToRemove = 1;

		/// <summary>
		/// Set while a `RemoveAnger` coroutine is waiting, so `Update` never starts a second drain
		/// in parallel.
		/// </summary>
		private bool isProcessing;

		private Throwable[] throws;

		void Start()
		{
			UpdateUI();

			throws = FindObjectsOfType<Throwable>();
		}

		public void GameOver()
		{
			if(gameOver == true)
			{
				return;
			}

			// `Stop` clears `isPlaying`, so the branch below then swaps to the game-over clip.
			source.Stop();

			if (!source.isPlaying)
			{
				source.clip = gameOverClip;
				source.Play();
				source.loop = false;
			}

			gameOver = true;
			gameoverScreen.SetActive(true);
			gameScreen.SetActive(false);

			gameOverText.text = "Game Over!\n\nYour Scores: " + Scores.ToString();

			// A zero time scale also stalls `WaitForSeconds`, so anger draining and other timed
			// coroutines pause until `Restart`.
			Time.timeScale = 0.0f;

			UpdateUI();
		}

		void Restart()
		{
			gameOver = false;
			Scores = 0;
			currentAnger = 0;

			Time.timeScale = 1.0f;

			gameScreen.SetActive(true);
			gameoverScreen.SetActive(false);
			dangerUI.SetActive(false);

			source.Stop();

			if (!source.isPlaying)
			{
				source.clip = mainClip;
				source.loop = true;
				source.Play();
			}

			for(int i = 0; i < throws.Length; i++)
			{
				throws[i].Reset();
			}

			FindObjectOfType<Teacher>().Restart();

			UpdateUI();
		}

		void QuitApp()
		{
			Application.Quit();
		}

		/// <summary>
		/// Rolls 0 to 99 and succeeds when the roll is at most the anger. At anger 20 that is 21
		/// rolls in 100. At anger 40 the roll is lowered by 12 first, so a roll of 50 becomes 38,
		/// which is at most 40, and succeeds.
		/// </summary>
		public bool FindChance()
		{
			int chance = Random.Range(0, 100);
			
			if(currentAnger > 35)
			{
				chance -= 12;
			}
			
			return chance <= currentAnger;
		}

		void Update()
		{
			if(!isProcessing && currentAnger > 0)
			{
				StartCoroutine(RemoveAnger());
			}

			if (Input.GetKeyDown(KeyCode.Escape))
			{
				QuitApp();
			}
			
			if(Input.GetKeyDown(KeyCode.R))
			{
				Restart();
			}

			if(gameOver == true)
			{
				if (Input.GetKeyDown(KeyCode.R))
				{
					Restart();
				}

				if (Input.GetKeyDown(KeyCode.Escape))
				{
					QuitApp();
				}
			}
		}

		IEnumerator RemoveAnger()
		{
			isProcessing = true;

			yield return new WaitForSeconds(delay);

			currentAnger -= factorToRemove;

			UpdateUI();

			isProcessing = false;
		}

		/// <summary>
		/// Maps anger onto the bar's fill, so an anger of 50 fills it halfway.
		/// </summary>
		public void UpdateUI()
		{
			angerSlider.fillAmount = currentAnger / 100.0f;

			scoresText.text = "Scores: " + Scores.ToString();
		}

		/// <summary>
		/// Picks the crosshair animator bool name from anger bands. The bounds are strict, so 30,
		/// 50 and 75 themselves, and anything above 100, keep "idle".
		/// </summary>
		public string GetBoolName()
		{
			string boolType = "idle";

			if(currentAnger < 50 && currentAnger > 30)
			{
				boolType = "normal";
			}

			if(currentAnger > 50 && currentAnger < 75)
			{
				boolType = "hard";
			}

			if(currentAnger > 75 && currentAnger < 101)
			{
				boolType = "very hard";
			}

			return boolType;
		}
	}
}
