/*
 * Runs the core loop of an idle ball game. Start reads two CSV sheets of ball and shape stats,
 * restores progress from PlayerPrefs, builds a wave of shapes with SetLevel and launches every
 * owned ball. Taps raycast into shapes for click damage and briefly steer balls toward the tap
 * point; when no shape is active, Update raises the level and SetLevel builds the next wave. Gold,
 * exp, ball levels and booster timers are shared state: changes only mark the profile dirty, and
 * Update's forced SaveProfile writes them once per frame. Pausing or losing focus records a time,
 * and resuming offers gold for the time away, with Heyzap ads shown around some rewards.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BigNumbers;
using OnePF;
using UnityEngine.EventSystems;
using System;
using System.Text;
using UnityEngine.UI.Extensions;
using Heyzap;

public class Gameplay : MonoBehaviour
{
	/// <summary>
	/// Magnitude of the launch velocity that ThrowBall gives every new ball.
	/// </summary>
	public static float VAR_BALL_SPEED = 5.0f;
	/// <summary>
	/// Ball id that is granted through the rating flow instead of bought on first purchase; see
	/// OnBuyBall and the resume handlers.
	/// </summary>
	public static int FREE_BALL_INDEX = 6;

	/// <summary>
	/// Smoothed frame time: Update moves it a tenth of the way toward each new Time.deltaTime.
	/// </summary>
	float deltaTime = 0.0f;

	/// <summary>
	/// Damage of one tap: 20% of ball 0's Base DPS times its level. The Tapx10 booster multiplies
	/// it by 10 at hit time.
	/// </summary>
	BigNumber m_clickDamage;
	float m_clickRewardFactor;
	bool isPaused = false;
 	double lastOnlineTime = 0;
	/// <summary>
	/// Gold offered on the awake panel. It is set on resume and paid out and cleared by CollectGold
	/// or CollectGoldx2.
	/// </summary>
	BigNumber awakeGoldEarn = 0;
	[SerializeField] UnityEngine.UI.Text m_earnedGold;
	[SerializeField] GameObject m_awakePanel;
	[SerializeField] GameObject m_ratePanel;
    private bool waitForCollect = false;
	/// <summary>
	/// Set when the free ball is requested; the next resume grants that ball and clears the flag.
	/// </summary>
	private bool waitForRating = false;
	[SerializeField] GameObject tutorialHand;

	BigNumber m_baseDamage;

	[SerializeField] GameObjectPool m_activeBallPools;
	[SerializeField] GameObjectPool m_customShapePools;
	[SerializeField] Canvas m_mainCanvas;
	[SerializeField] RectTransform m_mapHolder;

	/// <summary>
	/// Tap point in the map holder's local space; SteerToShape bends balls toward it.
	/// </summary>
	Vector2 m_tapPos;
	/// <summary>
	/// Seconds of steering left. A tap sets it to 1.5 and Update counts it down.
	/// </summary>
	float m_steeringTime;

	/// <summary>
	/// One live ball per ball id. ThrowBall uses Dictionary.Add, which throws if the id is already
	/// present.
	/// </summary>
	Dictionary<int, BallController> m_activeBalls = new Dictionary<int, BallController>();
	List<CustomShape> m_activeShapes = new List<CustomShape>();
	/// <summary>
	/// Dirty flag between SaveProfile(false), which sets it, and SaveProfile(true), which writes
	/// and clears it.
	/// </summary>
	bool m_bHasChanged;

	CSVSheet m_ballSheet = new CSVSheet();
	CSVSheet m_shapeSheet = new CSVSheet();

	BigNumber m_playerGold;
	/// <summary>
	/// Level per ball id, with 0 meaning not owned. Ball id n reads its stats from sheet row n + 1,
	/// so the list holds NumberRow - 1 entries. Id 0 is the tap, not a physical ball.
	/// </summary>
	List<int> m_ownBalls = new List<int>();

	[SerializeField] public Text m_playerGoldText;
	[SerializeField] FloatBoosting m_floatBoosting;
	[SerializeField] ItemController m_itemController;

	/// <summary>
	/// Indexed by BoosterType. A value below zero means idle; Update counts a value down only while
	/// it is zero or more.
	/// </summary>
	float[] m_boosterCooldowns = new float[4];
	float[] m_boosterDurations = new float[4];

	int m_level;
	/// <summary>
	/// Lets the first SetLevel after loading keep the saved exp. Every later SetLevel resets exp to
	/// 0.
	/// </summary>
	bool hasLoadProfile = true;
	/// <summary>
	/// Sum of the hit points of the current wave. The exp bar shows m_exp against it, and offline
	/// gold scales with it.
	/// </summary>
	BigNumber m_requireExp = 0;
	[SerializeField] public Slider m_expFill;
	[SerializeField] public Text m_levelText;
	BigNumber m_exp;

	static Gameplay s_instance;
	/// <summary>
	/// Finds the scene's Gameplay on first use and caches it.
	/// </summary>
	public static Gameplay Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = GameObject.FindObjectOfType<Gameplay>();
			}
			return s_instance;
		}
	}

	public bool isAmazon = false;
	NativeShare nativeShare;

	bool didGetBanner = false;

	void Awake() {
		nativeShare = FindObjectOfType<NativeShare>();
	}

	/// <summary>
	/// Shares a screenshot with a message that holds the saved level and a store link chosen by
	/// isAmazon.
	/// </summary>
	public void Share() {
		int level = PlayerPrefs.GetInt("Level");
         
		string link = string.Empty;
		if(!isAmazon)
		{
			link = "https://play.google.com/store/apps/details?id=com.norvazo.polly.vortex.idleball";
		}else{
			link = "http://www.amazon.com/gp/mas/dl/android?p=com.norvazo.polly.vortex.idleball";
		}

		string sharemsg = "Playing IdleBall. It is interesting. My best level is "+level+". Can you beat my level? Get IdleBall here "+link;

		nativeShare.ShareScreenshotWithText (sharemsg, "IdleBall.png");
	}

	IEnumerator OpenFacebookPage() {
		Application.OpenURL("fb://page/100000000000000");
		yield return new WaitForSeconds (1f);
	}

	public void OpenNorvaZoFacebookPage(){
		StartCoroutine (OpenFacebookPage ());
	}

	/// <summary>
	/// The interstitial is requested before paying. Clearing awakeGoldEarn means a second press
	/// pays nothing.
	/// </summary>
	public void CollectGold() {
		ShowInterstitialAD();
		GainGold(awakeGoldEarn);
		awakeGoldEarn = 0;
		waitForCollect = IsNoAdsInAppPurchased() != true;
		m_awakePanel.SetActive(false);
	}

	/// <summary>
	/// The doubled gold is paid whether or not a video was available. adShown only decides whether
	/// the next resume is treated as the return from that ad.
	/// </summary>
	public void CollectGoldx2() {
		bool adShown = showVideoAds ();
		GainGold(awakeGoldEarn * 2);
		awakeGoldEarn = 0;
		waitForCollect = adShown;
		m_awakePanel.SetActive(false);
	}

	/// <summary>
	/// The slider takes 0–1, so the percent from BigNumber.Percent is divided by 100. The profile
	/// is only marked dirty here.
	/// </summary>
	public void GainExp(BigNumber exp)
	{
		m_exp += exp;
		
		float percent = BigNumber.Percent(m_exp, m_requireExp);
		m_expFill.value = percent / 100;
		SaveProfile();
	}

	/// <summary>
	/// The new total is shown at once, but it is written to PlayerPrefs only on Update's next
	/// forced save.
	/// </summary>
	public void GainGold(BigNumber v)
	{
		PlayerGold += v;
		m_playerGoldText.text = PlayerGold.ToString();
		SaveProfile();
	}

	/// <summary>
	/// Ids beyond the list count as not owned and give level 0.
	/// </summary>
	public int GetBallLevel(int ballId)
	{
		if (ballId >= m_ownBalls.Count)
		{
			return 0;
		}
		return m_ownBalls[ballId];
	}

	public void GoToStore(){
		if (!isAmazon) {
			Application.OpenURL ("market://details?id=com.norvazo.polly.vortex.idleball");
		} else {
			Application.OpenURL ("amzn://apps/android?p=com.norvazo.polly.vortex.idleball");
		}
	}

	public void HideRatePopup()
	{
		m_ratePanel.gameObject.SetActive(false);
	}

	/// <summary>
	/// True only while time remains. An idle timer at -1, or one that has counted just below zero,
	/// reads as inactive.
	/// </summary>
	public bool IsActiveBooster(BoosterType type)
	{
		return m_boosterDurations[(int)type] > 0;
	}

	/// <summary>
	/// The list is appended to without being cleared, so it must be empty before this runs. Saved
	/// big numbers are strings and are converted back to BigNumber on assignment.
	/// </summary>
	public void LoadProfile()
	{
		PlayerGold = PlayerPrefs.GetString("PlayerGold", "0");
		
		m_level = PlayerPrefs.GetInt("Level", 1);
		m_exp = PlayerPrefs.GetString("PlayerExp", "0");
		JArray arr = JArray.Parse(PlayerPrefs.GetString("OwnBalls", "[]"));
		// Saved ball levels are kept only if their count matches the sheet. Otherwise every ball
		// resets to 0, and the tap (id 0) is set to level 1.
		if (arr.Count() == m_ballSheet.NumberRow - 1)
		{
			for (int i=0; i<arr.Count(); ++i)
			{
				m_ownBalls.Add((int)arr[i]);
			}
		}
		else
		{
			for (int i=1; i<m_ballSheet.NumberRow; ++i)
			{
				m_ownBalls.Add(0);
			}
			m_ownBalls[0] = 1;
		}

		JArray arrCooldowns = JArray.Parse(PlayerPrefs.GetString("BoosterCooldowns", "[]"));
		if (arrCooldowns.Count() == m_boosterDurations.Length)
		{
			for (int i=0; i<m_boosterCooldowns.Length; ++i)
			{
				m_boosterCooldowns[i] = (float)arrCooldowns[i];
			}
		}
		else
		{
			for (int i=0; i<m_boosterCooldowns.Length; ++i)
			{
				m_boosterCooldowns[i] = -1;
			}
		}


		JArray arrDurations = JArray.Parse(PlayerPrefs.GetString("BoosterDurations", "[]"));
		if (arrDurations.Count() == m_boosterDurations.Length)
		{
			for (int i=0; i<m_boosterDurations.Length; ++i)
			{
				m_boosterDurations[i] = (float)arrDurations[i];
			}
		}
		else
		{
			for (int i=0; i<m_boosterDurations.Length; ++i)
			{
				m_boosterDurations[i] = -1;
			}
		}
	}

	/// <summary>
	/// Converts a screen point into the main canvas's local coordinates, using the canvas camera.
	/// </summary>
	public Vector2 MouseToCanvasPos(Vector2 mousePos) {
		Vector2 pos;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(m_mainCanvas.transform as RectTransform, mousePos, m_mainCanvas.worldCamera, out pos);
		return pos;
	}

	public void OnActiveBooster(BoosterType type)
	{
		// The booster is granted whether or not a video was shown.
		showVideoAds();

		// This adds to whatever time remains, so activating a running booster again extends it
		// rather than restarting it. An idle timer (below zero) counts from zero.
		m_boosterDurations[(int)type] = Math.Max(m_boosterDurations[(int)type], 0) + GameDefines.BOOSTER_DURATIONS[(int)type];
		m_boosterCooldowns[(int)type] = Math.Max(m_boosterCooldowns[(int)type], 0) + GameDefines.BOOSTER_COOLDOWNS[(int)type];
		SaveProfile();
	}

	/// <summary>
	/// Losing focus opens the awake panel with the amount hidden and records the time. Regaining
	/// focus either completes the rating flow or fills in the offline reward.
	/// </summary>
	void OnApplicationFocus (bool hasFocus) {
		isPaused = !hasFocus;
	 
        if (isPaused) {
			m_awakePanel.SetActive(true);
			m_earnedGold.gameObject.SetActive(false);
            lastOnlineTime = Time.realtimeSinceStartup;
        } else {
			// A resume while a rating is pending grants the free ball at level 1 and throws it, at
			// no gold cost.
			if (waitForRating) {
				m_ownBalls[FREE_BALL_INDEX] = 1;
                ThrowBall(FREE_BALL_INDEX);
				m_itemController.GetItemEntry(FREE_BALL_INDEX).UpdateLevelInfo(1);
				SaveProfile();
				waitForRating = false;
				m_ratePanel.SetActive(false);
			} else if (m_awakePanel.activeSelf == true) {
				// Offline gold is 10 plus a thousandth of the wave's required exp per second away.
				// For example, 12000 required exp and 60 s away give 12 × 60 + 10 = 730.
				double awaketime = Time.realtimeSinceStartup - lastOnlineTime;
				BigNumber expPerSec = m_requireExp/1000;
				BigNumber number = 10 + expPerSec * awaketime;
				// CollectGold and CollectGoldx2 set this when they show an ad. The next resume then
				// only closes the panel that the pause reopened, instead of offering another
				// reward.
				if (waitForCollect) {
					m_awakePanel.SetActive(false);
					waitForCollect = false;
				} else {
					awakeGoldEarn = number;
					m_earnedGold.gameObject.SetActive(true);
					m_earnedGold.text = number.ToString();
					StartCoroutine(JumpNumber(m_earnedGold));
				}
			}
       }
	}

	/// <summary>
	/// Raises the application  pause event.
	/// </summary>
	/// <param name="pauseStatus">If set to <c>true</c> pause status.</param>
	void OnApplicationPause(bool pauseStatus) {
       	isPaused = pauseStatus;
       
        if (isPaused) {
			m_awakePanel.SetActive(true);
			m_earnedGold.gameObject.SetActive(false);
            lastOnlineTime = Time.realtimeSinceStartup;
        } else  {
			if (waitForRating) {
				m_ownBalls[FREE_BALL_INDEX] = 1;
                ThrowBall(FREE_BALL_INDEX);
				m_itemController.GetItemEntry(FREE_BALL_INDEX).UpdateLevelInfo(1);
				SaveProfile();
				waitForRating = false;
				m_ratePanel.SetActive(false);
			} else if (m_awakePanel.activeSelf == true) {
				double awaketime = Time.realtimeSinceStartup - lastOnlineTime;
				BigNumber expPerSec = m_requireExp/1000;
				BigNumber number = 10 + expPerSec * awaketime;
				if (waitForCollect) {
					m_awakePanel.SetActive(false);
					waitForCollect = false;
				} else {
					awakeGoldEarn = number;
					m_earnedGold.gameObject.SetActive(true);
					m_earnedGold.text = number.ToString();
					StartCoroutine(JumpNumber(m_earnedGold));
				}
			}
       }
    }

    /// <summary>
    /// Counts the shown value up from zero over 100 frames. The last character is kept as a suffix
    /// and the rest is parsed as a double; double.Parse throws if that remainder is not numeric.
    /// The final step sets the exact end value, so the sum of the 99 increments is not what remains
    /// on screen.
    /// </summary>
    public IEnumerator JumpNumber(Text textObject)
    {
        string text = textObject.text;
        string lastWord = text.Substring(text.Length-1);
        text = text.Substring(0,text.Length-1);
        double end = double.Parse(text);
        double result = 0;
        var delta = end/100;
        for(int i = 0;i < 99; i++){
            result += delta;
            textObject.text = Math.Round(result, 2)+lastWord;
            yield return 1;
        }
        result = end;
        textObject.text = Math.Round(result, 2)+lastWord;
    }


    /// <summary>
    /// Returns true when a level was bought. Id 0 raises tap damage, an owned ball raises its
    /// controller's damage, and an unowned ball is thrown at level 1. The unowned free ball opens
    /// the rate panel and returns false instead.
    /// </summary>
    public bool OnBuyBall(int ballId, BigNumber price)
	{
		// The free ball passes this check without paying until it is on the field.
		if ((ballId != FREE_BALL_INDEX || m_activeBalls.ContainsKey(ballId)) && !UseGold(price))
		{
			return false;
		}

		if (ballId > 0)
		{
			BallController ballController = null;
			if (m_activeBalls.ContainsKey(ballId))
			{
				ballController = m_activeBalls[ballId];
				m_ownBalls[ballId]+=1;
				// Damage is the sheet's Base DPS with commas removed, times the new level. For
				// example, "1,000" at level 3 gives 3000.
				BigNumber baseDamage = m_ballSheet.GetValue(ballId + 1, "Base DPS").Replace(",", string.Empty);
				float rewardFactor = 1.0f;
				float.TryParse(m_ballSheet.GetValue(ballId + 1, "Rewards Factor"), out rewardFactor);
				baseDamage *= m_ownBalls[ballId];
				ballController.SetInfo(baseDamage, rewardFactor);
			}
			else
			{
				if (ballId == FREE_BALL_INDEX) {
					m_ratePanel.SetActive(true);
					waitForRating = true;
					return false;
				} else {
					m_ownBalls[ballId] = 1;
                ThrowBall(ballId);
				}
			}
		}
		else
		{
			// Id 0 has no ball object. Its level sets tap damage: Base DPS 10 at level 4 gives 40
			// × 0.2 = 8.
			m_ownBalls[ballId]+=1;
			BigNumber baseDamage = (BigNumber)m_ballSheet.GetValue(ballId + 1, "Base DPS").Replace(",", string.Empty) * m_ownBalls[ballId];
			m_clickDamage = baseDamage * 0.2f;
		}

		// Refreshes the shop entry with the level just bought.
		m_itemController.GetItemEntry(ballId).UpdateLevelInfo(Gameplay.Instance.GetBallLevel(ballId));
		SaveProfile();
		return true;
	}

	public void OnCheatMultipleGold()
	{
		// Adds the current gold plus 100, so 50 gold becomes 200.
		GainGold(PlayerGold + 100);
	}

	/// <summary>
	/// Returns to a fresh level 1 in memory. Pools and the ball lookup are both cleared, so no
	/// stale id blocks a later ThrowBall.
	/// </summary>
	public void OnCheatReset()
	{
		ResetProfile();

		m_activeBallPools.ClearAll();
		m_customShapePools.ClearAll();
		m_activeShapes.Clear();
		m_activeBalls.Clear();

		m_playerGoldText.text = PlayerGold.ToString();
		m_itemController.Load(m_ballSheet);
		SetLevel();
	}


	/// <summary>
	/// Only cooldowns are reset; running durations keep counting.
	/// </summary>
	public void OnCheatResetSkill()
	{
		for (int i=0; i<m_boosterDurations.Length; ++i)
		{
			m_boosterCooldowns[i] = -1;
		}
	}

	void OnGUI()
	{
	}

	/// <summary>
	/// Handles the same tap as Update's mouse branch, but without the explosion effect or the
	/// UIPolygon check.
	/// </summary>
	public void OnPointerDownDelegate(BaseEventData data)
	{
		print("xzz  == OnPointerDownDelegate");
		
		Vector2 newPos = MouseToCanvasPos(Input.mousePosition);
	
		m_steeringTime = 1.5f;

		// Offsets by the map holder's position so the tap is in the holder's space.
		m_tapPos = newPos - new Vector2(m_mapHolder.localPosition.x, m_mapHolder.localPosition.y);

		// A 2D raycast along the camera ray finds the collider under the tap.
		var ray = Camera.main.ScreenPointToRay (Input.mousePosition);  
        RaycastHit2D hit = Physics2D.Raycast (ray.origin, ray.direction);
        if (hit.collider != null) {
            CustomShape customShape = hit.collider.gameObject.GetComponent<CustomShape>();
            if (customShape != null) {
				tutorialHand.SetActive(false);
                customShape.Hit(m_clickDamage * (IsActiveBooster(BoosterType.Tapx10) ? 10:1), m_clickRewardFactor);
            }
        }
	}


	/// <summary>
	/// Changes in-memory state only. Nothing reaches PlayerPrefs until the profile is marked dirty
	/// and force-saved.
	/// </summary>
	void ResetProfile()
	{
		PlayerGold = 0;

		m_level = 1;
		m_ownBalls.Clear();
		for (int i=1; i<m_ballSheet.NumberRow; ++i)
		{
			m_ownBalls.Add(0);
		}

		for (int i=0; i<m_boosterDurations.Length; ++i)
		{
			m_boosterDurations[i] = -1;
			m_boosterCooldowns[i] = -1;
		}

		m_ownBalls[0] = 1;
	}

	/// <summary>
	/// Without bForce it only marks the profile dirty. With bForce it writes only if something
	/// changed. Update forces a save every frame, so there is at most one write per frame.
	/// </summary>
	public void SaveProfile(bool bForce = false)
	{
		if (bForce)
		{
			if (!m_bHasChanged)
			{
				return;
			}
			m_bHasChanged = false;
		}
		else{
			m_bHasChanged = true;
			return;
		}

		// ToExpString gives the string form that LoadProfile converts back into BigNumber.
		PlayerPrefs.SetString("PlayerGold", PlayerGold.ToExpString());
		
		PlayerPrefs.SetInt("Level", m_level);
		PlayerPrefs.SetString("PlayerExp", m_exp.ToExpString());

		JArray arr = new JArray();
		for (int i=0; i<m_ownBalls.Count; ++i)
		{
			arr.Add(m_ownBalls[i]);
		}
		PlayerPrefs.SetString("OwnBalls", arr.ToString());


		JArray arrCooldowns = new JArray();
		for (int i=0; i<m_boosterCooldowns.Length; ++i)
		{
			arrCooldowns.Add(m_boosterCooldowns[i]);
		}
		PlayerPrefs.SetString("BoosterCooldowns", arrCooldowns.ToString());


		JArray arrDurations = new JArray();
		for (int i=0; i<m_boosterDurations.Length; ++i)
		{
			arrDurations.Add(m_boosterDurations[i]);
		}
		PlayerPrefs.SetString("BoosterDurations", arrDurations.ToString());
	}


	/// <summary>
	/// Hands out the live array itself, so callers read and change the running timers directly.
	/// </summary>
	public float[] boosterDurations
	{
		get { return m_boosterDurations; }
		set { m_boosterDurations = value;}
	}

	public float[] boosterCooldowns
	{
		get { return m_boosterCooldowns; }
		set { m_boosterCooldowns = value;}
	}

	public BigNumber PlayerGold
	{
		get { return m_playerGold; }
		set { m_playerGold = value; }
	}

	/// <summary>
	/// Builds the wave for m_level from that row of the shape sheet. Random.Range with an int upper
	/// bound excludes it, so the wave has 10, 11 or 12 shapes, each worth the row's hit points.
	/// Eleven shapes of 500 make m_requireExp 5500.
	/// </summary>
	void SetLevel()
	{
		m_levelText.text = "Lv:"+m_level;
		List<Vector2> startPositions = new List<Vector2>();
		var size = new Vector2(540, 540);
		int row = 4;
		int randomCount = UnityEngine.Random.Range(10, 13);
		// Cells are indexed up to row × row − 1, so this must yield at least 16 positions across
		// the 540×540 area.
		Utils.GetStartPositions(row, size.x, size.y, ref startPositions);

		string hitPoint = m_shapeSheet.GetValue(m_level, "Monster Hit Points").Replace(",", string.Empty);
		string reward = m_shapeSheet.GetValue(m_level, "Rewards").Replace(",", string.Empty);

		m_customShapePools.ClearAll();
		m_activeShapes.Clear();

		if (hasLoadProfile) {
			hasLoadProfile = false;
		}else{
			m_exp = 0;
		}
		m_requireExp = 0;
		int[] arr = new int[row * row];
		// init arr
		for (int i = 0; i < arr.Length; ++i)
		{
			arr[i] = i;
		}

		// shuffle arr
		for (int i = 0; i < arr.Length * 2; ++i)
		{
			int m = UnityEngine.Random.Range(0, arr.Length);
			int n = UnityEngine.Random.Range(0, arr.Length);
			int temp = arr[m];
			arr[m] = arr[n];
			arr[n] = temp;
		}

		CustomShape firstShape = null ;

		for (int i=0; i<randomCount; ++i)
		{
			CustomShape customShape = m_customShapePools.New<CustomShape>();
			customShape.GetComponent<RectTransform>().anchoredPosition = -size / 2f + startPositions[arr[i]];
			customShape.gameObject.name = "CustomShape"+i;
			customShape.SetInfo(hitPoint, reward);

			m_requireExp += hitPoint;
			if (i == 0){
				firstShape = customShape;
			}
			m_activeShapes.Add(customShape);
			// Shapes start nearly invisible; ActiveMonster scales them to full size one by one.
			customShape.transform.localScale = new Vector3(0.01f,0.01f,0.01f);
		}

		// On a fresh first level the tutorial hand is placed over the first shape but kept hidden
		// until ActiveMonster reveals it.
		if (m_level == 1 && m_exp == 0) {
			Vector2 firstTarget = firstShape.GetComponent<RectTransform>().position;
			tutorialHand.GetComponent<RectTransform>().position = firstTarget;
			tutorialHand.SetActive(false);
		}

		// GainExp(0) redraws the exp bar against the new required total.
		GainExp(0);
		SaveProfile();

		StartCoroutine (ActiveMonster ());
	}

	/// <summary>
	/// Pops the shapes in at 0.06 s intervals. After the last one it shows the banner, unless
	/// didGetBanner is set, and on a fresh first level it reveals the tutorial hand.
	/// </summary>
	IEnumerator ActiveMonster() {
		for (int i = 0; i < m_activeShapes.Count; ++i) {
			yield return new WaitForSeconds (0.06f);
			m_activeShapes [i].transform.localScale = new Vector3 (1, 1, 1);
			if (i == (m_activeShapes.Count - 1)) {
				//last Monster add banner
				if (didGetBanner == false) {
					yield return new WaitForSeconds (0.7f);
					HeyzapAd ();
				}

				//last Monster add tip hand
				if (m_level == 1 && m_exp == 0) {
					yield return new WaitForSeconds (0.7f);
					tutorialHand.SetActive (true);
				}
			}
		}
	}

	public void OnScriptControll(BaseEventData arg0)
	{
		print("Test Click");
	}

	/// <summary>
	/// The order matters. The sheets must load before LoadProfile sizes m_ownBalls from them, and
	/// LoadProfile must run before SetLevel and ThrowBall read the restored state.
	/// </summary>
	void Start()
	{
		StartHeyzapAd();

		m_ballSheet.LoadResource("IdleShape - Balls");
		m_shapeSheet.LoadResource("IdleShape - Shapes");

		for (int i=0; i<m_boosterDurations.Length; ++i)
		{
			m_boosterDurations[i] = -1;
		}
		LoadProfile();
		SetLevel();
		m_itemController.Load(m_ballSheet);
		// Starts at 1 because id 0 is the tap, not a ball.
		for (int i=1; i<m_ownBalls.Count; ++i)
		{
			if (m_ownBalls[i] > 0)
			{
				ThrowBall(i);
			}
		}

		m_baseDamage = m_ballSheet.GetValue(1, "Base DPS").Replace(",", string.Empty);

		m_clickRewardFactor = 1.0f;
		float.TryParse(m_ballSheet.GetValue(1, "Rewards Factor"), out m_clickRewardFactor);
		m_clickDamage = m_baseDamage * m_ownBalls[0];
		m_clickDamage *= 0.2f;

		m_playerGoldText.text = PlayerGold.ToString();
	}

	/// <summary>
	/// While steering time remains, returns a unit direction toward the tap. It returns vel
	/// unchanged when time is up, when the ball is at the tap, or when the tap lies 0.45π–1.55π
	/// (81°–279°) off the heading. That window assumes Normalize puts angles in 0–2π. For example,
	/// a ball heading east with the tap due north (90°) keeps its course.
	/// </summary>
	public Vector2 SteerToShape(Vector2 pos, Vector2 vel)
	{
		if (m_steeringTime <= 0.0f)
		{
			return vel;
		}

		Angle curAngle = Mathf.Atan2(vel.y, vel.x);
		Vector2 centralVel = m_tapPos - pos;
		float centralDis = centralVel.magnitude;
		if (centralDis <= 0.00001f)
		{
			return vel;
		}
		Angle centralAngle = Mathf.Atan2(centralVel.y, centralVel.x) - curAngle;
		centralAngle.Normalize();
		if (centralAngle >= Mathf.PI * 0.45f && centralAngle <= Mathf.PI * 1.55f)
		{
			return vel;
		}
		return centralVel / centralDis;
	}

	/// <summary>
	/// Launches a ball from x in −200..199 at y −200, at a random angle of 0–179° (upward). Its
	/// damage is Base DPS times its level, so m_ownBalls[ballId] must be set before the call.
	/// </summary>
	void ThrowBall(int ballId)
	{
		BallController ball = m_activeBallPools.NewBall<BallController>(ballId);
		ball.rectTransform.anchoredPosition = new Vector2(UnityEngine.Random.Range(-200, 200), -200);

		Angle angle = Angle.FromDeg(UnityEngine.Random.Range(0, 180));
		ball.rigidbody2D.velocity = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * VAR_BALL_SPEED;

		m_activeBalls.Add(ballId, ball);

		BigNumber baseDamage = m_ballSheet.GetValue(ballId + 1, "Base DPS").Replace(",", string.Empty);
		float rewardFactor = 1.0f;
		float.TryParse(m_ballSheet.GetValue(ballId + 1, "Rewards Factor"), out rewardFactor);
		baseDamage *= m_ownBalls[ballId];
		ball.SetInfo(baseDamage, rewardFactor);
	}

	/// <summary>
	/// An empty shape list also counts as all dead, so the level rises whenever no shape is active.
	/// </summary>
	void Update()
	{
		bool bAllDead = true;
		for (int i=0; i<m_activeShapes.Count; ++i)
		{
			if (m_activeShapes[i].gameObject.activeSelf)
			{
				bAllDead = false;
				break;
			}
		}
		if (bAllDead)
		{
			m_level+=1;
			SetLevel();
		}

		if (m_steeringTime >= 0f)
		{
			m_steeringTime -= Time.deltaTime;
		}

		// Timers stop once they drop below zero, which keeps idle values negative.
		for (int i=0; i<m_boosterDurations.Length; ++i)
		{
			if (m_boosterDurations[i] >= 0)
			{
				m_boosterDurations[i] -= Time.deltaTime;
			}

			if (m_boosterCooldowns[i] >= 0)
			{
				m_boosterCooldowns[i] -= Time.deltaTime;
			}
		}

		SaveProfile(true);
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;

		// A tap on a shape that has a UIPolygon spawns an explosion in that polygon's color, then
		// applies tap damage if it is a CustomShape.
		if(Input.GetMouseButtonDown(0)){
			Vector2 newPos = MouseToCanvasPos(Input.mousePosition);
			
			m_steeringTime = 1.5f;

			m_tapPos = newPos - new Vector2(m_mapHolder.localPosition.x, m_mapHolder.localPosition.y);

			var ray = Camera.main.ScreenPointToRay (Input.mousePosition);  
			RaycastHit2D hit = Physics2D.Raycast (ray.origin, ray.direction);

			if (hit.collider != null && hit.collider.gameObject.GetComponent<UIPolygon>() != null) {	
				SpecialEffectsScript.MakeExplosion( hit.collider.transform.position, hit.collider.gameObject.GetComponent<UIPolygon>().color);
			
				CustomShape customShape = hit.collider.gameObject.GetComponent<CustomShape> ();
				if (customShape != null) {
					tutorialHand.SetActive(false);
					customShape.Hit (m_clickDamage * (IsActiveBooster (BoosterType.Tapx10) ? 10 : 1), m_clickRewardFactor);
				}
			}
		}
	}

	/// <summary>
	/// Rejects only when gold is strictly less than the price, so an exact amount is accepted. It
	/// does not mark the profile dirty; callers do that.
	/// </summary>
	public bool UseGold(BigNumber v)
	{
		if (PlayerGold < v)
		{
			return false;
		}
		PlayerGold -= v;

		m_playerGoldText.text = PlayerGold.ToString();
		return true;
	}

	/// <summary>
	/// Stores the purchase flag and removes the banner.
	/// </summary>
	public void NoAds(){
		PlayerPrefs.SetInt("NoAdsInAppBought",1);

		Heyzap.HZBannerAd.Destroy ();
	}

	/// <summary>
	/// When isHavaADSVersion is false this always reports purchased, which skips every ad.
	/// Otherwise a missing flag reads as 0, meaning not purchased.
	/// </summary>
	public bool IsNoAdsInAppPurchased()
	{
		if (isHavaADSVersion) {
			if (PlayerPrefs.GetInt ("NoAdsInAppBought") == 0) {
					return false;
			}
			else{
				return true;
			}
		}else{
			return true;
		}
	}

	public bool isHavaADSVersion = false;

 // Advertisement
	static HZInterstitialAd.AdDisplayListener ph;

	/// <summary>
	/// Shows an interstitial unless ads are off.
	/// </summary>
	public void ShowInterstitialAD()
	{
		
		if(IsNoAdsInAppPurchased() != true){
			HZInterstitialAd.AdDisplayListener listener = new HZInterstitialAd.AdDisplayListener(

				(string adState, string adTag) => {
				if ( adState.Equals("show") )
				{
				}
				if ( adState.Equals("hide") )
				{
				}
				if ( adState.Equals("click") )
				{
				}
				if ( adState.Equals("failed") )
				{
				}
				if ( adState.Equals("available") )
				{
                }
                if (adState.Equals("fetch_failed"))
                {
                }

                if (adState.Equals("audio_starting"))
                {
                }

                if (adState.Equals("audio_finished"))
                {
                }

            }
            );
		HZInterstitialAd.Show();
		}else{
		}
	}

	/// <summary>
	/// Returns true only when a rewarded video was available and shown. Callers use this to know
	/// whether the app is about to lose focus to an ad.
	/// </summary>
	bool showVideoAds(){
		if(IsNoAdsInAppPurchased() != true){
			if (HZIncentivizedAd.IsAvailable())
			{
				HZIncentivizedAd.Show();
				return true;
			}
		}else{
		}
		return false;
	}

	/// <summary>
	/// Shows a banner at the bottom unless ads are off.
	/// </summary>
	public void HeyzapAd(){
		if(IsNoAdsInAppPurchased() != true){
			string banner_position = "bottom";
			HZBannerShowOptions showOptions = new HZBannerShowOptions();
			showOptions.Position = banner_position;
			HZBannerAd.ShowWithOptions(showOptions);
		}
	}

	/// <summary>
	/// Starts the ad SDK and prefetches a rewarded video, so that showVideoAds can find one
	/// available later.
	/// </summary>
	public void StartHeyzapAd () {
		HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);
		HZIncentivizedAd.Fetch();
		didGetBanner = false;
		}
// Advertisement	

}
