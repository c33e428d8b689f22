/*
 * Settings dialog: registers its close handler on enable, hides the restore button and re-centres
 * the other button. The volume slider reads from and writes to NGUITools.soundVolume.
 */
using UnityEngine;

public class SettingsPanel : MonoBehaviour
{
	public GameObject restoreButton;
	public GameObject otherButton;
	public UISlider volumeSlider;
	
	void Start ()
	{}
	
	void closeTapped()
	{
		gameObject.SetActive(false);
	}
	
	void Update ()
	{}
	
	void OnEnable()
	{
		FringedDialog.onCloseTapped = closeTapped;
		if(restoreButton != null)
		{
			restoreButton.SetActive(false);
			if(otherButton != null)
			{
				UIWidget wig = otherButton.GetComponent<UIWidget>();
				if(wig != null)
				{
					// Anchors are set half the width either side, so a width of 200 gives -100 and
					// 100.
					wig.leftAnchor.absolute = -wig.width / 2;
					wig.rightAnchor.absolute = wig.width / 2;
				}
			}
		}
		
		volumeSlider.value = NGUITools.soundVolume;
	}
	
	public void onSliderChanged()
	{
		// Music volume is adjusted right after the shared value changes.
		NGUITools.soundVolume = UIProgressBar.current.value;
		
		MusicManager.AdjustVolume();
	}
	
	public void showWebsiteTapped()
	{
		Application.OpenURL(PBProjectProperties.CompanyURL);
	}
	
	public void moreAppsTapped()
	{
		GameGlobal.Instance.ShowAllAppsTapped();
	}
}
