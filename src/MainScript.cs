/*
 * Main menu handlers: Start applies the global sound flag to the AudioListener volume and the
 * sound button sprite, the exit window swaps with the main window, two buttons open store pages,
 * and LoadSelectLevel sets hideBanner before loading the level select scene.
 */
using UnityEngine;

public class MainScript : MonoBehaviour
{
	public GameObject MainWin;
	public GameObject ExitWin;
	public UIButton soundSprite;
	public string AppFireWorks;
	public string AppAD;
	public string AppAudio;
	
	void Start () 
	{
		if(GameGlobalInfo.GlobalInfo.soundFlag) {
			AudioListener.volume = 1f;
			soundSprite.normalSprite = "sound";
		}
		else {
			AudioListener.volume = 0f;
			soundSprite.normalSprite = "sound off";
		}
	}
	
	public void LoadSelectLevel()
	{
		GameGlobalInfo.GlobalInfo.hideBanner = true;
		Application.LoadLevel("SelectLevel");
	}
	
	public void ShowExitWin()
	{
		Myads.instance.ShowInterstitial();
		MainWin.SetActive(false);
		ExitWin.SetActive(true);
	}
	
	public void PressYes()
	{
		Application.Quit();
	}
	
	public void PressNo()
	{
		MainWin.SetActive(true);
		ExitWin.SetActive(false);
	}
	
	public void PressMore()
	{
		Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
	}
	
	public void PressRate()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.examplestudio.shark.deadly.marine.simulation");
	}
	
	/// <summary>
	/// Each press flips the shared flag and reapplies it the same way Start does;
	/// PlayerController.StartLevel reads the same flag.
	/// </summary>
	public void PressSound()
	{
		GameGlobalInfo.GlobalInfo.soundFlag = !GameGlobalInfo.GlobalInfo.soundFlag;
		if(GameGlobalInfo.GlobalInfo.soundFlag) {
			AudioListener.volume = 1f;
			soundSprite.normalSprite = "sound";
		}
		else {
			AudioListener.volume = 0f;
			soundSprite.normalSprite = "sound off";
		}
	}
}
