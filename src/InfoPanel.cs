/*
 * Shows the current level's limit as a label and a fill bar, counts it down, and ends the level
 * when it reaches zero. The limit is bubbles, chains or seconds left. Awake stores a static
 * instance so that static calls from gameplay reach the single panel: piece explosions, completed
 * moves and direct adjustments. Setup is deferred. OnEnable and Initialize only raise a flag, and
 * the next Update reads the level info, chooses the label format, and may show a dialog
 * introducing a new level type. When the limit falls below a threshold, the colours blend toward
 * endColor and the label flashes.
 */
#define UNITY_ANDROID
using UnityEngine;

public class InfoPanel : MonoBehaviour
{
    private static InfoPanel instance;
    public UILabel infoLabel;
    public UISprite infoBar;
    public FlashWidget infoLabelFlasher;
    private static bool needsInitialized = false;
    private string currentLabel;
    private float currentLimit;
    private float maxLimit;
    private GameLevelType currentType;
    private GameLevelType lastTypePlayed;
    private float colorDivisor;
    private bool updateString = false;
    private int lastIntTime;
    /// <summary>
    /// Indexed by the integer value of GameLevelType, so the order must match that enum. The second
    /// argument is an "s" suffix, giving "1 Bubble Remaining" but "3 Bubbles Remaining". The timer
    /// format ignores that argument, so 7.46 shows as "Time Remaining: 7.5s".
    /// </summary>
    string[] LimitLabels = { string.Empty, "{0} Bubble{1} Remaining", "{0} Chain{1} Remaining", "Time Remaining: {0:F1}s" };
    string[] LimitOverReasons = { string.Empty, "No Bubbles Remaining", "No Chains Remaining", "Time Expired" };
    /// <summary>
    /// Each row holds a title and a body for the level-type dialog, indexed the same way as the
    /// label arrays.
    /// </summary>
    string[,] promptStrings = new string[4, 2] {    {"OK", "OK"},
                                                    {"Limited Bubble Level!", "In this type of level you can only pop a limited number of bubbles to get the required number of points. There is no rush, so try to pop the most bubbles in each chain."},
                                                    {"Limited Chains Level!", "In this type of level you can only create a limited number of chains to get the required number of points. Create your chains wisely, longer chains means more points."},
                                                    {"Limited Time Level!", "In this type of level you only have a limited amout of time to pop bubbles and score the required number of points."}
    };

    public Color startColor = Color.white;
    public Color endColor = Color.red;

    /// <summary>
    /// Reaches the panel through the static instance, which is set only in Awake, so the panel must
    /// have been awakened first.
    /// </summary>
    public static void AdjustCurrentLimit(float adjust)
    {
        instance.adjustCurrentLimit(adjust);
    }

    void adjustCurrentLimit(float adjust)
    {
        currentLimit += adjust;
        if (currentLimit < 0f)
            currentLimit = 0f;

        setInfoLabelText();
        infoBar.fillAmount = currentLimit / maxLimit;
        updateString = true;
        // Below the threshold the colour is blended and flashing starts. At or above it, both
        // colours and the flashing are reset, which matters when an adjustment raises the limit
        // again.
        if (currentLimit < colorDivisor)
            updateInfoPanelColor();
        else
        {
            infoLabel.color = infoBar.color = startColor;
            if (infoLabelFlasher != null) infoLabelFlasher.flashEnabled = false;
        }
    }

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        lastTypePlayed = GameLevelType.None;
        if (infoLabelFlasher == null) infoLabelFlasher = infoLabel.GetComponent<FlashWidget>();
    }

    void OnEnable()
    {
        needsInitialized = true;
    }

    public static void Initialize()
    {
        needsInitialized = true;
    }

    void initialize()
    {
        infoBar.fillAmount = 1f;

        if (infoLabelFlasher != null) infoLabelFlasher.flashEnabled = false;
        infoLabel.enabled = true;
        currentType = CBDManager.CurrentLevelInfo.levelType;
        // The level-limits tutorial step always shows a timer, whatever type the level has.
        if (CBDManager.GameMode == GAMEMODE.tutorial && TutorialPanel.TutorialIndex == TutorialSteps.levelLimits)
            currentType = GameLevelType.Timer;

        currentLabel = LimitLabels[(int)currentType];

        maxLimit = currentLimit = CBDManager.CurrentLevelInfo.levelCountDownGoal;

        setInfoLabelText();

        if (currentType == GameLevelType.Timer)
        {
            colorDivisor = 10f;
            infoLabel.alignment = NGUIText.Alignment.Left;
            lastIntTime = -1;
        }
        else
        {
            infoLabel.alignment = NGUIText.Alignment.Center;
            // The warning threshold is about a quarter of the starting count plus one. A limit of
            // 20 gives 1 + 5 = 6, and a limit of 3 gives 1 + 0 = 1.
            colorDivisor = (1 + (int)(.25f * maxLimit));
        }
        infoLabel.color = startColor;
        infoBar.color = startColor;
        needsInitialized = false;

        if (currentType != lastTypePlayed)
        {
            // The type dialog is skipped on the first level initialized and in tutorial mode. Each
            // type's dialog is shown at most three times, because the count is checked before it
            // is incremented.
            if (CBDManager.HighestLevel > 0 && CBDManager.GameMode != GAMEMODE.tutorial && lastTypePlayed != GameLevelType.None)
            {
                int currIndex = (int)currentType;
                if (CBDManager.SawTypeDialogCount[currIndex] < 3)
                {
                    AlertBoxDialog.ShowAlertBox(null, promptStrings[currIndex, 0], promptStrings[currIndex, 1], "OK", string.Empty, true, null, 1f);
                    CBDManager.SawTypeDialogCount[currIndex]++;
                }
            }
            lastTypePlayed = currentType;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Deferred setup happens here, so the level info is read on the first frame after the
        // panel is enabled or Initialize is called.
        if (needsInitialized)
            initialize();

        if (CBDManager.GameMode == GAMEMODE.tutorial)
        {
            if (TutorialPanel.TutorialIndex == TutorialSteps.levelLimits)
            {
                // During the tutorial step, the display follows the manager's level time instead
                // of counting down on its own.
                currentLimit = CBDManager.LevelTime;
                setInfoLabelText();
                updateString = false;
                infoBar.fillAmount = currentLimit / maxLimit;
                if (currentLimit < colorDivisor)
                    updateInfoPanelColor();
            }
            else
            {
                infoLabel.enabled = false;
            }
        }


        if (CBDManager.GameMode != GAMEMODE.playing)
            return;

        // While playing, this branch runs again every frame until the mode changes, so the
        // game-over reason and the level-end call repeat.
        if (currentLimit <= 0f)
        {
            if (infoLabelFlasher != null) infoLabelFlasher.flashEnabled = false;
            infoLabel.enabled = true;
            setInfoLabelText();
            infoBar.fillAmount = 0f;
            GameOverPanel.GameOverReason = LimitOverReasons[(int)currentType];
            ScorePanel.SetLevelWillEnd();
        }
        else
        {
            if (currentType == GameLevelType.Timer && CBDManager.GameMode == GAMEMODE.playing)
            {
                currentLimit -= Time.deltaTime;

                // Plays the ding once per whole second inside the last ten. For example, going
                // from 9.98 to 8.99 gives the integers 9 and then 8, so it dings twice. Setting
                // lastIntTime to -1 in setup lets the first second in range ding.
                if (currentLimit <= colorDivisor && (int)currentLimit != lastIntTime)
                {
                    AudioManager.PlaySFX(SFX.TIMEDING, .75f, 0f, 1f);
                    lastIntTime = (int)currentLimit;
                }

                if (currentLimit < 0f)
                    currentLimit = 0f;

                updateString = true;
            }

            if (updateString)
            {
                setInfoLabelText();
                updateString = false;
                infoBar.fillAmount = currentLimit / maxLimit;
                if (currentLimit < colorDivisor)
                    updateInfoPanelColor();
            }
        }
    }

    void setInfoLabelText()
    {
        // The plural suffix depends on an exact comparison with 1, so a fraction such as 0.5 still
        // reads as plural.
        infoLabel.text = string.Format(currentLabel, currentLimit, (currentLimit != 1f ? "s" : string.Empty));
    }

    void updateInfoPanelColor()
    {
        // The blend factor is the limit divided by the threshold. A limit of 3 against a threshold
        // of 6 gives a colour halfway between endColor and startColor.
        infoLabel.color = Color.Lerp(endColor, startColor, currentLimit / colorDivisor);
        infoBar.color = infoLabel.color;

        if (infoLabelFlasher != null && !infoLabelFlasher.flashEnabled)
            infoLabelFlasher.flashEnabled = true;
    }

    void updateGoals()
    {
        // Once the level is over, further explosions or moves leave the count unchanged.
        if (!CBDManager.LevelOver)
        {
            updateString = true;
            currentLimit--;

            if (currentLimit < 0f)
                currentLimit = 0f;
        }
    }

    public static void GamePieceExploded()
    {
        // Explosions count only on bubble-limit levels, and not while the manager has tracking
        // turned off.
        if (instance.currentType == GameLevelType.BubbleLimit && !CBDManager.DontTrackExplosion)
            instance.updateGoals();
    }

    public static void MoveCompleted()
    {
        if (instance.currentType == GameLevelType.MoveLimit)
            instance.updateGoals();
    }
}
