/*
 * xUnit tests drive the game through the stub's player loop. The constructor seeds Random, loads
 * the title screen, presses Play and runs one frame, so Start has been sent everywhere and the
 * manager, teacher and paper ball are cached. Frame sets one frame's input, which Host.Frame
 * clears afterwards, and Frames runs 50 frames per second of game time. Tests set fields or start
 * coroutines on the game objects directly to reach states such as high anger or a turned teacher.
 */
using System.Linq;
using UnityEngine;
using _conveyor.JamProject;
using Xunit;
using Object = UnityEngine.Object;

// The engine's state is static: one class, so the tests run in turn. Each starts in the game scene.
public class GameTests
{
	GameManager manager;
	Teacher teacher;
	Throwable ball;

	public GameTests()
	{
		// A fixed seed makes students' timings and the random chances repeat from run to run.
		Random.InitState(1);
		Scenes.Start();
		Object.FindObjectOfType<TitleScreenManager>().Play();
		Host.Frame();
		manager = Object.FindObjectOfType<GameManager>();
		teacher = Object.FindObjectOfType<Teacher>();
		ball = Object.FindObjectOfType<Throwable>();
	}

	static void Frames(float seconds)
	{
		// Subtracting 0.5 rounds to the nearest frame count and absorbs float error: Frames(1.1f)
		// gives 55.0000x - 0.5, so exactly 55 frames run.
		for (int i = 0; i < seconds * 50 - 0.5f; i++)
			Host.Frame();
	}

	static void Frame(float mouseX = 0, float mouseY = 0, bool click = false, KeyCode key = KeyCode.None)
	{
		(Input.mouseX, Input.mouseY, Input.click, Input.key) = (mouseX, mouseY, click, key);
		Host.Frame();
	}

	// Picks the paper ball up, turns by yaw degrees and throws it.
	static void Throw(float yaw)
	{
		// The first frame tilts the view down and clicks to pick up the ball; the second turns and
		// tilts back up while clicking again to throw it.
		Frame(0, -15, true);
		Frame(yaw / 2, 15, true);
	}

	[Fact]
	public void TitleMenu()
	{
		// The constructor left the game scene loaded, so the title screen is loaded again here.
		Scenes.Start();
		var title = Object.FindObjectOfType<TitleScreenManager>();
		Host.Frame();
		title.Credits();
		Assert.True(title.creditsUI.activeSelf && !title.mainUI.activeSelf);
		title.Back();
		title.tutorial();
		Assert.True(title.tutorialUI.activeSelf && !title.mainUI.activeSelf);
		Frame(key: KeyCode.Escape);
		Assert.True(title.mainUI.activeSelf && !title.tutorialUI.activeSelf && !title.creditsUI.activeSelf);
		title.Play();
		Assert.NotNull(Object.FindObjectOfType<GameManager>());
	}

	[Fact]
	public void MouseLookStopsAtTheClamps()
	{
		var camera = Object.FindObjectOfType<MouseLook>().transform;
		// One large move overshoots both limits, so pitch lands on xMaxClamp 70 and yaw on
		// yMaxClamp 60 as set in the scene.
		Frame(100, -100);
		Assert.Equal((70f, 60f), (camera.rotation.x, camera.rotation.y));
	}

	[Fact]
	public void ClickPicksThenThrowsAlongTheView()
	{
		manager.currentAnger = 60;
		Frame(0, -15, true);
		Assert.True(manager.crosshairAnimator.GetBool("hard"));
		Assert.Equal(Object.FindObjectOfType<MouseLook>().pickObject.transform.position, ball.transform.position);
		Frame(0, 15, true);
		Assert.True(ball.GetComponent<Rigidbody>().velocity.z > 15 && !manager.crosshairAnimator.GetBool("hard"));
	}

	[Fact]
	public void HittingTheTeacherScoresAndAngersHer()
	{
		Throw(0);
		Frames(0.3f);
		Assert.True(manager.Scores == 10 && manager.currentAnger is > 0 and <= 5);
		manager.StartCoroutine(teacher.LookBack());
		Frame(0, -25);
		Frames(1.1f);
		int anger = manager.currentAnger;
		teacher.RaiseAnger(50);
		Assert.Equal(anger, manager.currentAnger);
		Frames(3);
		teacher.RaiseAnger(100);
		Assert.True(manager.gameOver && !manager.dangerUI.activeSelf && manager.source.clip == manager.gameOverClip);
	}

	[Fact]
	public void AHitStudentTurnsTheTeacherRound()
	{
		var anna = Object.FindObjectOfType<Student>();
		// Anna stands at x -1.5, 2.5 ahead, and atan(1.5 / 2.5) is about 31 degrees to the left.
		Throw(-31);
		// Tilting down again keeps the game going while the teacher turns, unlike the test that
		// never looks down.
		Frame(0, -25);
		Frames(0.3f);
		Assert.Contains(anna.text.text, anna.dangerMessages);
		Assert.True(anna.baloon.activeSelf && manager.currentAnger > 0 && manager.dangerUI.activeSelf && !teacher.isLooking);
		Frames(1);
		// A yaw beyond 170 degrees either way means she has turned almost fully round.
		Assert.True(teacher.isLooking && System.Math.Abs(teacher.transform.rotation.y) > 170);
		Frames(4);
		Assert.False(teacher.isLooking || manager.dangerUI.activeSelf || manager.gameOver);
		Assert.InRange(teacher.transform.rotation.y, -1, 1);
	}

	[Fact]
	public void StudentMessageComesInTimeAndHides()
	{
		var anna = Object.FindObjectOfType<Student>();
		float waited = 0;
		// Time is counted in 0.02 s frames for up to 10 s; the 0.05 margin allows for rounding to
		// whole frames.
		for (; !anna.baloon.activeSelf && waited < 10; waited += 0.02f)
			Host.Frame();
		Assert.InRange(waited, anna.minTime, anna.maxTime + 0.05f);
		Assert.Contains(anna.text.text, anna.messages);
		// 4.9 s and then 0.2 s bracket a display time of about 5 s.
		Frames(4.9f);
		Assert.True(anna.baloon.activeSelf);
		Frames(0.2f);
		Assert.False(anna.baloon.activeSelf);
	}

	[Fact]
	public void AngerCoolsAndTheUIFollows()
	{
		(manager.currentAnger, manager.Scores, manager.factorToRemove) = (10, 7, 3);
		Frames(manager.delay + 0.02f);
		// Anger 10 cooled by 3 gives 7, which shows as 0.07 of the bar.
		Assert.Equal((7, 0.07f, "Scores: 7"), (manager.currentAnger, manager.angerSlider.fillAmount, manager.scoresText.text));
	}

	[Fact]
	public void ALandedThrowableReturnsTwoSecondsLater()
	{
		Throw(0);
		// Below 0.25 the ball's box first overlaps the ground trigger.
		for (int i = 0; i < 100 && ball.transform.position.y > 0.25f; i++)
			Host.Frame();
		Frames(1.9f);
		Assert.True(ball.transform.position.y < 0.25f);
		Frames(0.2f);
		Assert.Equal(ball.originalPos.z, ball.transform.position.z);
	}

	[Fact]
	public void NotLookingDownEndsTheGameThenRRestartsAndEscapeQuits()
	{
		Throw(0);
		teacher.StartCoroutine(teacher.LookBack());
		Frames(1.1f);
		Assert.True(manager.gameOver && manager.gameoverScreen.activeSelf && Time.timeScale == 0);
		Assert.Equal("Game Over!\n\nYour Scores: 10", manager.gameOverText.text);
		Frame(key: KeyCode.R);
		Assert.True(!manager.gameOver && manager.Scores == 0 && manager.currentAnger == 0 && !teacher.isLooking && Time.timeScale == 1);
		Assert.True(manager.source.isPlaying && manager.source.clip == manager.mainClip && !manager.gameoverScreen.activeSelf);
		Assert.Equal(ball.originalPos, ball.transform.position);
		Frame(key: KeyCode.Escape);
		Assert.True(Application.quit);
	}

	[Fact]
	public void RotationTurnsAboutZ()
	{
		Frames(1);
		Assert.InRange(Object.FindObjectOfType<Rotation>().transform.rotation.z, 30, 31);
	}

	[Fact]
	public void CrosshairBandsAndFindChanceFollowTheAnger()
	{
		foreach (var (anger, band) in new[] { (31, "normal"), (50, "idle"), (74, "hard"), (100, "very hard") })
		{
			manager.currentAnger = anger;
			Assert.Equal(band, manager.GetBoolName());
		}
		manager.currentAnger = 88;
		// At 88 no call may fail, while at 0 at most 8 of 200 may succeed.
		Assert.All(Enumerable.Range(0, 200), i => Assert.True(manager.FindChance()));
		manager.currentAnger = 0;
		Assert.InRange(Enumerable.Range(0, 200).Count(i => manager.FindChance()), 0, 8);
	}
}
