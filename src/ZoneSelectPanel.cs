/*
 * Fills the zone-selection grid each time the panel is enabled, showing each zone as unlocked with
 * its earned hearts, as the next locked zone with its heart cost, or as a hidden zone. When the
 * static unlockNextZone flag is set, the panel also hides hiddenPanelObjects, readies the
 * congratulations panel for the zone after HighestZone, and starts a coroutine that flashes that
 * zone's cell. After the flash, the coroutine updates the highest level and shows the
 * congratulations panel. finishUnlockZone then closes that panel and either restarts the level or
 * clears the flag and restores the hidden objects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[ExecuteInEditMode]
public class ZoneSelectPanel : MonoBehaviour {
    /// <summary>
    /// Static, so it is read by whichever instance is enabled next; it is cleared only in
    /// finishUnlockZone's non-restart branch.
    /// </summary>
    public static bool unlockNextZone = false;

    public UIGrid zoneGrid;
    public UILabel totalHeartsLabel;  
	
    public GameObject[] hiddenPanelObjects;
	
    public float initialFlashDelay;
    public float flashScaleFactor;

    public UIWidget zoneUnlockedPanel;
    public UILabel zoneUnlockedLabel;
    public Transform zoneUnlockedPiece;
    public UI2DSprite[] zoneUnlockBackground;

    private void Awake ()
    {
        // Zero counts as unset, so inspector values of 0 become 0.1 seconds and a 1.5 growth
        // factor.
        if (this.initialFlashDelay == 0.0f)
        {
            this.initialFlashDelay = 0.1f;
        }
	
        if (this.flashScaleFactor == 0.0f)
        {
            this.flashScaleFactor = 1.5f;
        }
    }

    private void Start ()
    {
    }

    private void Update ()
    {
    }

    private void OnEnable ()
    {
        this.zoneUnlockedPanel.gameObject.SetActive(false);
		
        // Zone IDs follow the grid's child order, so the first child is zone 0; the coroutine
        // later relies on the same order through GetChild(zone).
        int currentZone = 0;
        List<Transform> zoneCells = zoneGrid.GetChildList();
        foreach (Transform t in zoneCells)
        {
            ZoneSelectCell zc = t.GetComponent<ZoneSelectCell>();
            UIButton zb = zc.zoneSprite.GetComponent<UIButton>();
			
            // Setup for each cell goes here
            zc.zoneID = currentZone;
            zc.zoneNameLabel.text = CBDManager.GetZoneName(currentZone);
			
            int heartsEarned = zc.heartsEarnedInZone;
			
            // The next zone to unlock shows the hearts it needs
            if (CBDManager.HighestZone + 1 == currentZone)
            {
                zc.zoneSprite.spriteName = "zone" + (currentZone + 1) + "BW";
                zc.padlockSprite.enabled = true;
                zc.heartsSprite.spriteName = "BigHeartBlack";
                zc.heartsSprite.enabled = true;
                zc.heartCountLabel.text = string.Empty + Constants.heartsNeededPerZone[currentZone];
				
                zc.zoneCollider.enabled = true;
            }
            else if (heartsEarned < 0 && CBDManager.HeartsForLevel(currentZone * CBDManager.LevelsPerZone) == -1)
            { // Zones further ahead stay hidden
                zc.zoneSprite.spriteName = "zone" + (currentZone + 1) + "BW";
                zc.padlockSprite.enabled = true;
                zc.heartsSprite.spriteName = "BigHeartBlack";
                zc.heartsSprite.enabled = true;
                zc.heartCountLabel.text = "??";
				
                zc.zoneCollider.enabled = false;
            }
            else
            {
                zc.zoneSprite.spriteName = "zone" + (currentZone + 1) + "Sprite";
                zc.padlockSprite.enabled = false;
                zc.heartsSprite.spriteName = "BigHeart";
                zc.heartsSprite.enabled = true;
                zc.heartCountLabel.text = string.Empty + heartsEarned;
				
                zc.zoneCollider.enabled = true;
            }
			
            // The button's normal sprite must match the chosen sprite, or the button would put
            // back a stale image when its state changes.
            zb.normalSprite = zc.zoneSprite.spriteName;
            zc.zoneSpriteShadow.spriteName = "zone" + (currentZone + 1) + "Shadow";
            currentZone++;
        }
		
        totalHeartsLabel.text = string.Empty + CBDManager.GetTotalHearts();
		
        foreach (GameObject go in hiddenPanelObjects)
        {
            // Holds these objects hidden while an unlock is in progress; finishUnlockZone turns
            // them back on.
            go.SetActive(!ZoneSelectPanel.unlockNextZone);
        }
		
        int zoneProgress = CBDManager.HighestZone + 1;
        // Skips the unlock when HighestZone is already the last zone, as no further zone exists.
        if (ZoneSelectPanel.unlockNextZone && zoneProgress < CBDManager.ZoneCount)
        {
            StartCoroutine(indicateUnlockNextZone(zoneProgress));
			
            // Clears any earlier piece so repeated enables don't stack several prefabs under
            // zoneUnlockedPiece.
            PBInfo.DestroyAllChildren(zoneUnlockedPiece);
            NGUITools.AddChild(zoneUnlockedPiece.gameObject, PrefabManager.PrefabRootPieces[zoneProgress]);

            zoneUnlockedLabel.text = string.Format("Congratulations!\nYou've unlocked the {0} Zone", CBDManager.GetZoneName(zoneProgress));
			
            Color bgColor = PrefabManager.BackgroundColorForZone(zoneProgress);
            foreach (UI2DSprite sp in zoneUnlockBackground)
            {
                sp.color = bgColor;
            }
        }
    }
	
    private IEnumerator indicateUnlockNextZone (int zone)
    {
        if (zone >= CBDManager.ZoneCount)
        {
            yield break;
        }

        // Ten alternating steps that start on the locked look and end on the unlocked look. The
        // delay grows only after each unlocked step, so with 0.1 and 1.5 the waits are 0.1, 0.1,
        // 0.15, 0.15, 0.225, and so on, about 2.64 seconds in all.
        int flashStage = 10;
        float flashDelay = this.initialFlashDelay;
        bool flashState = false;
		
        ZoneSelectCell zc = this.zoneGrid.GetChild(zone).GetComponent<ZoneSelectCell>();
        UIButton zb = zc.zoneSprite.GetComponent<UIButton>();
        while (flashStage > 0)
        {
            yield return new WaitForSeconds(flashDelay);
			
            if (flashState)
            { // Show normal sprite
                zc.zoneSprite.spriteName = "zone" + (zone + 1) + "Sprite";
                zc.padlockSprite.enabled = false;
                zc.heartsSprite.spriteName = "BigHeart";
                zc.heartsSprite.enabled = true;
                // While the zone flashes as unlocked it shows zero hearts earned.
                zc.heartCountLabel.text = "0";
                zc.zoneCollider.enabled = true;
					
                zb.normalSprite = zc.zoneSprite.spriteName;
				
                flashState = false;
                flashDelay *= flashScaleFactor;
            }
            else
            { // Show black and white sprite
                zc.zoneSprite.spriteName = "zone" + (zone + 1) + "BW";
                zc.padlockSprite.enabled = true;
                zc.heartsSprite.spriteName = "BigHeartBlack";
                zc.heartsSprite.enabled = true;
                zc.heartCountLabel.text = string.Empty + Constants.heartsNeededPerZone[zone];
                zc.zoneCollider.enabled = true;

                zb.normalSprite = zc.zoneSprite.spriteName;
				
                flashState = true;
            }
			
            flashStage--;
        }
		
        // When zone is below 5, the cell after the newly unlocked one starts showing its heart
        // cost and becomes tappable.
        if (zone < 5)
        {
            zc = this.zoneGrid.GetChild(zone + 1).GetComponent<ZoneSelectCell>();
            zc.heartCountLabel.text = string.Empty + Constants.heartsNeededPerZone[zone + 1];
            zc.zoneCollider.enabled = true;
        }
		
        yield return new WaitForSeconds(0.75f);
			
        // Progress is saved only after the animation and pause, just before the congratulations
        // panel appears.
        CBDManager.UpdateHighestLevel();
        this.zoneUnlockedPanel.gameObject.SetActive(true);
    }
	
    // Dismiss the zone unlocked panel
    public void finishUnlockZone ()
    {
        this.zoneUnlockedPanel.gameObject.SetActive(false);
		
        // When the current level is the highest one, the level restarts instead of returning to
        // the grid, and the flag stays set.
        if (CBDManager.GetCurrentLevel(0) == CBDManager.GetHighestLevel())
        {
            CBDManager.RestartLevel();
        }
        else
        {
            foreach (GameObject go in hiddenPanelObjects)
            {
                go.SetActive(true);
            }
			
            ZoneSelectPanel.unlockNextZone = false;
        }
    }
	
    private void OnDisable ()
    {
    }

    public void OnQuitTapped ()
    {
        // Hiding the panel runs OnDisable before the title panel is shown.
        gameObject.SetActive(false);
        CBDManager.ShowTitlePanel();		
    }
}
