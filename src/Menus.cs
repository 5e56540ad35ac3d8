using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using ChartboostSDK;
using Store;

/// <summary>
/// The game's menu and input manager. It sits on the Game object beside Game: it shows the popup
/// and the loading overlay, reads this frame's touches, fades the screen and sounds, holds the
/// tuning table and the player's name, signs and escapes what is sent to the server, and passes
/// purchases, ads, sharing and leaderboards on to their services.
/// </summary>
public class Menus : MonoBehaviour
{
	/// <summary>
	/// Scene references, wired like Game's.
	/// </summary>
	public GameObject LoadingScreen;
	public Text LoadingText;
	public Text LoadingMatchText;
	public Button LoadingExitButton;
	public Text PopupTitle;
	public Image PopupIcon;
	public Button PopupButton1;
	public Text PopupButton1Text;
	public Text PopupButton2Text;
	public Image ScreenFade;

	/// <summary>
	/// Static because Game reaches them through the type, and the first Game.Menu is a bare
	/// instance made before any scene object exists.
	/// </summary>
	public static GameObject LoadingMenu;
	public static Action PopupSingleCallback;
	public static List<CustomTouch> Touches = new List<CustomTouch>();

	static Dictionary<string, float> Tunes = new Dictionary<string, float>();
	static Vector3 LastMousePosition;

	Game game;
	Action<bool> PopupChoice;
	int PopupCount;

	// Every Awake runs before any Start, so the tuning defaults are in place when Game.Start reads them.
	public void Awake()
	{
		game = GetComponent(typeof(Game)) as Game;
		LoadingMenu = LoadingScreen;
		PopupButton1.onClick.AddListener(PopupNo);
		game.PopupButton2.onClick.AddListener(PopupYes);
		LoadingExitButton.onClick.AddListener(LoadingClose);
		Chartboost.didCompleteRewardedVideo += RewardedVideoCompleted;
		game.InitializeTune();
	}

	public void OnDestroy()
	{
		Chartboost.didCompleteRewardedVideo -= RewardedVideoCompleted;
	}

	// Tuning

	public static void TuneAdd(string key, float value)
	{
		Tunes[key] = value;
	}

	// An unregistered key gives 0.
	public static float Tune(string key)
	{
		float value;
		return Tunes.TryGetValue(key, out value) ? value : 0f;
	}

	// Server signing and escaping

	// The lowercase hex MD5 of the text's UTF-8 bytes; the server computes the same.
	public static string Hash(string text)
	{
		using (MD5 md5 = MD5.Create())
		{
			byte[] digest = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
			StringBuilder hex = new StringBuilder(digest.Length * 2);
			foreach (byte b in digest)
			{
				hex.Append(b.ToString("x2"));
			}
			return hex.ToString();
		}
	}

	// Percent-escapes everything but letters, digits, '_' and '.', so no reply separator
	// (: ; , ` ^ ~ -) can appear in a name. NUnEscapeURL reverses it.
	public static string NEscapeURL(string text)
	{
		return Uri.EscapeDataString(text).Replace("-", "%2D").Replace("~", "%7E");
	}

	public static string NUnEscapeURL(string text)
	{
		return Uri.UnescapeDataString(text);
	}

	// The player's name, kept in the save

	public static string PlayerName
	{
		get { return Saver.Get("PlayerName"); }
	}

	public static void SetPlayerName(string name)
	{
		Saver.Set("PlayerName", name);
		Saver.Save();
	}

	// Popup: text in Game's PopupMenu. A single popup closes on the speech bubble once its delay
	// has passed (Game.PopupSpeechBubblePressed), then PopupSingleCallback runs. A choice popup
	// closes on its buttons only: PopupButton1 answers false, PopupButton2 answers true.

	public void Popup(string text)
	{
		ShowPopup(string.Empty, text, null, null, null, null, null, 0f);
	}

	public void Popup(string text, float delay)
	{
		ShowPopup(string.Empty, text, null, null, null, null, null, delay);
	}

	public void Popup(string text, Action callback)
	{
		ShowPopup(string.Empty, text, null, null, null, callback, null, 0f);
	}

	public void Popup(string text, Action callback, float delay)
	{
		ShowPopup(string.Empty, text, null, null, null, callback, null, delay);
	}

	public void Popup(string text, Action<bool> callback)
	{
		ShowPopup(string.Empty, text, "No", "Yes", null, null, callback, 0f);
	}

	public void Popup(string text, Action<bool> callback, float delay)
	{
		ShowPopup(string.Empty, text, "No", "Yes", null, null, callback, delay);
	}

	public void Popup(string text, string no, string yes, Action<bool> callback, float delay)
	{
		ShowPopup(string.Empty, text, no, yes, null, null, callback, delay);
	}

	public void Popup(string title, string text, string no, string yes, Sprite icon, Action<bool> callback, float delay)
	{
		ShowPopup(title, text, no, yes, icon, null, callback, delay);
	}

	void ShowPopup(string title, string text, string no, string yes, Sprite icon, Action single, Action<bool> choice, float delay)
	{
		PopupCount++;
		PopupSingleCallback = single;
		PopupChoice = choice;
		game.PopupNameEntry.gameObject.SetActive(false);
		PopupTitle.text = title;
		game.PopupText.text = text;
		PopupIcon.sprite = icon;
		PopupIcon.gameObject.SetActive(icon != null);
		PopupButton1.gameObject.SetActive(choice != null);
		game.PopupButton2.gameObject.SetActive(choice != null);
		if (choice != null)
		{
			PopupButton1Text.text = no;
			PopupButton2Text.text = yes;
		}
		game.PopupExit.interactable = false;
		PopupButton1.interactable = false;
		game.PopupButton2.interactable = false;
		game.PopupMenu.SetActive(true);
		if (!Saver.GetBoolean("MuteIt"))
		{
			game.PopupSource.Play();
		}
		if (delay > 0f)
		{
			StartCoroutine(PopupDelay(PopupCount, delay));
		}
		else
		{
			PopupReady();
		}
	}

	IEnumerator PopupDelay(int count, float delay)
	{
		yield return new WaitForSeconds(delay);
		// A later popup has its own delay.
		if (count == PopupCount)
		{
			PopupReady();
		}
	}

	void PopupReady()
	{
		if (PopupChoice != null)
		{
			PopupButton1.interactable = true;
			game.PopupButton2.interactable = true;
		}
		else
		{
			game.PopupExit.interactable = true;
		}
	}

	public void PopupNo()
	{
		PopupAnswer(false);
	}

	public void PopupYes()
	{
		PopupAnswer(true);
	}

	// The popup closes before the answer runs, since the answer may open the next popup.
	void PopupAnswer(bool which)
	{
		Action<bool> choice = PopupChoice;
		PopupChoice = null;
		game.PopupMenu.SetActive(false);
		if (choice != null)
		{
			choice(which);
		}
	}

	// Loading overlay

	// Shows the overlay with no way out: the caller closes it when its work ends.
	public void LoadingDark(string text)
	{
		ShowLoading(text, false);
	}

	// Shows the overlay with an exit; closing it is how the caller learns of a cancel.
	public void LoadingExit(string text)
	{
		ShowLoading(text, true);
	}

	void ShowLoading(string text, bool exit)
	{
		LoadingText.text = text;
		LoadingMatchText.text = string.Empty;
		LoadingExitButton.gameObject.SetActive(exit);
		LoadingMenu.SetActive(true);
	}

	public void LoadingClose()
	{
		LoadingMenu.SetActive(false);
	}

	public void LoadingMatchTextSet(string text)
	{
		LoadingMatchText.text = text;
	}

	// Hides whatever Menus shows: the popup and the loading overlay.
	public void HideMenu()
	{
		game.PopupMenu.SetActive(false);
		LoadingMenu.SetActive(false);
	}

	// Input

	// The per-frame input hook at the top of Game.Update.
	public void CheckButtons()
	{
		Touches = ReadTouches();
	}

	// This frame's touches; with no touch on the screen, the mouse's left button counts as one.
	static List<CustomTouch> ReadTouches()
	{
		List<CustomTouch> touches = new List<CustomTouch>();
		if (Input.touchCount > 0)
		{
			for (int i = 0; i < Input.touchCount; i++)
			{
				Touch touch = Input.GetTouch(i);
				touches.Add(new CustomTouch { phase = touch.phase, position = touch.position });
			}
			return touches;
		}
		Vector3 mouse = Input.mousePosition;
		Vector2 position = new Vector2(mouse.x, mouse.y);
		if (Input.GetMouseButtonDown(0))
		{
			touches.Add(new CustomTouch { phase = TouchPhase.Began, position = position });
		}
		else if (Input.GetMouseButtonUp(0))
		{
			touches.Add(new CustomTouch { phase = TouchPhase.Ended, position = position });
		}
		else if (Input.GetMouseButton(0))
		{
			touches.Add(new CustomTouch { phase = mouse != LastMousePosition ? TouchPhase.Moved : TouchPhase.Stationary, position = position });
		}
		LastMousePosition = mouse;
		return touches;
	}

	public bool Began(CustomTouch touch)
	{
		return touch.phase == TouchPhase.Began;
	}

	public bool Moved(CustomTouch touch)
	{
		return touch.phase == TouchPhase.Moved;
	}

	public bool Stationary(CustomTouch touch)
	{
		return touch.phase == TouchPhase.Stationary;
	}

	// Each returns the typed text with only the characters its name allows.

	public string KeyboardLetNumSpace(string text)
	{
		return Keep(text, c => char.IsLetterOrDigit(c) || c == ' ');
	}

	public string KeyboardLetNum(string text)
	{
		return Keep(text, c => char.IsLetterOrDigit(c));
	}

	// A name: letters only, no spaces.
	public string KeyboardNameNoSpaces(string text)
	{
		return Keep(text, c => char.IsLetter(c));
	}

	static string Keep(string text, Func<char, bool> allowed)
	{
		StringBuilder kept = new StringBuilder(text.Length);
		foreach (char c in text)
		{
			if (allowed(c))
			{
				kept.Append(c);
			}
		}
		return kept.ToString();
	}

	// Fades: each moves its value toward the target by rate per second and ends there.

	public IEnumerator FadeLight(float alpha, float rate)
	{
		return FadeColor(alpha, Color.white, rate);
	}

	public IEnumerator FadeColor(float alpha, Color color, float rate)
	{
		Color current = new Color(color.r, color.g, color.b, ScreenFade.color.a);
		ScreenFade.color = current;
		while (current.a != alpha)
		{
			yield return null;
			current.a = Mathf.MoveTowards(current.a, alpha, rate * Time.deltaTime);
			ScreenFade.color = current;
		}
	}

	public IEnumerator FadeAudio(AudioSource source, float volume, float rate)
	{
		while (source.volume != volume)
		{
			yield return null;
			source.volume = Mathf.MoveTowards(source.volume, volume, rate * Time.deltaTime);
		}
	}

	// Store: answers come on a later frame, as a store's do, since callers set HoldTraderForIAP
	// right after Purchase returns.

	public static bool UnibillIsReady
	{
		get { return Billing.IsReady; }
	}

	public string PurchasableItemCost(string productId)
	{
		return Billing.Price(productId);
	}

	public void Purchase(string productId)
	{
		StartCoroutine(PurchaseAnswer(productId));
	}

	IEnumerator PurchaseAnswer(string productId)
	{
		yield return null;
		Billing.Purchase(productId, game.CompletePurchase, game.UnibillPurchaseFailed, game.UnibillPurchaseCancelled);
	}

	// Store pages and sharing

	static string AppStoreId
	{
		get { return "com.example." + App.SystemName.ToLower(); }
	}

	public static AndroidStorefronts AndroidStorefront()
	{
		return AndroidStorefronts.Google;
	}

	public static string GenerateGoogleLink(string appId)
	{
		return "https://play.example.com/store/apps/details?id=" + appId;
	}

	public static string GenerateAmazonLink(string appId)
	{
		return "https://amazon.example.com/gp/mas/dl/android?p=" + appId;
	}

	public static string GenerateAllLinks()
	{
		return "Google Play: " + GenerateGoogleLink(AppStoreId) + "\nAmazon: " + GenerateAmazonLink(AppStoreId) + "\n";
	}

	public void Rate()
	{
		Application.OpenURL(AndroidStorefront() == AndroidStorefronts.Google ? GenerateGoogleLink(AppStoreId) : GenerateAmazonLink(AppStoreId));
		game.StartCoroutine(game.RatedApp());
	}

	public static void SendEmail(string subject, string body)
	{
		Application.OpenURL("mailto:?subject=" + Uri.EscapeDataString(subject) + "&body=" + Uri.EscapeDataString(body));
	}

	public static void SendText(string text)
	{
		Application.OpenURL("sms:?body=" + Uri.EscapeDataString(text));
	}

	public void ShareTwitter(string text)
	{
		Application.OpenURL("https://twitter.com/intent/tweet?text=" + Uri.EscapeDataString(text));
	}

	public void ShareFacebook(string url)
	{
		Application.OpenURL("https://www.facebook.com/sharer/sharer.php?u=" + Uri.EscapeDataString(url));
	}

	// Achievements and leaderboards

	public void Achievement(string id, float progress)
	{
		Social.ReportProgress(id, progress, success => { });
	}

	// Counting boards: each call adds one to the saved count and reports it.
	public static void Score(string board)
	{
		int count = Saver.GetInt("Score" + board) + 1;
		Saver.Set("Score" + board, count);
		Saver.Save();
		Social.ReportScore(count, board, success => { });
	}

	public static void HighScore(string board, int score)
	{
		Social.ReportScore(score, board, success => { });
	}

	public void ShowLeaderboards()
	{
		Social.ShowLeaderboardUI();
	}

	public void ShowAchievements()
	{
		Social.ShowAchievementsUI();
	}

	// Ads

	public void FirstAd()
	{
		Chartboost.showInterstitial(CBLocation.Default);
	}

	public void MenuReturnAd()
	{
		Chartboost.showInterstitial(CBLocation.Default);
	}

	public void CacheEndAds()
	{
		Chartboost.cacheInterstitial(CBLocation.Default);
	}

	void RewardedVideoCompleted(CBLocation location, int reward)
	{
		game.CompletedRewardedVideo(reward);
	}
}
