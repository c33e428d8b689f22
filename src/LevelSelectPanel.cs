/*
 * Fills the level grid for the current zone. On enable, each cell gets consecutive level IDs from
 * the zone's first level along with its hearts, and the cell for the highest level gets a wobbling
 * rotation tween. The scores of levels with hearts are summed into a zone score label. When a
 * leaderboard rank is known it is appended to that label, both on enable and whenever rank data
 * signals a refresh in Update. ExecuteInEditMode lets OnEnable run in the editor, where tweens and
 * scores are skipped.
 */
#define UNITY_ANDROID
using UnityEngine;

[ExecuteInEditMode]
public class LevelSelectPanel : MonoBehaviour
{
    public UIGrid levelGrid;
    public UILabel levelName;
    public UILabel zoneScoreLabel;
    public GameObject cellPrefab;
    private string zoneScoreString;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // The refresh flag is cleared here, so only one update consumes each rank change.
        if (GameCenterManager.LeaderboardRanksUpdated)
        {
            int lastZone = CBDManager.CurrentZone;
            GameCenterManager.LeaderboardRanksUpdated = false;
            long rank = -1L;
            // Zones beyond the leaderboard ID list keep rank -1, and no rank is shown for them.
            if (lastZone < GameGlobal.PBLeaderboardIDs.Length)
            {
                string strKey = GameGlobal.PBLeaderboardIDs[lastZone];
                if (GameCenterManager.LeaderboardRanks.ContainsKey(strKey))
                {
                    rank = GameCenterManager.LeaderboardRanks[strKey];
                }
            }
            // Only a positive rank counts as known. Otherwise the label keeps the plain zone
            // score.
            if (rank > 0L)
            {
                zoneScoreLabel.text = zoneScoreString + " Rank: #" + rank.ToString("N0");
            }

        }
    }

    private void OnEnable()
    {
        int zoneScore = 0;
        int currentZone = CBDManager.CurrentZone;
        LevelSelectCell.spriteBaseName = "zone" + (currentZone + 1);
        levelName.text = CBDManager.GetZoneName(currentZone);
        // The grid's children are numbered from the zone's first level in child order. With 10
        // levels per zone, zone index 2 starts at ID 20.
        int baseLevelID = currentZone * CBDManager.LevelsPerZone;

        int highestLevel = CBDManager.GetHighestLevel();

        foreach (Transform t in levelGrid.GetChildList())
        {
            // The cell is deactivated before its fields change and reactivated afterward, so it is
            // always activated with the new level data.
            if (t.gameObject.activeInHierarchy) t.gameObject.SetActive(false);
            LevelSelectCell lsc = t.GetComponent<LevelSelectCell>();
            lsc.heartsEarned = CBDManager.HeartsForLevel(baseLevelID);
            lsc.levelID = baseLevelID;
            t.gameObject.SetActive(true);

            if (Application.isPlaying)
            {
                // Clears rotation tweens left on the label by an earlier enable, so only the
                // current highest level keeps wobbling.
                TweenRotation[] rotations = lsc.zoneLabel.GetComponentsInChildren<TweenRotation>();
                foreach (TweenRotation tr in rotations)
                {
                    tr.ResetToBeginning();
                    tr.enabled = false;
                    tr.transform.localEulerAngles = Vector3.zero;
                }

                if (baseLevelID == highestLevel)
                {
                    TweenRotation tr = NGUITools.AddMissingComponent<TweenRotation>(lsc.zoneLabel.gameObject);
                    tr.from = new Vector3(0, 0, -5f);
                    // Swings the label between -5 and +5 degrees around the z axis, ping-ponging
                    // every quarter second.
                    tr.to = -tr.from;
                    tr.transform.localEulerAngles = tr.from;
                    tr.style = UITweener.Style.PingPong;
                    tr.duration = .25f;
                    tr.PlayForward();
                }

                // Levels without hearts add nothing to the zone score, and in the editor the score
                // stays 0.
                if (lsc.heartsEarned > 0)
                {
                    zoneScore += CBDManager.HighScoreForLevel(baseLevelID);
                }
            }

            baseLevelID++;
        }
        zoneScoreLabel.text = zoneScoreString = "Zone Score: " + zoneScore.ToString("N0");

        if (Application.isPlaying)
        {
            long rank = -1L;
            if (currentZone < GameGlobal.PBLeaderboardIDs.Length)
            {
                string strKey = GameGlobal.PBLeaderboardIDs[currentZone];
                if (GameCenterManager.LeaderboardRanks.ContainsKey(strKey))
                {
                    rank = GameCenterManager.LeaderboardRanks[strKey];
                }
            }
            if (rank > 0L)
            {
                zoneScoreLabel.text = zoneScoreString + " Rank: #" + rank.ToString("N0");
            }
        }

        FringedDialog dialog = GetComponent<FringedDialog>();
        // Multiplying by 0.75 darkens the zone colour but also scales its alpha, so alpha is set
        // back to fully opaque before the dialog is refreshed.
        dialog.dialogColor = PrefabManager.BackgroundColorForCurrentZone * 0.75f;
        dialog.dialogColor.a = 1f;
        dialog.updateParams();
    }

    private void OnDisable()
    {
        foreach (Transform t in levelGrid.GetChildList())
        {
            TweenRotation tr = t.gameObject.GetComponentInChildren<TweenRotation>();
            if (tr != null)
            {
                t.localEulerAngles = Vector3.zero;
                GameObject.Destroy(tr);
            }
            t.gameObject.SetActive(false);
        }
    }

    public void OnQuitTapped()
    {
        gameObject.SetActive(false);
        // Closing the grid returns to zone selection.
        CBDManager.ShowZoneSelectPanel(false);
    }
}
