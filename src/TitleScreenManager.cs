/*
 * Switches the title menu between its main, credits, tutorial and loading panels, and loads
 * "GameScene" when play is chosen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TitleScreenManager : MonoBehaviour
{
    public GameObject mainUI;
    public GameObject creditsUI;
	public GameObject loadUI;
	public GameObject tutorialUI;

    void Start()
    {
        mainUI.SetActive(true);
        creditsUI.SetActive(false);
    }

	private void Update()
	{
		// Escape acts only while the tutorial panel is open, returning to the main menu.
		if(Input.GetKeyDown(KeyCode.Escape))	
		{
			if(tutorialUI.activeSelf == true)
			{
				Back();
			}
		}
	}

	public void Play()
    {
		loadUI.SetActive(true);

        mainUI.SetActive(false);
        creditsUI.SetActive(false);

        // Loads by name, so the scene must be added to the build settings under exactly this name.
        SceneManager.LoadScene("GameScene");
    }

	public void tutorial()
	{
		// The tutorial also turns on the loading panel, and `Back` turns it off again.
		loadUI.SetActive(true);

		mainUI.SetActive(false);
		creditsUI.SetActive(false);
		tutorialUI.SetActive(true);
	}

	public void Quit()
    {
        Application.Quit();
    }

    public void Back()
    {
        mainUI.SetActive(true);
        creditsUI.SetActive(false);
		tutorialUI.SetActive(false);
		loadUI.SetActive(false);
    }

    public void Credits()
    {
        mainUI.SetActive(false);
        creditsUI.SetActive(true);
    }
}
