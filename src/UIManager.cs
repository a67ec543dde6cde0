/*
 * Drives the game's screen-level UI through one Animator. Every dialog, fade and narrator line is
 * shown or hidden by setting a trigger from a hash computed once per instance. Button handlers
 * call GameManager, SceneDirector, SoundManager and the ads manager before or after setting those
 * triggers. Each time the death dialog opens, it decides which revival offers to show (a
 * once-a-day share kept in PlayerPrefs, or a ready ad) and lays them out to match. Narrator text
 * is queued first and then played one line per StartNarration call, and dialog-finished callbacks
 * complete work that click handlers start.
 */
using System;
using System.Collections.Generic;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; other classes reach the UI through it.
    /// </summary>
    public static UIManager instance = null;

    /// <summary>
    /// Trigger names must match the Animator Controller's parameters; hashing once avoids a string
    /// lookup on every SetTrigger.
    /// </summary>
    private int menuInHash = Animator.StringToHash("main_menu_in");
    private int menuOutHash = Animator.StringToHash("main_menu_out");
    private int gameWinInHash = Animator.StringToHash("game_win_in");
    private int gameWinOutHash = Animator.StringToHash("game_win_out");
    private int gameLooseInHash = Animator.StringToHash("game_loose_in");
    private int gameLooseOutHash = Animator.StringToHash("game_loose_out");
    private int gameEndInHash = Animator.StringToHash("game_end_in");
    private int gameEndOutHash = Animator.StringToHash("game_end_out");
    private int narratorSayHash = Animator.StringToHash("narrator_say");
    private int tutorialHash = Animator.StringToHash("swipe_tutorial");
    private int getLanternInHash = Animator.StringToHash("get_lantern_in");
    private int getLanternOutHash = Animator.StringToHash("get_lantern_out");
    private int backgroundInHash = Animator.StringToHash("background_in");
    private int backgroundOutHash = Animator.StringToHash("background_out");

    public Animator animator;

    public GameObject background;
    public GameObject menu;
    public GameObject narrator;

    public GameObject RechargeTitle;

    public RectTransform AdsButton;
    public RectTransform ShareButton;
    public RectTransform LooseDialog;

    public Animator tutorialAnimator;

    /// <summary>
    /// Set by OnResurrect and consumed by OnGameLoseMenuFinished, so the resurrect sound plays once
    /// after a revival and not after a plain restart.
    /// </summary>
    private bool isResurrect;

    /// <summary>
    /// FIFO queue of narrator lines; index 0 is shown next.
    /// </summary>
    private List<string> narratorSayList = new List<string>();

    /// <summary>
    /// Gathered once in Start and null before that, which UpdateChildrenColor tolerates.
    /// </summary>
    private UI.IRecolorable[] recolorableChilds;

    /// <summary>
    /// Ad readiness as sampled when the death dialog last opened.
    /// </summary>
    private bool adsPresent = false;

    /// <summary>
    /// Last requested fade direction, not whether the fade animation has finished.
    /// </summary>
    private bool isFaded = false;

    public delegate void ResurrectDelegate();
    public event ResurrectDelegate ResurrectEvent;

    /// <summary>
    /// Local calendar day as month/day/year text, compared by string equality, so the share offer
    /// returns when the local date changes.
    /// </summary>
    private string TheDate
    {
        get
        {
            DateTime day = DateTime.Now;
            return day.ToString("MM/dd/yyyy");
        }
    }

    /// <summary>
    /// Day of the last share click, kept across sessions.
    /// </summary>
    private string SavedShareDate
    {
        get { return PlayerPrefs.GetString(PrefsTags.SAVED_SHARE_DATA, ""); }
        set { PlayerPrefs.SetString(PrefsTags.SAVED_SHARE_DATA, value); }
    }

    void Awake()
    {
        // The first instance becomes the singleton; any later copy destroys its own GameObject.
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
        // Keeps the UI alive across scene loads so the static instance stays valid.
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        // GetComponentsInChildren skips inactive objects by default, so children that are inactive
        // at Start are never recoloured later.
        recolorableChilds = gameObject.GetComponentsInChildren<IRecolorable>();
        UpdateChildrenColor();
    }

    /// <summary>
    /// Pushes ColorManager's current colour to every cached child; call it again after the colour
    /// changes.
    /// </summary>
    public void UpdateChildrenColor()
    {
        Color currentColor = ColorManager.instance.GetCurrentColor();
        if (recolorableChilds != null && recolorableChilds.Length > 0)
        {
            foreach (var child in recolorableChilds)
            {
                child.ApplyColor(currentColor);
            }
        }

    }

    public void StartMainMenuAnim()
    {
        animator.SetTrigger(menuInHash);
    }

    /// <summary>
    /// Loads the game and sets the door and camera before the menu-out animation;
    /// GameManager.StartGame waits for OnMainMenuOutFinished.
    /// </summary>
    public void OnStartButtonClick()
    {
        SoundManager.instance.PlaySingle(AudioClipSfxEnum.Play);


        GameManager.instance.LoadGame();
        SceneDirector.instance.CloseDoor(false);
        SceneDirector.instance.EnableCameraFollowing();
        animator.SetTrigger(menuOutHash);

		GoogleAnalyticsV4.getInstance().LogEvent("Buttons", "Start", "button", 1);
	}

    /// <summary>
    /// Opens the death dialog after choosing which revival offers are available and positioning
    /// them.
    /// </summary>
    public void ShowGameOver()
    {
        SoundManager.instance.PlaySingle(AudioClipSfxEnum.DischargeText);

        bool isTitleVisible = true;
        adsPresent = UnityAdsManager.Instance.IsAdReadyToShow();
        // True when no share was recorded today, so the share offer is available once per local
        // day.
        bool shareAvailable = !SavedShareDate.Equals(TheDate);
        float dialogY = -150;
        float adsButtonX = -200;
        float shareButtonX = 200;

        // Neither offer: hide the title and move the dialog to y 0.
        if (!shareAvailable && !adsPresent)
        {
            dialogY = 0;
            isTitleVisible = false;
        }
        else if (shareAvailable && !adsPresent || !shareAvailable && adsPresent)
        {
            if (shareAvailable)
            {
                shareButtonX = 0;
            }
            if (adsPresent)
            {
                adsButtonX = 0;
            }
        }

        RechargeTitle.SetActive(isTitleVisible);
        AdsButton.gameObject.SetActive(adsPresent);
        ShareButton.gameObject.SetActive(shareAvailable);

        // Passing 9999 leaves that axis untouched, so the dialog changes only y and the buttons
        // change only x.
        ChangePosition(LooseDialog, 9999, dialogY);
        ChangePosition(ShareButton, shareButtonX, 9999);
        ChangePosition(AdsButton, adsButtonX, 9999);

        // Clearing a still-pending out trigger keeps it from closing the dialog right after it
        // opens.
        animator.ResetTrigger(gameLooseOutHash);
        animator.SetTrigger(gameLooseInHash);
    }

    /// <summary>
    /// Overwrites only the axes not passed as 9999; the sentinel means keep the current value, so
    /// 9999 itself can never be set as a position.
    /// </summary>
    void ChangePosition(RectTransform rt, float x, float y)
    {
        var lPos = rt.localPosition;
        if (x != 9999)
        {
            lPos.x = x;
        }
        if (y != 9999)
        {
            lPos.y = y;
        }
        rt.localPosition = lPos;
    }

    public void OnMainMenuInFinished()
    {
		GoogleAnalyticsV4.getInstance().LogScreen("Game Menu Screen");

    }

    /// <summary>
    /// Game start is deferred to here so play begins only after the menu has left.
    /// </summary>
    public void OnMainMenuOutFinished()
    {
        GameManager.instance.StartGame();

    }

    /// <summary>
    /// Plays the resurrect sound only if OnResurrect set the flag, then clears it.
    /// </summary>
    public void OnGameLoseMenuFinished()
    {
        if (isResurrect)
        {
            SoundManager.instance.PlaySingle(AudioClipSfxEnum.Resurrect);
            isResurrect = false;
        }
    }

    public void ShowGameWinDialog()
    {
        animator.SetTrigger(gameWinInHash);
    }

    public void OnShowGameOverBtns()
    {
        SoundManager.instance.PlaySingle(AudioClipSfxEnum.DischargeBtns);
    }

    public void OnRestart()
    {
        animator.SetTrigger(gameLooseOutHash);
    }

    /// <summary>
    /// Subscribers are notified first, then the lose dialog is hidden and the cube revived; the
    /// flag defers the sound to OnGameLoseMenuFinished.
    /// </summary>
    public void OnResurrect()
    {
        if (ResurrectEvent != null) ResurrectEvent();
        animator.SetTrigger(gameLooseOutHash);
        GameManager.instance.cube.Resurrect();
        isResurrect = true;
	}

    public void OnNextLevelButtonClick()
    {
        SoundManager.instance.PlaySingle(AudioClipSfxEnum.Play);
        animator.SetTrigger(gameWinOutHash);
        GameManager.instance.NextMaze();
        SceneDirector.instance.OnNextLevelButtonClick();
    }

    public void OnRateButtonClick()
    {
        Application.OpenURL("market://details?id=ua.valnenix.maze");
		GoogleAnalyticsV4.getInstance().LogEvent("Buttons", "Rate", "button", 1);
	}

    public void OnShareButtonClick()
    {
        // Builds an Android ACTION_SEND plain-text intent and starts it from Unity's current
        // activity, so this needs the Android player.
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "Maze Dungeon");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), "Atmospheric and challenging labyrinth game https://play.google.com/store/apps/details?id=ua.valnenix.maze");
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("startActivity", intentObject);

        // The revival is granted three seconds later whether or not the user completes the share.
        Invoke("OnResurrect", 3f);

        // Recording today hides the share offer until the local date changes.
        SavedShareDate = TheDate;
		GoogleAnalyticsV4.getInstance().LogEvent("Buttons", "Share", "button", 1);
	}

    public void OnRestartButtonClick()
    {
        GameManager.instance.RestartGame();
		GoogleAnalyticsV4.getInstance().LogEvent("Buttons", "Restart", "button", 1);
	}

    public void OnAdsButtonClick()
    {
        // Unlike sharing, nothing is scheduled here; revival is left to the ads manager's handling
        // of the Resurect reward.
        UnityAdsManager.Instance.ShowAd(AdRewardsEnum.Resurect);
		GoogleAnalyticsV4.getInstance().LogEvent("Buttons", "Ads after death", "button", 1);
	}

    public void ShowTutorial()
    {
        tutorialAnimator.SetTrigger(tutorialHash);
    }

    /// <summary>
    /// Discards any queued narrator lines.
    /// </summary>
    public void InitNarrator()
    {
        narratorSayList = new List<string>();
    }

    public void AddNarratorSay(string text)
    {
        if (narratorSayList == null)
            narratorSayList = new List<string>();
        narratorSayList.Add(text);
    }

    /// <summary>
    /// Each call shows only the oldest queued line; nothing happens when the queue is empty.
    /// </summary>
    public void StartNarration()
    {
        NarratorSay();
    }

    void NarratorSay()
    {
        if (narratorSayList.Count > 0)
        {
            NarratorSayAnimAndText(narratorSayList[0]);
            narratorSayList.RemoveAt(0);
        }
        
    }

    void NarratorSayAnimAndText(string text)
    {
        narrator.GetComponent<Text>().text = text;
        animator.SetTrigger(narratorSayHash);
    }

    public void OnWinMenuAppear()
    {
        SoundManager.instance.PlaySingle(AudioClipSfxEnum.MazeSolved);
    }

    public void OnMainMenuTextAppear()
    {

    }

    public void ShowGameEndDialog()
    {
        animator.SetTrigger(gameEndInHash);
    }

    public void OnClickEndGameButton()
    {
        animator.SetTrigger(gameEndOutHash);
    }

    public void OnEndGameDialogOutFinish()
    {
    }

    /// <summary>
    /// The fade state flips at once, before the background animation runs.
    /// </summary>
    public void FadeIn()
    {
        isFaded = true;
        animator.SetTrigger(backgroundInHash);
    }

    public void FadeOut()
    {
        isFaded = false;
        animator.SetTrigger(backgroundOutHash);
    }

    /// <summary>
    /// As in ShowGameOver, a pending out trigger is cleared first so the offer stays open.
    /// </summary>
    public void ShowGetLantern()
    {
        animator.ResetTrigger(getLanternOutHash);
        animator.SetTrigger(getLanternInHash);
    }

    public void HideGetLantern()
    {
        animator.SetTrigger(getLanternOutHash);
    }

    public void GetLanternButtonClick()
    {
        UnityAdsManager.Instance.ShowAd(AdRewardsEnum.Illuminator);

		GoogleAnalyticsV4.getInstance().LogEvent("Buttons", "Ads latern", "button", 1);

        // The offer closes right away, whether or not the ad completes.
        HideGetLantern();
    }

    /// <summary>
    /// Checks layer 0's current state; during a transition this is still the source state.
    /// </summary>
    public bool IsIdle()
    {
        return animator.GetCurrentAnimatorStateInfo(0).IsName("idle");
    }

    public bool IsFaded()
    {
        return isFaded;
    }
}
