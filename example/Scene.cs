/*
 * Builds in code the objects that the game's scene would hold: a camera, a canvas, inactive
 * prefabs with pools that copy them, and a Gameplay whose private fields are filled by reflection.
 * The constructor first clears GameObject.All and Gameplay's static s_instance field, so each
 * Scene starts alone. It ends by sending Awake and then Start to every active object. Afterwards
 * the host uses Frame, Send and Live to move time, deliver messages and find objects, and Show
 * prints the state as text.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

// Does the engine's part: builds what the game's scene holds, wires it as the loader would and
// sends the engine's messages.
public class Scene
{
	public Gameplay Gameplay;
	public Text GoldText;
	public Text LevelText;
	public Text EarnedGold;
	public Slider ExpFill;
	public GameObject AwakePanel;
	public GameObject RatePanel;
	public GameObject TutorialHand;
	public ItemController Items;
	public FloatBoosting Boosting;

	public Scene()
	{
		GameObject.All.Clear();
		typeof(Gameplay).GetField("s_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		// Each Frame advances the clock by this step, so 50 frames make one second.
		Time.deltaTime = 0.02f;
		Input.mouseButtonDown = false;

		new GameObject("Main Camera").AddComponent<Camera>();
		Canvas canvas = new GameObject("Canvas").AddComponent<Canvas>();
		canvas.worldCamera = Camera.main;
		new GameObject("Share").AddComponent<NativeShare>();

		CSVSheet balls = new CSVSheet();
		balls.LoadResource("IdleShape - Balls");
		// Row 0 of the sheet is the header, so a sheet of 9 lines gives 8 prefabs, Ball0 to Ball7.
		GameObject[] ballPrefabs = new GameObject[balls.NumberRow - 1];
		for (int i = 0; i < ballPrefabs.Length; ++i)
		{
			// Prefabs stay inactive so that Send and Live skip them. Only the pooled copies, which
			// keep the prefab's name, take part.
			ballPrefabs[i] = Inactive("Ball" + i);
			ballPrefabs[i].AddComponent<Rigidbody2D>();
			ballPrefabs[i].AddComponent<CircleCollider2D>().radius = 15;
			ballPrefabs[i].AddComponent<BallController>();
		}
		GameObject shape = Inactive("CustomShape");
		shape.AddComponent<CustomShape>();
		shape.AddComponent<UIPolygon>().color = new Color { r = 1, a = 1 };
		shape.AddComponent<CircleCollider2D>().radius = 50;
		GameObject entry = Inactive("ItemEntry");
		entry.AddComponent<ItemEntry>();
		entry.AddComponent<Text>();
		GameObject piece = Inactive("Piece");
		piece.AddComponent<UIPolygon>();

		Set(new GameObject("Effects").AddComponent<SpecialEffectsScript>(), "m_piecePool", Pool(piece));
		Items = new GameObject("Shop").AddComponent<ItemController>();
		Set(Items, "m_entryPool", Pool(entry));
		Boosting = new GameObject("Boosters").AddComponent<FloatBoosting>();
		GoldText = new GameObject("Gold").AddComponent<Text>();
		LevelText = new GameObject("Level").AddComponent<Text>();
		EarnedGold = new GameObject("Earned Gold").AddComponent<Text>();
		ExpFill = new GameObject("Exp").AddComponent<Slider>();
		AwakePanel = Inactive("Awake Panel");
		RatePanel = Inactive("Rate Panel");
		TutorialHand = Inactive("Tutorial Hand");

		Gameplay = new GameObject("Gameplay").AddComponent<Gameplay>();
		Gameplay.isHavaADSVersion = true;
		// These fields are set before Awake and Start are sent, so Gameplay finds them wired from
		// its first message on.
		Set(Gameplay, "m_earnedGold", EarnedGold);
		Set(Gameplay, "m_awakePanel", AwakePanel);
		Set(Gameplay, "m_ratePanel", RatePanel);
		Set(Gameplay, "tutorialHand", TutorialHand);
		Set(Gameplay, "m_activeBallPools", Pool(ballPrefabs));
		Set(Gameplay, "m_customShapePools", Pool(shape));
		Set(Gameplay, "m_mainCanvas", canvas);
		Set(Gameplay, "m_mapHolder", new GameObject("Map").transform);
		Set(Gameplay, "m_playerGoldText", GoldText);
		Set(Gameplay, "m_floatBoosting", Boosting);
		Set(Gameplay, "m_itemController", Items);
		Set(Gameplay, "m_expFill", ExpFill);
		Set(Gameplay, "m_levelText", LevelText);

		Send("Awake");
		Send("Start");
	}

	public static void Send(string message, object value = null)
	{
		// ToArray copies the list, so objects created while a message is handled do not break the
		// loop, and they get no message in this pass.
		foreach (GameObject obj in GameObject.All.ToArray())
		{
			if (obj.activeSelf)
			{
				obj.SendMessage(message, value);
			}
		}
	}

	public void Frame()
	{
		Send("FixedUpdate");
		Send("Update");
		// The clock moves after both messages, so this frame's Update still sees the time from
		// before the step.
		Time.realtimeSinceStartup += Time.deltaTime;
	}

	public static GameObject[] Live<T>()
	{
		return GameObject.All.Where(o => o.activeSelf && o.GetComponent<T>() != null).ToArray();
	}

	public string Show()
	{
		string screen = LevelText.text + "  gold " + GoldText.text + "  exp " + ExpFill.value.ToString("0.00") + "\n  shapes:";
		foreach (GameObject obj in Live<CustomShape>())
		{
			screen += " " + obj.name.Substring("CustomShape".Length) + " " + Point(obj.transform.position);
		}
		screen += "\n  balls:";
		foreach (GameObject obj in Live<BallController>())
		{
			screen += " " + obj.name.Substring("Ball".Length) + " " + Point(obj.transform.position) + " moving " + Point(obj.GetComponent<Rigidbody2D>().velocity);
		}
		screen += "\n  shop:";
		foreach (GameObject obj in Live<ItemEntry>())
		{
			screen += " [" + obj.GetComponent<Text>().text + "]";
		}
		screen += "\n  boosters (s left / cooldown):";
		for (int i = 0; i < Gameplay.boosterDurations.Length; ++i)
		{
			// Casting the index prints the booster's name, for example 0 as Tapx10.
			screen += " " + (BoosterType)i + " " + Gameplay.boosterDurations[i].ToString("0.00") + " / " + Gameplay.boosterCooldowns[i].ToString("0.00");
		}
		if (AwakePanel.activeSelf)
		{
			// The earned amount is shown only when its own object is active, not merely when the
			// panel is.
			screen += "\n  awake panel" + (EarnedGold.gameObject.activeSelf ? ": earned " + EarnedGold.text : "");
		}
		if (RatePanel.activeSelf)
		{
			screen += "\n  rate panel";
		}
		if (TutorialHand.activeSelf)
		{
			screen += "\n  tutorial hand at " + Point(TutorialHand.transform.position);
		}
		return screen + "\n";
	}

	static string Point(Vector2 point)
	{
		return "(" + point.x + ", " + point.y + ")";
	}

	static GameObject Inactive(string name)
	{
		GameObject prefab = new GameObject(name);
		prefab.SetActive(false);
		return prefab;
	}

	static GameObjectPool Pool(params GameObject[] prefabs)
	{
		GameObjectPool pool = new GameObject("Pool").AddComponent<GameObjectPool>();
		// m_prefabs is private in GameObjectPool, so it is set by reflection, like a serialized
		// field.
		Set(pool, "m_prefabs", prefabs);
		return pool;
	}

	static void Set(object target, string field, object value)
	{
		// Looks on the runtime type for a public or non-public instance field. An unknown name
		// makes GetField return null, and SetValue then throws NullReferenceException.
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
	}
}
