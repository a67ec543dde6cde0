/*
 * Drives the narrator's one-time dialogues, the tutorial prompt and analytics from game events.
 * Start creates the persisted flags, optionally resets them, and subscribes handlers to events on
 * CubeControl, GameManager, the cube and ColorManager. Each handler checks a flag stored in
 * PlayerPrefs through StoryTellerStates. When the flag is set, the handler queues localized lines
 * on the UIManager narrator and clears the flag, so the dialogue survives restarts only until
 * shown. A coroutine timer after the first start on level 0 shows the tutorial if the player has
 * not moved by then.
 */
using System;
using System.Collections;
using UnityEngine;

public class StoryTellerEventsManager : MonoBehaviour
{
    private CubeControl cubeControl;
    private GameManager gameManager;
    private StoryTellerStates states;

    /// <summary>
    /// When ticked in the Inspector, every saved flag is rewritten to its first-run value in Start,
    /// so all dialogues play again. The flag is read only in StoryTellerReset.
    /// </summary>
    public bool StoryTellerSavesReset;

    /// <summary>
    /// OnGameOver sets this only on the first game over. The next OnLevelLoaded consumes it to play
    /// the after-death lines once.
    /// </summary>
    private bool afterDeathDialog = false;
    /// <summary>
    /// This holds the last direction from CubeMoveEvent. None means the player has not moved yet,
    /// which gates both starting the tutorial timer and showing the tutorial.
    /// </summary>
    private MazeDirection direction = MazeDirection.None;

    [SerializeField]
    private int TutorialCountdown = 30;

    /// <summary>
    /// This is the last level loaded. OnLevelLoaded compares it so that reloading the same level
    /// from 2 upward does not repeat the level-number line.
    /// </summary>
    private int currentLevel = 0;
    /// <summary>
    /// Timer raises this event, and OnTimerExecute is its only subscriber.
    /// </summary>
    private event TimerExecuteDelegate TimerExecuteEvent;

    // Use this for initialization
    private void Start()
    {
        // states must exist before StoryTellerReset writes through it.
        states = new StoryTellerStates();
        StoryTellerReset();
        gameManager = GameManager.instance;
        // GetComponentInParent also checks the cube's own GameObject before its parents.
        cubeControl = gameManager.cube.GetComponentInParent<CubeControl>();
        // The first four handlers and the timer handler are removed in OnDisable, and the four
        // pickup handlers in OnDestroy. Because Start runs only once, a disable followed by a
        // re-enable leaves the first group detached.
        cubeControl.DoorDetectedEvent += OnDoorDetected;
        cubeControl.CubeMoveEvent += OnCubeMove;
        gameManager.LevelLoadedEvent += OnLevelLoaded;
        gameManager.cube.GameOverEvent += OnGameOver;
        TimerExecuteEvent += OnTimerExecute;
        gameManager.CrumbsIncreaserEvent += OnCrumbsIncreaserPickedUp;
        gameManager.cube.IlluminatorPickedUpEvent += OnIlluminatorPickedUp;
        gameManager.cube.BoosterPickUpEvent += OnBoosterPickUp;
        ColorManager.instance.BatteryPickedUpEvent += OnBatteryPickedUp;
    }

    private void OnBoosterPickUp()
    {
        // Every first-time handler follows the same order: InitNarrator, then queue lines by
        // localization key, then StartNarration, then clear the persisted flag.
        if (states.FirstBooster)
        {
            UIManager.instance.InitNarrator();
            UIManager.instance.AddNarratorSay(SmartLocalization.LanguageManager.Instance.GetTextValue("FirstBooster"));
            UIManager.instance.StartNarration();
            states.FirstBooster = false;
        }
    }

    private void OnBatteryPickedUp()
    {
        // On level 0 the battery dialogue never plays and the flag stays set, so the dialogue can
        // still appear on a later level.
        if (gameManager.LevelNumber == 0)
        {
            return;
        }
        if (states.FirstBattery)
        {
            UIManager.instance.InitNarrator();
            UIManager.instance.AddNarratorSay(SmartLocalization.LanguageManager.Instance.GetTextValue("BatteryPickedUp"));
            UIManager.instance.StartNarration();
            states.FirstBattery = false;
        }
    }

    private void OnIlluminatorPickedUp()
    {
        // This stays true until three showings have been counted. For example, stored counts 0, 1
        // and 2 each show the dialogue, and at 3 the getter returns false.
        if (states.FirstIlluminator)
        {
            UIManager.instance.InitNarrator();
            UIManager.instance.AddNarratorSay(SmartLocalization.LanguageManager.Instance.GetTextValue("IlluminatorPickedUp1"));
            UIManager.instance.AddNarratorSay(SmartLocalization.LanguageManager.Instance.GetTextValue("IlluminatorPickedUp2"));
            UIManager.instance.StartNarration();
            states.FirstIlluminator = false;
        }
    }

    private void OnCrumbsIncreaserPickedUp()
    {
        if (states.FirstCrumbsIncreaser)
        {
            UIManager.instance.InitNarrator();
            UIManager.instance.AddNarratorSay(SmartLocalization.LanguageManager.Instance.GetTextValue("CrumbsEncreaserPickedUp1"));
            UIManager.instance.AddNarratorSay(SmartLocalization.LanguageManager.Instance.GetTextValue("CrumbsEncreaserPickedUp2"));
            UIManager.instance.StartNarration();
            states.FirstCrumbsIncreaser = false;
        }
    }

    private void OnTimerExecute()
    {
        // The countdown ends, but the tutorial appears only if no move has been reported since the
        // level loaded.
        if (this.direction == MazeDirection.None)
        {
            UIManager.instance.ShowTutorial();
            GoogleAnalyticsV4.getInstance().LogEvent("Tutorial", "Start tutorial", "tutorial", 1);
        }
    }

    private void OnCubeMove(MazeDirection direction)
    {
        // The direction is only ever overwritten here, never set back to None, so after the first
        // move the tutorial can no longer appear.
        this.direction = direction;
    }

    private void StoryTellerReset()
    {
        // Without the Inspector flag nothing is written and the saved values stand. The values
        // written match each getter's default when nothing is saved, and FirstIlluminator true
        // stores a count of 0.
        if (StoryTellerSavesReset)
        {
            states.FirstAlreadyRepainted = true;
            states.FirstDeath = false;
            states.FirstStart = true;
            states.FirstStartSecondLevel = true;
            states.FirstWrongColor = true;
            states.FirstBattery = true;
            states.FirstCrumbsIncreaser = true;
            states.FirstIlluminator = true;
            states.FirstBooster = true;
        }
    }

    private StoryTellerStates CreateStoryTellerStates()
    {
        return new StoryTellerStates();
    }

    private void OnGameOver()
    {
        // FirstDeath is inverted compared with the other flags, because true means a death has
        // already happened. The after-death dialogue is therefore armed only on the first game
        // over ever saved.
        if (states.FirstDeath == false)
        {
            states.FirstDeath = true;
            afterDeathDialog = true;
        }
        // The analytics event is logged on every game over, not just the first.
        GoogleAnalyticsV4.getInstance().LogEvent("Game Over", "Death", "game over", 1);
    }

    private IEnumerator Timer(int seconds)
    {
        // WaitForSeconds counts scaled time, so a zero timeScale holds the tutorial back.
        yield return new WaitForSeconds(seconds);
        TimerExecuteEvent();
    }

    private void OnLevelLoaded(int level)
    {
        // The after-death lines are queued before the level-specific narration in the same call.
        if (afterDeathDialog == true)
        {
            UIManager.instance.InitNarrator();
            UIManager.instance.AddNarratorSay(SmartLocalization.LanguageManager.Instance.GetTextValue("OnLevelLoaded1"));
            UIManager.instance.AddNarratorSay(SmartLocalization.LanguageManager.Instance.GetTextValue("OnLevelLoaded2"));
            UIManager.instance.AddNarratorSay(SmartLocalization.LanguageManager.Instance.GetTextValue("OnLevelLoaded3"));
            UIManager.instance.StartNarration();
            afterDeathDialog = false;
        }

        switch (level)
        {
            case 0:
                if (states.FirstStart == true)
                {
                    UIManager.instance.InitNarrator();
                    UIManager.instance.AddNarratorSay(SmartLocalization.LanguageManager.Instance.GetTextValue("FirstStart1"));
                    UIManager.instance.AddNarratorSay(SmartLocalization.LanguageManager.Instance.GetTextValue("FirstStart2"));
                    UIManager.instance.AddNarratorSay(SmartLocalization.LanguageManager.Instance.GetTextValue("FirstStart3"));
                    UIManager.instance.AddNarratorSay(SmartLocalization.LanguageManager.Instance.GetTextValue("FirstStart4"));
                    UIManager.instance.AddNarratorSay(SmartLocalization.LanguageManager.Instance.GetTextValue("FirstStart5"));
                    UIManager.instance.AddNarratorSay(SmartLocalization.LanguageManager.Instance.GetTextValue("FirstStart6"));
                    UIManager.instance.StartNarration();
                    // The timer starts only if no move has been reported yet, and OnTimerExecute
                    // checks direction again when it fires.
                    if (direction == MazeDirection.None)
                    {
                        StartCoroutine(Timer(TutorialCountdown));
                    }
                    states.FirstStart = false;
                }
                break;

            case 1:
                if (states.FirstStartSecondLevel == true)
                {
                    UIManager.instance.InitNarrator();
                    // The level number is shown one-based: level 1 is displayed as "2" after the
                    // localized prefix.
                    UIManager.instance.AddNarratorSay(SmartLocalization.LanguageManager.Instance.GetTextValue("LevelNumber") + (level + 1));
                    UIManager.instance.AddNarratorSay(SmartLocalization.LanguageManager.Instance.GetTextValue("FirstStartSecondLevel1"));
                    UIManager.instance.AddNarratorSay(SmartLocalization.LanguageManager.Instance.GetTextValue("FirstStartSecondLevel2"));
                    UIManager.instance.AddNarratorSay(SmartLocalization.LanguageManager.Instance.GetTextValue("FirstStartSecondLevel3"));
                    UIManager.instance.StartNarration();
                    states.FirstStartSecondLevel = false;
                }
                break;

            default:

                break;
        }
        // From level 2 upward, the number line plays whenever the level differs from the last one
        // loaded. Loading 3 after 2 shows it, but reloading 3 after 3 does not. Levels 0 and 1
        // show their lines only on the first start.
        if (level >= 2 && level != currentLevel)
        {
            UIManager.instance.InitNarrator();
            UIManager.instance.AddNarratorSay(SmartLocalization.LanguageManager.Instance.GetTextValue("LevelNumber") + (level + 1));
            UIManager.instance.StartNarration();
        }
        // This is updated after the comparison above, so the comparison sees the previous level.
        currentLevel = level;
        GoogleAnalyticsV4.getInstance().LogEvent("Level number", "level " + level.ToString(), "levels", level);
        GoogleAnalyticsV4.getInstance().LogScreen("Game Screen");
    }

    private void OnDoorDetected(DoorStateEnum state)
    {
        switch (state)
        {
            case DoorStateEnum.RightColor:
                // The right-colour dialogue never plays on level 0 and keeps its flag there, so it
                // can still play later.
                if (states.FirstAlreadyRepainted == true && GameManager.instance.LevelNumber > 0)
                {
                    UIManager.instance.InitNarrator();
                    UIManager.instance.AddNarratorSay(SmartLocalization.LanguageManager.Instance.GetTextValue("DoorRightColor"));
                    UIManager.instance.StartNarration();
                    states.FirstAlreadyRepainted = false;
                }
                break;

            case DoorStateEnum.WrongColor:
                if (states.FirstWrongColor == true)
                {
                    UIManager.instance.InitNarrator();
                    UIManager.instance.AddNarratorSay(SmartLocalization.LanguageManager.Instance.GetTextValue("DoorWrongColor1"));
                    UIManager.instance.AddNarratorSay(SmartLocalization.LanguageManager.Instance.GetTextValue("DoorWrongColor2"));
                    UIManager.instance.StartNarration();
                    states.FirstWrongColor = false;
                }
                // DoorStateEnum.Locked has no case and shows nothing.
                break;
        }
    }

    private void OnDisable()
    {
        // Only the handlers subscribed in Start are removed here. The pickup handlers are removed
        // in OnDestroy.
        cubeControl.DoorDetectedEvent -= OnDoorDetected;
        gameManager.LevelLoadedEvent -= OnLevelLoaded;
        gameManager.cube.GameOverEvent -= OnGameOver;
        cubeControl.CubeMoveEvent -= OnCubeMove;
        TimerExecuteEvent -= OnTimerExecute;
    }

    private void OnDestroy()
    {
        gameManager.CrumbsIncreaserEvent -= OnCrumbsIncreaserPickedUp;
        gameManager.cube.IlluminatorPickedUpEvent -= OnIlluminatorPickedUp;
        gameManager.cube.BoosterPickUpEvent -= OnBoosterPickUp;
        ColorManager.instance.BatteryPickedUpEvent -= OnBatteryPickedUp;
    }

    /// <summary>
    /// Holds no fields of its own. Each property reads and writes PlayerPrefs directly, so values
    /// persist across sessions. Most store 1 for true and 0 for false, defaulting to true when the
    /// key is missing.
    /// </summary>
    private class StoryTellerStates
    {
        public bool FirstStart
        {
            get
            {
                return PlayerPrefs.GetInt(PrefsTags.FIRST_START, 1) == 1 ? true : false;
            }
            set
            {
                SetValue<bool>(value, PrefsTags.FIRST_START);
            }
        }

        public bool FirstStartSecondLevel
        {
            get
            {
                return PlayerPrefs.GetInt(PrefsTags.FIRST_START_SECOND_LEVEL, 1) == 1 ? true : false;
            }
            set
            {
                SetValue<bool>(value, PrefsTags.FIRST_START_SECOND_LEVEL);
            }
        }

        public bool FirstDeath
        {
            get
            {
                // Unlike the other flags, this defaults to false when the key is missing.
                return PlayerPrefs.GetInt(PrefsTags.FIRST_DEATH, 0) == 1 ? true : false;
            }
            set
            {
                SetValue<bool>(value, PrefsTags.FIRST_DEATH);
            }
        }

        public bool FirstAlreadyRepainted
        {
            get
            {
                return PlayerPrefs.GetInt(PrefsTags.FIRST_CUBE_ALREADY_REPAINTED, 1) == 1 ? true : false;
            }
            set
            {
                SetValue<bool>(value, PrefsTags.FIRST_CUBE_ALREADY_REPAINTED);
            }
        }

        public bool FirstWrongColor
        {
            get
            {
                return PlayerPrefs.GetInt(PrefsTags.FIRST_CUBE_WRONG_COLOR, 1) == 1 ? true : false;
            }
            set
            {
                SetValue<bool>(value, PrefsTags.FIRST_CUBE_WRONG_COLOR);
            }
        }

        public bool FirstBattery
        {
            get
            {
                return PlayerPrefs.GetInt(PrefsTags.FIRST_BATTERY, 1) == 1 ? true : false;
            }
            set
            {
                SetValue(value, PrefsTags.FIRST_BATTERY);
            }
        }

        public bool FirstBooster
        {
            get
            {
                return PlayerPrefs.GetInt(PrefsTags.FIRST_BOOSTER, 1) == 1 ? true : false;
            }
            set
            {
                SetValue(value, PrefsTags.FIRST_BOOSTER);
            }
        }

        public bool FirstIlluminator
        {
            get
            {
                // Here the stored value is a count of showings, not a 1/0 flag, and the flag reads
                // true while the count is below 3.
                return PlayerPrefs.GetInt(PrefsTags.FIRST_ILLUMINATOR, 0) >= 3 ? false : true;
            }

            set
            {
                // Setting true resets the count to 0. Setting false adds one, stopping at 3, so 2
                // becomes 3 and 3 stays 3.
                if (value == true)
                {
                    SetValue<int>(0, PrefsTags.FIRST_ILLUMINATOR);
                }
                else
                {
                    int howManyTimesDialogWasShown = PlayerPrefs.GetInt(PrefsTags.FIRST_ILLUMINATOR, 0);
                    if (howManyTimesDialogWasShown >= 3)
                    {
                        return;
                    }
                    ++howManyTimesDialogWasShown;

                    SetValue<int>(howManyTimesDialogWasShown, PrefsTags.FIRST_ILLUMINATOR);
                }
            }
        }

        public bool FirstCrumbsIncreaser
        {
            get
            {
                return PlayerPrefs.GetInt(PrefsTags.FIRST_CRUMBS_INCREASER, 1) == 1 ? true : false;
            }
            set
            {
                SetValue(value, PrefsTags.FIRST_CRUMBS_INCREASER);
            }
        }

        private void SetValue<T>(T value, string prefTag)
        {
            // The method dispatches on the runtime type: bool is stored as 1 or 0, int is stored
            // as it is, and any other type writes nothing.
            Type valType = value.GetType();
            if (valType == typeof(bool))
            {
                if (Convert.ToBoolean(value))
                {
                    PlayerPrefs.SetInt(prefTag, 1);
                }
                else
                {
                    PlayerPrefs.SetInt(prefTag, 0);
                }
            }
            if (valType == typeof(int))
            {
                PlayerPrefs.SetInt(prefTag, Convert.ToInt32(value));
            }
        }
    }

    private delegate void TimerExecuteDelegate();
}
