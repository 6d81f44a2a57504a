/*
 * Moves and presents the player during a level. StartLevel turns on the level set and start pose
 * for selLevelNo, shows the kill labels that KillScript later fills, and resets the timer, time
 * scale and currTimes. FixedUpdate turns the touch axes into Rigidbody velocity, with run and jump
 * modes set by RunPlayer and Jump. Update reads keys, pushes back from "Block_R" walls, picks turn
 * animations and rotates. Contact with "Plane" sets the shared groundFlag, and the other public
 * methods are button handlers that freeze and resume play through FadeInScreen and FadeOutScreen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
	public GameObject[] levelSets;
	public Transform[] playerStartPositions;
	public Transform scorePos1;
	public Transform scorePos2;
	public GameObject swimmanScorePos;
	public GameObject boatmanScorePos;
	public GameObject yachtmanScorePos;
	public GameObject beachmanScorePos;
	public GameObject housemanScorePos;
	public UILabel swimmanScore;
	public UILabel boatmanScore;
	public UILabel yachtmanScore;
	public UILabel beachmanScore;
	public UILabel housemanScore;
	public TouchController myTouchController;
	public GameObject uiControlls;
	public GameObject pauseWin;
	public GameObject exitWin;
	public GameObject FailedWin;
	public UILabel LevelLabel;
	public Animation playerAnimation;
	public GameObject waterParticle;
	public UISlider timeSlider;
	public AudioClip playerVoice;
	public AudioSource gameAudioSource;
	public AudioClip breakSound;
	public Texture2D TargetTexture;
	Vector2 enemyTargetSize;
	public float forwardSpeed = 800f;
	public float forwardRunSpeed = 3500f;
	const float runSeconds = 0.7f;
	/// <summary>
	/// Counts the current run down from runSeconds in FixedUpdate and is reset when the run ends.
	/// </summary>
	float currRunSeconds = runSeconds;
	float DistanceSee = 5000;
	Vector3 dir = new Vector3(0, 0, 0);
	GameObject[] objs;
	Vector3 screenPos;
	float str, spd;
	bool jumpFlag;
	bool runFlag;
	public GameObject CongratWin;
	public GameObject fadePlane;
	CharacterController charact;
	RaycastHit hit;
	
	// Use this for initialization
	void Start () 
	{
		// Both marker sides scale with screen width; a 1000-pixel-wide screen and a 64 by 64
		// texture give a 38.4-pixel square.
		enemyTargetSize.x = Screen.width * TargetTexture.width * 0.0006f;
		enemyTargetSize.y = Screen.width * TargetTexture.height * 0.0006f;
		StartLevel();
	}
	
	public void StartLevel()
	{
		Myads.instance.ShowInterstitial();
		GameGlobalInfo.GlobalInfo.gameState = GameGlobalInfo.GlobalInfo.enumGameState.Ingame;
		GameGlobalInfo.GlobalInfo.groundFlag = false;
		if(GameGlobalInfo.GlobalInfo.soundFlag)
		{
			AudioListener.volume = 1f;
			gameAudioSource.Play();
		}
		// Time scale persists across scene loads, and the end and pause screens leave it at 0, so
		// it is restored here.
		Time.timeScale = 1;
		timeSlider.value = 1;
		myTouchController.gameObject.SetActive(true);
		uiControlls.SetActive(true);
		fadePlane.GetComponent<Renderer>().material.color = Color.Lerp(Color.clear, Color.black, 0f);
		// levelSets and playerStartPositions need an entry at each playable selLevelNo.
		levelSets[GameGlobalInfo.GlobalInfo.selLevelNo].SetActive(true);
		this.transform.position = playerStartPositions[GameGlobalInfo.GlobalInfo.selLevelNo].position;
		this.transform.localRotation = playerStartPositions[GameGlobalInfo.GlobalInfo.selLevelNo].rotation;
		// Levels 0 to 2 show swimmers at scorePos1 and a second category at scorePos2, level 3
		// shows yachts only, and any other index shows houses only, each label starting at "target
		// / 0".
		if(GameGlobalInfo.GlobalInfo.selLevelNo == 0) {
			swimmanScorePos.transform.position = scorePos1.position;
			boatmanScorePos.transform.position = scorePos2.position;
			swimmanScorePos.SetActive(true);
			boatmanScorePos.SetActive(true);
			swimmanScore.text =  GameGlobalInfo.GlobalInfo.swimmanKills[GameGlobalInfo.GlobalInfo.selLevelNo] + " / 0";
			boatmanScore.text =  GameGlobalInfo.GlobalInfo.boatmanKills[GameGlobalInfo.GlobalInfo.selLevelNo] + " / 0";
		}
		else if(GameGlobalInfo.GlobalInfo.selLevelNo == 1)
		{
			swimmanScorePos.transform.position = scorePos1.position;
			beachmanScorePos.transform.position = scorePos2.position;
			swimmanScorePos.SetActive(true);
			beachmanScorePos.SetActive(true);
			swimmanScore.text =  GameGlobalInfo.GlobalInfo.swimmanKills[GameGlobalInfo.GlobalInfo.selLevelNo] + " / 0";
			beachmanScore.text =  GameGlobalInfo.GlobalInfo.beachmanKills[GameGlobalInfo.GlobalInfo.selLevelNo] + " / 0";
		}
		else if(GameGlobalInfo.GlobalInfo.selLevelNo == 2)
		{
			swimmanScorePos.transform.position = scorePos1.position;
			yachtmanScorePos.transform.position = scorePos2.position;
			swimmanScorePos.SetActive(true);
			yachtmanScorePos.SetActive(true);
			swimmanScore.text =  GameGlobalInfo.GlobalInfo.swimmanKills[GameGlobalInfo.GlobalInfo.selLevelNo] + " / 0";
			yachtmanScore.text =  GameGlobalInfo.GlobalInfo.yachtmanKills[GameGlobalInfo.GlobalInfo.selLevelNo] + " / 0";
		}
		else if(GameGlobalInfo.GlobalInfo.selLevelNo == 3)
		{
			yachtmanScorePos.transform.position = scorePos1.position;
			yachtmanScorePos.SetActive(true);
			yachtmanScore.text =  GameGlobalInfo.GlobalInfo.yachtmanKills[GameGlobalInfo.GlobalInfo.selLevelNo] + " / 0";
		}
		else
		{
			housemanScorePos.SetActive(true);
			housemanScore.text =  GameGlobalInfo.GlobalInfo.housemanKills[GameGlobalInfo.GlobalInfo.selLevelNo] + " / 0";
		}
		timeSlider.value = 1;
		// currTimes is the number of seconds KillScript takes to drain a full slider.
		GameGlobalInfo.GlobalInfo.currTimes = GameGlobalInfo.GlobalInfo.initTimeLimit;
		StartCoroutine("LevelNumShow");
	}
	
	// Update is called once per frame
	void FixedUpdate () 
	{
		// After LevelEnd the velocity is no longer rewritten.
		if(GameGlobalInfo.GlobalInfo.gameState==GameGlobalInfo.GlobalInfo.enumGameState.LevelEnd)
			return;

		str = myTouchController.GetAxis("Horizontal");
		spd = myTouchController.GetAxis("Vertical");
		// At a 0.02-second step a run lasts 35 fixed steps, then the walk animation returns to
		// speed 1.
		if(runFlag)
		{	 
			if(currRunSeconds > 0)
			{
				currRunSeconds -= Time.deltaTime;
			}
			else
			{
				playerAnimation.CrossFade("PlayerWalk");
				playerAnimation["PlayerWalk"].speed = 1;
				runFlag = false;
				currRunSeconds = runSeconds;
			}
		}
		// The water effect shows only while there is axis input and the player is off the ground.
		if((spd==0 && str==0) || GameGlobalInfo.GlobalInfo.groundFlag)
			waterParticle.SetActive(false);
		else 
			waterParticle.SetActive(true);
		
		// A jump goes full speed forward whatever the stick; a run with exactly zero vertical
		// input still goes full run speed because spd becomes 1, while a walk scales by the axis,
		// so -0.5 with the default 800 gives -400 along forward.
		if(jumpFlag)
		{
			if(runFlag)
				this.GetComponent<Rigidbody>().velocity = this.transform.forward * forwardRunSpeed;
			else
				this.GetComponent<Rigidbody>().velocity = this.transform.forward * forwardSpeed;
		}
		else
		{
			if(runFlag)
			{
				if(spd==0)
					spd = 1;
				this.GetComponent<Rigidbody>().velocity = this.transform.forward * forwardRunSpeed * spd;
			}
			else
			{
				this.GetComponent<Rigidbody>().velocity = this.transform.forward * forwardSpeed * spd;
			}
		}
	}
	
	void Update()
	{
		// GetKeyDown holds for one frame only, so keys are read once a frame; as before, not while
		// time is stopped or after the level ends.
		if(Time.timeScale > 0 && GameGlobalInfo.GlobalInfo.gameState!=GameGlobalInfo.GlobalInfo.enumGameState.LevelEnd)
			KeyboardInput();
		// A 2-unit ray to the player's right that hits "Block_R" moves the player backward in
		// local space at 3 units per second and skips the rest of this frame, turning included.
		if( Physics.Raycast( this.transform.position, this.transform.TransformDirection(             1,0f,0f), out hit, 2f)) {
				if(hit.collider.tag=="Block_R"){
				this.transform.Translate(             -(Vector3.forward)*3f*Time.deltaTime);
				return;
				}
		}
		if(GameGlobalInfo.GlobalInfo.gameState==GameGlobalInfo.GlobalInfo.enumGameState.LevelEnd)
			return;

		// Turn animations switch past ±0.7 steering and only while not jumping, running or eating,
		// so those animations are not cut off.
		if(!jumpFlag && !runFlag && GameGlobalInfo.GlobalInfo.gameState == GameGlobalInfo.GlobalInfo.enumGameState.Ingame && !playerAnimation.IsPlaying("Eat"))
		{
				if(str < -0.7f)
					playerAnimation.CrossFade("LeftRound");
				else if(str > 0.7f)
					playerAnimation.CrossFade("RightRound");
				else
					playerAnimation.CrossFade("PlayerWalk");
		}
		// Turning uses str from the last FixedUpdate and still applies while jumping, running or
		// eating.
		this.transform.RotateAroundLocal(Vector3.up, Time.deltaTime*str);
	}
	
	void OnGUI()
	{
		if(GameGlobalInfo.GlobalInfo.gameState != GameGlobalInfo.GlobalInfo.enumGameState.Ingame)
			return;
		// The tag search runs on every OnGUI call, which can come several times a frame.
		objs = GameObject.FindGameObjectsWithTag("TargetMan");
		for(int i=0;i<objs.Length;i++)
		{       
	        if(objs[i] != null)
			{
				dir = (objs[i].transform.position - this.transform.position).normalized;
				// A marker needs the target within 60 degrees of the player's forward, closer than
				// DistanceSee, and within 120 degrees of the camera's forward.
				if(Vector3.Dot(dir, this.transform.forward) >= 0.5f)
				{
					float distance = Vector3.Distance(objs[i].transform.position, this.transform.position);
					if(DistanceSee > distance)
					{
						dir = (objs[i].transform.position - Camera.main.transform.position).normalized;
						if(Vector3.Dot(dir, Camera.main.transform.forward) > -0.5f)
						{
							screenPos = Camera.main.WorldToScreenPoint(objs[i].transform.position);
							// GUI y grows downward, so the screen point's y is flipped; the marker
							// is centred on x with its bottom edge at the target.
							GUI.DrawTexture(new Rect(screenPos.x - enemyTargetSize.x/2f, Screen.height - screenPos.y - enemyTargetSize.y, enemyTargetSize.x, enemyTargetSize.y), TargetTexture);
						}
					}
				}
			}
		}
	}
	
	public void RunPlayer()
	{
		// Run requests are ignored once time has run out; the walk clip at speed 7 shows the
		// sprint.
		if(timeSlider.value <= 0)
			return;
		runFlag = true;
		playerAnimation.CrossFade("PlayerWalk");
		playerAnimation["PlayerWalk"].speed = 7f;
	}
	
	public void Jump()
	{
		// A jump starts only in the water, outside another jump, and while time remains.
		if(!jumpFlag && !GameGlobalInfo.GlobalInfo.groundFlag && timeSlider.value > 0)
		{
			StartCoroutine(JumpAction());
		}
	}
	
	IEnumerator LevelNumShow()
	{
		LevelLabel.text = "Level " + (GameGlobalInfo.GlobalInfo.selLevelNo+1);
		LevelLabel.gameObject.SetActive(true);
		yield return new WaitForSeconds(.8f);
		LevelLabel.gameObject.SetActive(false);
	}
	
	IEnumerator JumpAction()
	{
		jumpFlag = true;
		playerAnimation.CrossFade("Jump");
		// The jump lasts the Jump clip's length in scaled time.
		yield return new WaitForSeconds(playerAnimation.GetClip("Jump").length);
		playerAnimation.CrossFade("PlayerWalk");
		jumpFlag = false;
	}
	
	void OnTriggerEnter(Collider col)
	{
		if(col.gameObject.tag=="Building")
		{
			gameAudioSource.PlayOneShot(breakSound);
		}
	}
	
	void OnCollisionEnter(Collision collision) 
    {
		// Touching "Plane" frees rotation and sets groundFlag, which blocks jumps, the water
		// effect and KillScript's splash; leaving it restores both.
		if(collision.gameObject.tag=="Plane")
		{
			this.GetComponent<Rigidbody>().freezeRotation = false;
        	GameGlobalInfo.GlobalInfo.groundFlag = true; 
		}
		else if(collision.gameObject.tag=="Building")
		{
			gameAudioSource.PlayOneShot(breakSound);
		}
    }
	
	void OnCollisionExit(Collision collision) 
	{
		if(collision.gameObject.tag=="Plane")
		{
			this.GetComponent<Rigidbody>().freezeRotation = true;
	        GameGlobalInfo.GlobalInfo.groundFlag = false; 
		}
    }
	
	public void OnPlayerVoice()
	{
		if(timeSlider.value <= 0)
			return;
		gameAudioSource.PlayOneShot(playerVoice);
	}
	
	/// <summary>
	/// Reloading GamePlay reruns StartLevel, which restores the time scale the pause froze.
	/// </summary>
	public void Replay()
	{
		pauseWin.SetActive(false);
			Application.LoadLevel("GamePlay");
	}
	
	public void Retry()
	{
		FailedWin.SetActive(false);
		Application.LoadLevel("GamePlay");
	}
	
	public void NextLevel()
	{
		CongratWin.SetActive(false);
		// selLevelNo lives in GameGlobalInfo, so the reloaded scene's StartLevel builds the next
		// level.
		GameGlobalInfo.GlobalInfo.selLevelNo = GameGlobalInfo.GlobalInfo.selLevelNo+1;
		Application.LoadLevel("GamePlay");
	}
	
	public void Exit()
	{
		Application.Quit();
	}
	
	public void GamePause()
	{
		FadeInScreen();
		pauseWin.SetActive(true);
	}
	
	public void GameResume()
	{
		pauseWin.SetActive(false);
		FadeOutScreen();
	}
	
	/// <summary>
	/// Freezes play, hides controls, darkens the fade plane to 0.7 alpha and stops the music;
	/// FadeOutScreen undoes each step, restarting music only with sound on.
	/// </summary>
	void FadeInScreen()
	{
		Time.timeScale = 0;
		myTouchController.gameObject.SetActive(false);
		uiControlls.SetActive(false);
		fadePlane.GetComponent<Renderer>().material.color = Color.Lerp(Color.clear, Color.black, 0.7f);
		gameAudioSource.Stop();
	}
	
	void FadeOutScreen()
	{
		Time.timeScale = 1;
		myTouchController.gameObject.SetActive(true);
		uiControlls.SetActive(true);
		fadePlane.GetComponent<Renderer>().material.color = Color.Lerp(Color.clear, Color.black, 0f);
		if(GameGlobalInfo.GlobalInfo.soundFlag)
			gameAudioSource.Play();
	}
	
	public void LoadMainMenu()
	{
		Application.LoadLevel("MainMenu");
	}
	
	public void ShowExit()
	{
		pauseWin.SetActive(false);
		exitWin.SetActive(true);
	}
	
	public void quitYesButtonPress()
	{
		Application.Quit();
	}
	
	public void quitNoButtonPress()
	{
		// Dismissing the exit prompt resumes the game that the pause stopped.
		FadeOutScreen();
		exitWin.SetActive(false);
	}
	
	/// <summary>
	/// Up arrow runs and Escape pauses; number keys 1 to 6 set selLevelNo 0 to 5 and reload
	/// GamePlay, read with GetKey, so a held key triggers on each frame it is read.
	/// </summary>
	void KeyboardInput()
	{
		if(Input.GetKeyDown(KeyCode.UpArrow))
		{
			RunPlayer();
		}
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			GamePause();
		}
		if(Input.GetKey(KeyCode.Alpha1))
		{
			GameGlobalInfo.GlobalInfo.selLevelNo = 0;
			Application.LoadLevel("GamePlay");
		}
		if(Input.GetKey(KeyCode.Alpha2))
		{
			GameGlobalInfo.GlobalInfo.selLevelNo = 1;
			Application.LoadLevel("GamePlay");
		}
		if(Input.GetKey(KeyCode.Alpha3))
		{
			GameGlobalInfo.GlobalInfo.selLevelNo = 2;
			Application.LoadLevel("GamePlay");
		}
		if(Input.GetKey(KeyCode.Alpha4))
		{
			GameGlobalInfo.GlobalInfo.selLevelNo = 3;
			Application.LoadLevel("GamePlay");
		}
		if(Input.GetKey(KeyCode.Alpha5))
		{
			GameGlobalInfo.GlobalInfo.selLevelNo = 4;
			Application.LoadLevel("GamePlay");
		}
		if(Input.GetKey(KeyCode.Alpha6))
		{
			GameGlobalInfo.GlobalInfo.selLevelNo = 5;
			Application.LoadLevel("GamePlay");
		}
	}
}
