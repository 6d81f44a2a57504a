/*
 * Runs the level timer and handles what this trigger touches. Tagged people are eaten: each is
 * counted per category against the per-level targets in GameGlobalInfo, then hidden, and adds time
 * to the slider. Buildings and decks only play break effects. When all five counts reach their
 * targets the state becomes LevelEnd and Congrat runs a second later; when the slider empties
 * during the walk animation, Failed runs. Both paths show an ad, freeze play through FadeInScreen
 * and open a result window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KillScript : MonoBehaviour
{
	public PlayerController playerCtl;
	public GameObject uiControlls;
	public TouchController myTouchController;
	int deadSwimmans;
	int deadBoatmans;
	int deadYachtmans;
	int deadBeachmans;
	int deadHousemans;
	public ParticleSystem bloodPaticle;
	public ParticleSystem killWaterPaticle;
	public ParticleSystem deckPaticle;
	public GameObject CongratWin;
	public GameObject lastCongratWin;
	public GameObject fadePlane;
	public AudioSource whaleAudio;
	public AudioSource killAudioSrc;
	public UILabel congswimScoreLabel;
	public UILabel lastCongswimScoreLabel;
	public GameObject FailedWin;
	public UISlider timeSlider;
	int score;
	bool killWhileFlag;
	public AudioClip breakSound;
	public AudioClip deaManVoice;
	public AudioClip deaWomanVoice;
	ManScript manScript;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Failure needs an empty slider, the Ingame state and the walk animation playing; Failed
		// sets LevelEnd at once, so later frames do not start it again.
		if(timeSlider.value <= 0f && GameGlobalInfo.GlobalInfo.gameState==GameGlobalInfo.GlobalInfo.enumGameState.Ingame && playerCtl.playerAnimation.IsPlaying("PlayerWalk"))
		{
			StartCoroutine("Failed");
			return;
		}
		// A full slider of 1 drains in currTimes seconds, e.g. one minute for currTimes 60; while
		// the time scale is 0, deltaTime is 0 and the bar holds.
		timeSlider.value -= Time.deltaTime/GameGlobalInfo.GlobalInfo.currTimes;
	}
	
	void OnTriggerEnter(Collider col)
	{
		// Once a win or failure has set LevelEnd, no further contact is counted or played.
		if(GameGlobalInfo.GlobalInfo.gameState==GameGlobalInfo.GlobalInfo.enumGameState.LevelEnd)
			return;
		
		if(col.gameObject.tag=="SwimMan" || col.gameObject.tag=="SwimWoman" || col.gameObject.tag=="BoatMan" || col.gameObject.tag=="BoatWoman" || col.gameObject.tag=="YachtMan" || col.gameObject.tag=="YachtWoman" || col.gameObject.tag=="BeachMan" || col.gameObject.tag=="BeachWoman" || col.gameObject.tag=="HouseMan" || col.gameObject.tag=="HouseWoman")
		{
			// Touching a person while moving backwards does nothing, and the person stays.
			if(myTouchController.GetAxis("Vertical") < 0)
				return;
			playerCtl.playerAnimation.Play("Eat");
			playerCtl.playerAnimation["Eat"].speed = 2.2f;
			if(col.gameObject.tag=="SwimMan" || col.gameObject.tag=="BoatMan" || col.gameObject.tag=="YachtMan" || col.gameObject.tag=="BeachMan" || col.gameObject.tag=="HouseMan")
			{
				whaleAudio.PlayOneShot(deaManVoice);
			}
			else
			{
				whaleAudio.PlayOneShot(deaWomanVoice);
			}
			// groundFlag is set by PlayerController's contact with "Plane"; the water splash plays
			// only off the ground.
			if(!GameGlobalInfo.GlobalInfo.groundFlag)
				killWaterPaticle.Play();
			bloodPaticle.Play();
			StartCoroutine("SetKillFlag");
				// For a target with a ManScript, the kill scores only while its man object is
				// still active; that object is then hidden along with the collider's own object.
				if((manScript=col.GetComponent<ManScript>())!=null)
				{
					if(manScript.man.activeSelf)
						ShowKillScore(col.gameObject.tag);
					manScript.man.SetActive(false);
				}
				else
				{
					ShowKillScore(col.gameObject.tag);
				}
				col.gameObject.SetActive(false);
			// Each kill refills the bar by the step's deltaTime times timeLimit; a 0.02 step with
			// timeLimit 10 adds 0.2.
			timeSlider.value += Time.deltaTime * GameGlobalInfo.GlobalInfo.timeLimit;
			// A category whose target for selLevelNo is 0 counts as met from the start.
			if(deadSwimmans >= GameGlobalInfo.GlobalInfo.swimmanKills[GameGlobalInfo.GlobalInfo.selLevelNo] && 
			   deadBoatmans >= GameGlobalInfo.GlobalInfo.boatmanKills[GameGlobalInfo.GlobalInfo.selLevelNo] &&
			   deadYachtmans >= GameGlobalInfo.GlobalInfo.yachtmanKills[GameGlobalInfo.GlobalInfo.selLevelNo] &&
			   deadBeachmans >= GameGlobalInfo.GlobalInfo.beachmanKills[GameGlobalInfo.GlobalInfo.selLevelNo] &&
			   deadHousemans >= GameGlobalInfo.GlobalInfo.housemanKills[GameGlobalInfo.GlobalInfo.selLevelNo])
			{
				GameGlobalInfo.GlobalInfo.gameState = GameGlobalInfo.GlobalInfo.enumGameState.LevelEnd;
				// LevelEnd is set before the delay, so kills and the fail check stop during the
				// one-second wait.
				Invoke("Congrat", 1f);
				return;
			}
		}
		else if(col.gameObject.tag=="Building")
		{
			whaleAudio.PlayOneShot(breakSound);
		}
		else if(col.gameObject.tag=="Deck")
		{
			whaleAudio.PlayOneShot(breakSound);
			deckPaticle.Play();
			StartCoroutine(BreakDeck(col.gameObject));
		}
	}
	
	/// <summary>
	/// The deck stays visible for 0.4 seconds while its particle plays.
	/// </summary>
	IEnumerator BreakDeck(GameObject coll)
	{
		yield return new WaitForSeconds(0.4f);
		coll.SetActive(false);
	}
	
	/// <summary>
	/// Lerping clear to black at 0.7 tints the fade plane black at 0.7 alpha over the frozen scene.
	/// </summary>
	void FadeInScreen()
	{
		Time.timeScale = 0;
		myTouchController.gameObject.SetActive(false);
		uiControlls.SetActive(false);
		fadePlane.GetComponent<Renderer>().material.color = Color.Lerp(Color.clear, Color.black, 0.7f);
		whaleAudio.Stop();
	}
	
	/// <summary>
	/// Each counter rises by one per kill but stops at the level target, and its label reads
	/// "target / count", e.g. "5 / 3"; the swimmer label is rewritten on every swimmer kill, the
	/// others only when their count rises.
	/// </summary>
	void ShowKillScore(string deadTag)
	{
		if(deadTag=="SwimMan" || deadTag=="SwimWoman")
		{
			if(deadSwimmans < GameGlobalInfo.GlobalInfo.swimmanKills[GameGlobalInfo.GlobalInfo.selLevelNo])
				deadSwimmans += 1;
			playerCtl.swimmanScore.text =  GameGlobalInfo.GlobalInfo.swimmanKills[GameGlobalInfo.GlobalInfo.selLevelNo] + " / " + deadSwimmans.ToString();
		}
		else if(deadTag=="BoatMan" || deadTag=="BoatWoman")
		{
			if(deadBoatmans < GameGlobalInfo.GlobalInfo.boatmanKills[GameGlobalInfo.GlobalInfo.selLevelNo])
			{
				deadBoatmans += 1;
				playerCtl.boatmanScore.text =  GameGlobalInfo.GlobalInfo.boatmanKills[GameGlobalInfo.GlobalInfo.selLevelNo] + " / " + deadBoatmans.ToString();
			}
		}
		else if(deadTag=="YachtMan" || deadTag=="YachtWoman")
		{
			if(deadYachtmans < GameGlobalInfo.GlobalInfo.yachtmanKills[GameGlobalInfo.GlobalInfo.selLevelNo])
			{
				deadYachtmans += 1;
				playerCtl.yachtmanScore.text =  GameGlobalInfo.GlobalInfo.yachtmanKills[GameGlobalInfo.GlobalInfo.selLevelNo] + " / " + deadYachtmans.ToString();
			}
		}
		else if(deadTag=="BeachMan" || deadTag=="BeachWoman")
		{
			if(deadBeachmans < GameGlobalInfo.GlobalInfo.beachmanKills[GameGlobalInfo.GlobalInfo.selLevelNo])
			{
				deadBeachmans += 1;
				playerCtl.beachmanScore.text =  GameGlobalInfo.GlobalInfo.beachmanKills[GameGlobalInfo.GlobalInfo.selLevelNo] + " / " + deadBeachmans.ToString();
			}
		}
		else if(deadTag=="HouseMan" || deadTag=="HouseWoman")
		{
			if(deadHousemans < GameGlobalInfo.GlobalInfo.housemanKills[GameGlobalInfo.GlobalInfo.selLevelNo])
			{
				deadHousemans += 1;
				playerCtl.housemanScore.text =  GameGlobalInfo.GlobalInfo.housemanKills[GameGlobalInfo.GlobalInfo.selLevelNo] + " / " + deadHousemans.ToString();
			}
		}
	}
	
	public void IncreaseScore()
	{
	}
	
	/// <summary>
	/// The three-second wait for the death animation runs before FadeInScreen, while time still
	/// moves.
	/// </summary>
	IEnumerator Failed()
	{
		Myads.instance.ShowRewardBasedVideo();
		GameGlobalInfo.GlobalInfo.gameState = GameGlobalInfo.GlobalInfo.enumGameState.LevelEnd;
		playerCtl.playerAnimation.Play("Death");
		yield return new WaitForSeconds(3f);
		FadeInScreen();
		FailedWin.SetActive(true);
	}
	
	/// <summary>
	/// Level index 4 opens the final window; otherwise "MaxLevel" is raised to the next index only
	/// when getMaxLevel is lower, e.g. finishing index 1 with max 1 stores 2.
	/// </summary>
	void Congrat()
	{
		Time.timeScale = 0;
		Myads.instance.ShowRewardBasedVideo();
		FadeInScreen();
		if(GameGlobalInfo.GlobalInfo.selLevelNo == 4) {
			lastCongratWin.SetActive(true);
			
		}
		else {
			if(GameGlobalInfo.GlobalInfo.getMaxLevel() < GameGlobalInfo.GlobalInfo.selLevelNo +1)
				PlayerPrefs.SetInt("MaxLevel", GameGlobalInfo.GlobalInfo.selLevelNo +1);
			CongratWin.SetActive(true);
		}
	}
	
	IEnumerator SetKillFlag()
	{
		killWhileFlag = true;
		yield return new WaitForSeconds(1f);
		killWhileFlag = false;
	}
}
