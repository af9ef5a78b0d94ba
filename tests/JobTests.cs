/*
 * Plays the game through Program.Run and checks the level, gold, exp, shop and panels after
 * commands. Start empties the profile and sets the starting level; Restart builds a Scene on
 * whatever profile is left in PlayerPrefs, which is how carry-over is tested. Run fails a test on
 * any command error and returns the console output, so ad, share and link lines can be checked.
 * Parallel runs are disabled because the scene, clock, mouse and profile are static.
 */
using System;
using System.IO;
using System.Linq;
using BigNumbers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays a fresh scene with an empty profile, through example/'s commands.
public class JobTests
{
	Scene m_scene;
	/// <summary>
	/// The number of shapes at scene start. Broken shapes drop out of Live, so the count is kept
	/// here.
	/// </summary>
	int m_shapeCount;

	// Level 10 shapes have 150 hit points, so a hit's exp is its whole damage.
	void Start(int level = 1)
	{
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetInt("Level", level);
		Restart();
	}

	void Restart()
	{
		m_scene = new Scene();
		m_shapeCount = Shapes.Length;
	}

	string Run(params string[] commands)
	{
		return Output(() => Array.ForEach(commands, command => Assert.Null(Program.Run(m_scene, command))));
	}

	static string Output(Action action)
	{
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try
		{
			action();
		}
		finally
		{
			// Restored in finally, so a failed assertion does not leave the console captured for
			// later tests.
			Console.SetOut(console);
		}
		return output.ToString();
	}

	static GameObject[] Shapes
	{
		get { return Scene.Live<CustomShape>(); }
	}

	void Tap(GameObject obj)
	{
		Run("tap " + obj.transform.position.x + " " + obj.transform.position.y);
	}

	double Exp(int hitPoint)
	{
		// Turns the fill back into exp points by scaling it by the shape count and each shape's
		// hit points: a fill of 0.1 with 10 shapes of 4 gives 4.
		return Math.Round(m_scene.ExpFill.value * m_shapeCount * hitPoint, 2);
	}

	string Shop(int id)
	{
		return Scene.Live<ItemEntry>()[id].GetComponent<Text>().text;
	}

	[Fact]
	public void StartShowsLevelOneShapesShopAndTutorialHand()
	{
		Start();
		Assert.Equal("Lv:1", m_scene.LevelText.text);
		Assert.InRange(m_shapeCount, 10, 12);
		// Four values 135 apart and symmetric about zero: the centres of a 4 × 4 grid.
		float[] centres = { -202.5f, -67.5f, 67.5f, 202.5f };
		Assert.All(Shapes, s => Assert.True(centres.Contains(s.transform.position.x) && centres.Contains(s.transform.position.y)));
		Assert.Equal(8, Scene.Live<ItemEntry>().Length);
		Assert.Equal("0 ", m_scene.GoldText.text);
		Assert.True(m_scene.TutorialHand.activeSelf);
	}

	[Fact]
	public void TapOnAShapeDealsTheClickDamage()
	{
		Start();
		// No shape is hit. The nearest centre, (67.5, 67.5), is about 95 from the origin, beyond
		// the colliders' radius of 50.
		Run("tap 0 0");
		Assert.Equal(0, Exp(4));
		Assert.True(m_scene.TutorialHand.activeSelf);
		Tap(Shapes[0]);
		Assert.Equal(4, Exp(4));
		Assert.False(m_scene.TutorialHand.activeSelf);
		Input.mousePosition = Shapes[0].transform.position;
		m_scene.Gameplay.OnPointerDownDelegate(new BaseEventData());
		Assert.Equal(8, Exp(4));
		// Ten times the damage still gives no more exp than the shape's hit points.
		Run("boost 0");
		Tap(Shapes[0]);
		Assert.Equal(12, Exp(4));
	}

	[Fact]
	public void BreakingEveryShapePaysAndMovesToTheNextLevel()
	{
		Start();
		foreach (GameObject shape in Shapes)
		{
			Tap(shape);
		}
		// Reward 1 × the tap's Rewards Factor 2 for each shape.
		Assert.Equal(m_shapeCount * 2 + " ", m_scene.GoldText.text);
		Assert.Equal("Lv:2", m_scene.LevelText.text);
		Assert.InRange(Shapes.Length, 10, 12);
		Assert.Equal(0, m_scene.ExpFill.value);
	}

	[Fact]
	public void ShopSellsAndUpgradesBallsAndTheTap()
	{
		Start(10);
		Run("buy 1");
		Assert.Equal("0 ", m_scene.GoldText.text);
		Assert.Empty(Scene.Live<BallController>());
		Run("cheatgold", "buy 1");
		// Ball 1's first price is its cost × 1 = 10, leaving 90.
		Assert.Equal("90 ", m_scene.GoldText.text);
		Assert.Equal("Ball1", Scene.Live<BallController>().Single().name);
		Run("buy 1", "buy 0");
		// At level 1 both prices are cost × 2 = 20, so 90 − 40 leaves 50.
		Assert.Equal("50 ", m_scene.GoldText.text);
		Assert.Equal("Ball 1 Lv:2 price 30 ", Shop(1));
		Assert.Equal("Tap Lv:2 price 30 ", Shop(0));
		Tap(Shapes[0]);
		// The tap at level 2 deals 8, twice the 4 it dealt at level 1.
		Assert.Equal(8, Exp(150));
	}

	[Fact]
	public void BallContactDealsBaseDpsTimesLevel()
	{
		Start(10);
		Run("cheatgold", "buy 1", "hit 1 0");
		Assert.Equal(2, Exp(150));
		// The first contact, at level 1, gave 2; after the upgrade to level 2 this one adds 4,
		// making 6.
		Run("buy 1", "hit 1 0");
		Assert.Equal(6, Exp(150));
	}

	static Vector2 Turn(Vector2 v, float degrees)
	{
		float angle = Mathf.Atan2(v.y, v.x) + degrees * Mathf.PI / 180;
		return new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * v.magnitude;
	}

	[Fact]
	public void BallIsSteeredOnlyTowardATapAhead()
	{
		Start();
		Run("cheatgold", "buy 1");
		GameObject ball = Scene.Live<BallController>().Single();
		Vector2 position = ball.transform.position;
		Vector2 velocity = ball.GetComponent<Rigidbody2D>().velocity;
		// This point is twenty velocity lengths away and 135° off the heading, and the ball must
		// ignore it; the later point is 45° off.
		Vector2 behind = position + Turn(velocity, 135) * 20;
		Run("tap " + behind.x + " " + behind.y);
		Assert.True((velocity - ball.GetComponent<Rigidbody2D>().velocity).magnitude < 0.001f);
		Vector2 ahead = position + Turn(velocity, 45) * 20;
		Run("tap " + ahead.x + " " + ahead.y);
		Assert.True((Turn(velocity, 45) - ball.GetComponent<Rigidbody2D>().velocity).magnitude < 0.001f);
	}

	[Fact]
	public void FreeBallComesAfterTheRatePanel()
	{
		Start();
		Run("cheatgold", "buy 6");
		// Buying ball 6 opens the rate panel instead of adding a ball; leaving the app then closes
		// the panel and grants Ball6.
		Assert.True(m_scene.RatePanel.activeSelf);
		Assert.Empty(Scene.Live<BallController>());
		Run("away 5");
		Assert.False(m_scene.RatePanel.activeSelf);
		Assert.Equal("Ball6", Scene.Live<BallController>().Single().name);
		// Once granted, it is upgraded for gold like any other ball.
		Run("buy 6");
		// Lv:1 at price 200 means a cost of 100, so this upgrade from level 0 cost 100.
		Assert.Equal("Ball 6 Lv:1 price 200 ", Shop(6));
		Assert.Equal("100 ", m_scene.GoldText.text);
		Restart();
		Assert.Equal("Ball6", Scene.Live<BallController>().Single().name);
	}

	[Fact]
	public void TapBoosterRunsForItsDurationAndWaitsForItsCooldown()
	{
		Start(10);
		Run("boost 0");
		Tap(Shapes[0]);
		// Tapx10 at 4 per tap gives 40; after the 30 seconds are over, a plain tap adds 4.
		Assert.Equal(40, Exp(150));
		Run("wait 30");
		Tap(Shapes[0]);
		Assert.Equal(44, Exp(150));
		Run("boost 0");
		// The cooldown is still running, so FloatBoosting refuses the booster; cheatskill then
		// lets it start.
		Assert.True(m_scene.Gameplay.boosterDurations[0] < 0);
		Run("cheatskill", "boost 0");
		Assert.True(m_scene.Gameplay.boosterDurations[0] > 0);
	}

	[Fact]
	public void OfflineRewardIsCollectedOnceOrTwice()
	{
		Start();
		// For example, twelve shapes give 10 + 48 / 1000 × 60 = 12.88. The product m_shapeCount *
		// 4 is still an int before the double division.
		BigNumber reward = 10 + m_shapeCount * 4 / 1000.0 * 60;
		Run("away 60");
		Assert.Equal(reward.ToString(), m_scene.EarnedGold.text);
		Run("collect");
		Assert.Equal(reward.ToString(), m_scene.GoldText.text);
		// The first return after collecting only closes the panel that its ad reopened.
		Run("away 60", "away 60", "collect2");
		Assert.Equal((reward * 3).ToString(), m_scene.GoldText.text);
		Assert.False(m_scene.AwakePanel.activeSelf);
		// Without an ad, the next return offers a new reward.
		Output(m_scene.Gameplay.NoAds);
		Run("away 60", "collect", "away 60");
		Assert.True(m_scene.EarnedGold.gameObject.activeSelf);
		Run("collect2", "away 60");
		Assert.True(m_scene.EarnedGold.gameObject.activeSelf);
	}

	[Fact]
	public void ProfileCarriesOverToTheNextStart()
	{
		Start(10);
		Run("cheatgold", "buy 1", "buy 0");
		Tap(Shapes[0]);
		Restart();
		// 90 was left after ball 1, and the tap's second level took 20 more, as in the shop test.
		Assert.Equal("70 ", m_scene.GoldText.text);
		Assert.Equal("Lv:10", m_scene.LevelText.text);
		Assert.Equal("Ball1", Scene.Live<BallController>().Single().name);
		Assert.Equal(8, Exp(150));
		Tap(Shapes[0]);
		Assert.Equal(16, Exp(150));
		// A profile that lists only 0 and 3 as owned gives no live ball, and the tap is back at
		// level 1.
		PlayerPrefs.SetString("OwnBalls", "[0,3]");
		Restart();
		Assert.Empty(Scene.Live<BallController>());
		Assert.Equal("Tap Lv:1 price 20 ", Shop(0));
	}

	[Fact]
	public void ShareStoreAndFacebookLinks()
	{
		Start(10);
		string output = Run("share", "store", "facebook");
		Assert.Contains("level is 10.", output);
		Assert.Contains("https://play.google.com/store/apps/details?id=", output);
		Assert.Contains("OpenURL: market://details?id=", output);
		Assert.Contains("OpenURL: fb://page/", output);
	}

	[Fact]
	public void AdsShowUntilNoAdsIsBought()
	{
		Start();
		Assert.Contains("interstitial", Run("collect"));
		Assert.Contains("video", Run("collect2"));
		Assert.Contains("banner ad destroyed", Output(m_scene.Gameplay.NoAds));
		Assert.DoesNotContain("Heyzap", Run("collect", "collect2", "boost 1"));
	}

	[Fact]
	public void CheatsDoubleGoldAndResetTheProfile()
	{
		Start(10);
		Run("cheatgold", "cheatgold");
		Assert.Equal("300 ", m_scene.GoldText.text);
		Run("buy 1", "cheatreset");
		Assert.Equal("Lv:1", m_scene.LevelText.text);
		Assert.Empty(Scene.Live<BallController>());
		Assert.Equal("0 ", m_scene.GoldText.text);
	}

	[Fact]
	public void JumpNumberEndsOnTheExactNumberAndUnit()
	{
		Start();
		Text text = m_scene.EarnedGold;
		text.text = "1.23K";
		m_scene.Gameplay.StartCoroutine(m_scene.Gameplay.JumpNumber(text));
		// The stub's StartCoroutine runs the routine to its end, so its final text can be checked
		// right away.
		Assert.Equal("1.23K", text.text);
	}
}
