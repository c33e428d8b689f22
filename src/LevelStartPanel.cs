/*
 * Drives the screen shown before a level starts. Start stores the current level's hearts and
 * reports zone-complete achievements for each fully hearted zone in order from the first. OnEnable
 * rebuilds the display: it pulses the hearts, shows one sprite per heart, fills the goal and limit
 * texts, hides the level-type sprite, grants the inverter bonus once at the inversion level, and
 * puts the game into inactive play. startLevel closes the panel only when the manager allows the
 * level.
 */
#define UNITY_ANDROID
using UnityEngine;

public class LevelStartPanel : MonoBehaviour
{
    public UILabel levelLabel;
    public UILabel goalLabel;
    public UILabel limitLabel;
    public UIButton addInverterButton;
    public TweenScale heartScaler;
    public UISprite[] heartSprites;
    public UISprite levelTypeSprite;

    // Use this for initialization
    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        CBDManager.SetHeartsForCurrentLevel(CBDManager.HeartsForLevel(CBDManager.GetCurrentLevel(0)));
        // Zones are checked in order, and the loop stops at the first zone that has a level
        // without hearts. If zones 0 and 1 are complete and zone 2 is not, only the first two
        // achievements are reported, even if a later zone is complete.
        for (int zoneIndex = 0; zoneIndex < CBDManager.ZoneCount; zoneIndex++)
        {
            int baseLevel = zoneIndex * CBDManager.LevelsPerZone;
            bool earnedZone = true;
            for (int i = 0; i < CBDManager.LevelsPerZone; i++)
            {
                if (CBDManager.HeartsForLevel(baseLevel + i) <= 0)
                {
                    earnedZone = false;
                    break;
                }
            }

            if (earnedZone)
            {
                // The achievement is found by offsetting from zone1, so the enum's zone entries
                // must be consecutive.
                GameCenterManager.ReportAchievementsProgress((int)Achievements.zone1 + zoneIndex, 100f, false);
            }
            else
            {
                break;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnEnable()
    {
        heartScaler.transform.localScale = Vector3.one * .95f;
        heartScaler.PlayForward();
        levelLabel.text = "Level " + CBDManager.GetCurrentLevel(1).ToString();
        foreach (UISprite heart in heartSprites)
        {
            heart.gameObject.SetActive(false);
        }

        int heartCount = CBDManager.HeartsForLevel(CBDManager.GetCurrentLevel(0));
        if (heartCount > 0)
        {
            // heartSprites must hold at least as many sprites as the largest heart count, or this
            // indexing throws.
            for (int i = 0; i < heartCount; i++)
            {
                heartSprites[i].gameObject.SetActive(true);
            }
        }

        goalLabel.text = "Goal: " + CBDManager.MinGoal.ToString("N0");
        // The format string for the level type receives the level's countdown goal as its value.
        limitLabel.text = string.Format(CBDManager.LimitInfo[(int)CBDManager.CurrentLevelInfo.levelType], CBDManager.CurrentLevelInfo.levelCountDownGoal);
        levelTypeSprite.spriteName = GameOverPanel.OverlayNames[(int)CBDManager.CurrentLevelInfo.levelType];
        // The type sprite stays hidden until startLevel shows it.
        levelTypeSprite.gameObject.SetActive(false);
        AudioManager.PlaySFX(SFX.STARTSOUND, 1f, 0f, 1f);

        if (CBDManager.GetHighestLevel() >= CBDManager.INVERSION_LEVEL)
        {
            // The bonus dialog appears only once, because GotBonusInverters is set right after it.
            if (CBDManager.GetCurrentLevel(0) == CBDManager.INVERSION_LEVEL && !CBDManager.GotBonusInverters)
            {
                AlertBoxDialog.ShowAlertBox("Gravity Inverter", "You've been given three free [FFFF00]Gravity Inverters[-]. Use them if you're stuck to invert gravity, and make the bubbles float upwards\n\nYou can exchange gems for more Inverters if you use them all.", "Ok", string.Empty, null);
                CBDManager.GotBonusInverters = true;
            }
            addInverterButton.gameObject.SetActive(true);
            // The add button stays visible but is disabled once the inverter count reaches its
            // maximum.
            addInverterButton.isEnabled = CBDManager.InversionCount < CBDManager.INVERSION_MAX;
        }
        else
        {
            addInverterButton.gameObject.SetActive(false);
        }

        CBDManager.GameMode = GAMEMODE.playingInactive;

        if (GameGlobal.hasAds)
        {
            AdManager.showInterstitial();
        }
    }

    public void showLevelSelect()
    {
        gameObject.SetActive(false);
        CBDManager.ShowLevelSelectPanel();
        AudioManager.PlaySFX(SFX.CONFIRM, 1f, 0f, 1f);
    }

    public void startLevel()
    {
        // When the level cannot be started, nothing happens and the panel stays open.
        if (CBDManager.CanStartCurrentLevel())
        {
            gameObject.SetActive(false);
            CBDManager.LevelStopped = false;
            AudioManager.PlaySFX(SFX.CONFIRM, 1f, 0f, 1f);
            // The D4 format zero-pads the level to four digits, so level 7 is logged as "L0007".
            PBInfo.LogEvent("LevelStart", "L" + CBDManager.GetCurrentLevel(0).ToString("D4"));
            levelTypeSprite.gameObject.SetActive(true);
        }
    }
}
