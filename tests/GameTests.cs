/*
 * Each test builds a scene from Scenes.Register and drives it the way a player would: it sets the
 * touch stick, adds keys, or taps button methods directly. It then checks printed lines, which
 * objects are active, label texts and GlobalInfo. The engine, GlobalInfo, PlayerPrefs and the
 * console writer are all static, so the constructor resets them before each test and tests run one
 * at a time. Scene loads are deferred, so each helper that changes scene runs one frame for the
 * new scene to be built and its scripts started.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using GlobalInfo = GameGlobalInfo.GlobalInfo;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The example's scenes, run frame by frame through the engine stand-in; a frame is 0.02 s.
public class GameTests
{
	readonly StringWriter output = new StringWriter();
	
	/// <summary>
	/// xUnit makes a new instance for each test, so this constructor resets the statics that
	/// earlier tests changed. Engine.objects is not reset here; the next scene load clears it.
	/// </summary>
	public GameTests()
	{
		Console.SetOut(output);
		Scenes.Register();
		Screen.width = 800;
		Screen.height = 480;
		AudioListener.volume = 1;
		TouchController.horizontal = TouchController.vertical = 0;
		GlobalInfo.soundFlag = true;
		PlayerPrefs.SetInt("MaxLevel", 0);
	}
	
	string Out { get { return output.ToString(); } }
	/// <summary>
	/// Only whole lines equal to the text are counted, not longer lines that contain it.
	/// </summary>
	int Lines(string line) { return Out.Split(Environment.NewLine).Count(l => l == line); }
	static void Frames(int n) { while(n-- > 0) Engine.Frame(); }
	/// <summary>
	/// Returns the first object with that name, active or not, and throws when there is none.
	/// </summary>
	static GameObject Find(string name) { return Engine.objects.First(o => o.name == name); }
	/// <summary>
	/// Returns the first component of type T on any object, including inactive ones.
	/// </summary>
	static T Get<T>() { return Engine.objects.Select(o => o.GetComponent<T>()).First(c => c != null); }
	static PlayerController Player { get { return Get<PlayerController>(); } }
	static string Label(string name) { return Find(name).GetComponent<UILabel>().text; }
	/// <summary>
	/// Calls the method on the first active script with a public method of that name, unlike the
	/// host's tap command, which calls every such script. Throws when no active script has one.
	/// </summary>
	static void Tap(string method) { Engine.Call(Engine.Active<MonoBehaviour>().First(s => s.GetType().GetMethod(method) != null), method); }
	
	/// <summary>
	/// This frame builds the requested scene, starts its scripts and runs their first Update and
	/// OnGUI.
	/// </summary>
	static void Load(string scene)
	{
		Application.LoadLevel(scene);
		Engine.Frame();
	}
	
	/// <summary>
	/// selLevelNo is set before the load so that the level's Start reads it. The stick is set
	/// after, so the load frame runs with the previous value, which is 0 in a fresh test.
	/// </summary>
	static void Play(int level, float stick = 0)
	{
		GlobalInfo.selLevelNo = level;
		Load("GamePlay");
		TouchController.vertical = stick;
	}
	
	[Fact]
	public void Loading_loads_GamePlay_at_once()
	{
		// The first frame starts LoadingScript, and the GamePlay scene it asks for is built in the
		// next frame.
		Load("Loading");
		Engine.Frame();
		Assert.Equal("GamePlay", Application.loadedLevelName);
		Assert.Contains("scene GamePlay", Out);
	}
	
	[Fact]
	public void Sound_switch_flips_flag_volume_sprite_and_music()
	{
		Load("MainMenu");
		Assert.Equal("sound", Get<UIButton>().normalSprite);
		Tap("PressSound");
		Assert.Equal((false, 0f, "sound off"), (GlobalInfo.soundFlag, AudioListener.volume, Get<UIButton>().normalSprite));
		Play(0);
		Assert.False(Player.gameAudioSource.isPlaying);
		Load("MainMenu");
		Assert.Equal("sound off", Get<UIButton>().normalSprite);
		Tap("PressSound");
		Assert.Equal((true, 1f, "sound"), (GlobalInfo.soundFlag, AudioListener.volume, Get<UIButton>().normalSprite));
		Play(0);
		Assert.Contains("play music", Out);
	}
	
	[Fact]
	public void Main_menu_buttons()
	{
		Load("MainMenu");
		Tap("ShowExitWin");
		Assert.Contains("ad: interstitial", Out);
		Assert.False(Find("MainWin").activeSelf);
		Assert.True(Find("ExitWin").activeSelf);
		Tap("PressNo");
		Assert.True(Find("MainWin").activeSelf);
		Assert.False(Find("ExitWin").activeSelf);
		Tap("PressMore");
		Tap("PressRate");
		// Each of the two buttons prints one store url line.
		Assert.Equal(2, Out.Split("url https://play.google.com/store/apps/").Length - 1);
		Tap("LoadSelectLevel");
		// LoadSelectLevel only requests the scene, and this frame loads it.
		Engine.Frame();
		Assert.True(GlobalInfo.hideBanner);
		Assert.Equal("SelectLevel", Application.loadedLevelName);
		Load("MainMenu");
		Tap("PressYes");
		Assert.True(Engine.quit);
		// quit is static and the constructor does not reset it.
		Engine.quit = false;
	}
	
	[Fact]
	public void GuiScale_scales_insets_and_offsets_and_fonts_by_width_only()
	{
		// Against the 800x480 layout, 1600x720 gives ratios of 2 across and 1.5 down. So inset
		// (100, 60, 200, 100) becomes (200, 90, 400, 150), offset (400, 240) becomes (800, 360),
		// and font size 20 doubles to 40.
		Screen.width = 1600;
		Screen.height = 720;
		Load("MainMenu");
		Rect inset = Get<GUITexture>().pixelInset;
		Assert.Equal((200f, 90f, 400f, 150f), (inset.x, inset.y, inset.width, inset.height));
		GUIText text = Get<GUIText>();
		Assert.Equal((800f, 360f, 40), (text.pixelOffset.x, text.pixelOffset.y, text.fontSize));
	}
	
	[Fact]
	public void Level_set_up()
	{
		// Setting it to a value other than 60 shows that the level start restores initTimeLimit.
		GlobalInfo.currTimes = 5;
		Play(2);
		Assert.Contains("ad: interstitial" + Environment.NewLine + "play music", Out);
		Assert.Equal((GlobalInfo.enumGameState.Ingame, 1f, 60f), (GlobalInfo.gameState, Time.timeScale, GlobalInfo.currTimes));
		Assert.Equal(1f, Player.timeSlider.value, 3);
		Assert.True(Find("Stick").activeSelf && Find("Controls").activeSelf);
		Assert.Equal(0f, Find("Fade").GetComponent<Renderer>().material.color.a);
		// Level 3 is index 2, and its start stands at x 2000.
		Assert.Equal(new[] { false, false, true, false, false }, Player.levelSets.Select(s => s.activeSelf));
		Assert.Equal(new Vector3(2000, 0, 0), Player.transform.position);
		// GlobalInfo's targets at index 2 are 3 swimmers and 2 yachtsmen and 0 of every other
		// kind, so only those two score labels and the level label show.
		Assert.Equal(new[] { "LevelLabel", "SwimScore", "YachtScore" }, Engine.Active<UILabel>().Select(l => l.gameObject.name).OrderBy(n => n));
		Assert.Equal(("3 / 0", "2 / 0", "Level 3"), (Label("SwimScore"), Label("YachtScore"), Label("LevelLabel")));
		// The first score shown takes scorePos1 at (-300, 0, 200).
		Assert.Equal(new Vector3(-300, 0, 200), Find("SwimScore").transform.position);
		// 40 frames are 0.8 s.
		Frames(40);
		Assert.False(Find("LevelLabel").activeSelf);
	}
	
	[Fact]
	public void Stick_drives_turns_and_sprays()
	{
		// Five frames take the player from z 0 to 80, which is 16 units a frame or 800 a second.
		Play(0, 1);
		Frames(5);
		Assert.Equal(new Vector3(0, 0, 80), Player.transform.position);
		Assert.True(Find("Spray").activeSelf);
		TouchController.vertical = 0;
		TouchController.horizontal = 1;
		Frames(10);
		// For a turn about y, rotation.y is the sine of half the angle, so 2·asin gives the yaw in
		// radians. A yaw of 0.2 after 10 frames is 1 radian a second.
		Assert.Equal(0.2f, 2 * (float)Math.Asin(Player.transform.rotation.y), 4);
		Assert.True(Player.playerAnimation.IsPlaying("RightRound"));
		TouchController.horizontal = 0;
		Frames(1);
		Assert.False(Find("Spray").activeSelf);
	}
	
	[Fact]
	public void Run_lasts_0_7_s_and_jump_lasts_its_clip()
	{
		Play(0);
		// off the level's line of people, so that no catch ends the level
		Player.transform.position = new Vector3(-500, 0, 0);
		Engine.keys.Add(KeyCode.UpArrow);
		// read in that frame's Update, the run moves the body from the next physics step
		Frames(2);
		Rigidbody body = Player.GetComponent<Rigidbody>();
		Assert.Equal((3500f, 7f), (body.velocity.z, Player.playerAnimation["PlayerWalk"].speed));
		// 0.7 s is 35 frames: the run is still on 35 frames after the key and has ended 3 frames
		// later.
		Frames(33);
		Assert.Equal(3500f, body.velocity.z);
		Frames(3);
		Assert.Equal((0f, 1f), (body.velocity.z, Player.playerAnimation["PlayerWalk"].speed));
		Tap("Jump");
		// Jump is added with the default 1 s length and Once mode, so it plays for 50 frames:
		// still on at 48 and ended by 52.
		Frames(48);
		Assert.Equal(800f, body.velocity.z);
		Assert.True(Player.playerAnimation.IsPlaying("Jump"));
		Frames(4);
		Assert.Equal(0f, body.velocity.z);
	}
	
	[Fact]
	public void Block_R_on_the_right_pushes_back_and_stops_turning()
	{
		Play(3);
		// The block's centre is 1.6 units right of the player's start. With radii 1 and 0.5, their
		// colliders begin 0.1 apart.
		TouchController.horizontal = 1;
		Frames(3);
		Assert.True(Player.transform.position.z < -0.1f);
		Assert.Equal(Quaternion.identity, Player.transform.rotation);
	}
	
	[Fact]
	public void Plane_sets_ground_blocks_jump_and_water_and_leaving_undoes_it()
	{
		// Level 2's Beach, radius 150 at z 675, overlaps the player's radius-1 collider while the
		// player's z lies between 524 and 826.
		Play(1, 1);
		Frames(40);
		Assert.True(GlobalInfo.groundFlag);
		Assert.False(Player.GetComponent<Rigidbody>().freezeRotation);
		Assert.False(Find("Spray").activeSelf);
		Tap("Jump");
		Engine.Frame();
		Assert.False(Player.playerAnimation.IsPlaying("Jump"));
		Assert.Equal((3, 4), (Lines("particles water"), Lines("particles blood")));
		Frames(15);
		Assert.False(GlobalInfo.groundFlag);
		Assert.True(Player.GetComponent<Rigidbody>().freezeRotation);
	}
	
	[Fact]
	public void Catch_eats_cries_splashes_counts_and_adds_time()
	{
		Play(0, 1);
		Player.timeSlider.value = 0.5f;
		// At 16 units a frame the player reaches z 112 on the seventh frame. That is past 109,
		// where it first overlaps the first SwimMan's radius-40 trigger at z 150.
		Frames(7);
		Assert.Equal(new[] { "sound man", "particles water", "particles blood" }, Out.Split(Environment.NewLine).SkipWhile(l => l != "sound man").Take(3));
		Assert.True(Player.playerAnimation.IsPlaying("Eat"));
		Assert.Equal("3 / 1", Label("SwimScore"));
		Assert.False(Engine.objects.First(o => o.tag == "SwimMan").activeSelf);
		// The expected value is seven frames of drain at 0.02/60 each, plus 0.1 for the catch.
		Assert.Equal(0.5f - 7 * 0.02f / 60 + 0.1f, Player.timeSlider.value, 4);
		Frames(10);
		Assert.Contains("sound woman", Out);
	}
	
	[Fact]
	public void Deck_breaks_and_goes_after_0_4_s_and_Building_breaks()
	{
		Play(2, 1);
		Frames(35);
		Assert.Contains("sound break" + Environment.NewLine + "particles deck", Out);
		Assert.True(Find("Deck").activeSelf);
		Frames(20);
		// 0.4 s is 20 frames.
		Assert.False(Find("Deck").activeSelf);
		Play(4, 1);
		Frames(17);
		Assert.Equal(3, Lines("sound break"));
	}
	
	[Fact]
	public void Bar_drains_then_fails_with_ad_death_and_Failed_window_3_s_later()
	{
		Play(0);
		float before = Player.timeSlider.value;
		Engine.Frame();
		// A full bar lasts initTimeLimit, 60 s, so one 0.02 s frame drains 0.02/60, about 0.00033.
		Assert.Equal(0.02f / 60, before - Player.timeSlider.value, 6);
		Player.timeSlider.value = 0.0001f;
		Frames(2);
		Assert.Contains("ad: reward video", Out);
		Assert.Equal(GlobalInfo.enumGameState.LevelEnd, GlobalInfo.gameState);
		Assert.True(Player.playerAnimation.IsPlaying("Death"));
		// The Failed window opens 3 s, 150 frames, after the bar was emptied: still shut 148
		// frames on and open 2 frames later.
		Frames(148);
		Assert.False(Find("FailedWin").activeSelf);
		Frames(2);
		Assert.True(Find("FailedWin").activeSelf);
		Assert.Equal(0f, Time.timeScale);
		Assert.False(Find("Stick").activeSelf || Find("Controls").activeSelf || Player.gameAudioSource.isPlaying);
		Assert.Equal(0.7f, Find("Fade").GetComponent<Renderer>().material.color.a, 4);
	}
	
	[Fact]
	public void All_targets_met_end_the_level_and_Congrat_opens_1_s_later()
	{
		Play(0, 1);
		Frames(55);
		Assert.Equal(GlobalInfo.enumGameState.LevelEnd, GlobalInfo.gameState);
		// Congrat opens 1 s, 50 frames, after the level ends: shut at 48 and open at 50.
		Frames(48);
		Assert.False(Find("CongratWin").activeSelf);
		Frames(2);
		Assert.True(Find("CongratWin").activeSelf);
		Assert.Contains("ad: reward video", Out);
		// Clearing the first level raises MaxLevel from 0 to 1.
		Assert.Equal((0f, 1), (Time.timeScale, PlayerPrefs.GetInt("MaxLevel")));
	}
	
	[Fact]
	public void Markers_only_on_targets_ahead_within_sight_sized_by_width()
	{
		Screen.width = 1280;
		Screen.height = 720;
		Play(0);
		// eight targets: six ahead, one behind, one beyond DistanceSee
		Assert.Equal(6, Engine.drawn.Count);
		Rect marker = Engine.drawn[0];
		// A target straight ahead projects to the screen centre (640, 360), so the marker is
		// centred across with its bottom edge on the centre line.
		Assert.Equal(640 - 49.152f / 2, marker.x, 3);
		Assert.Equal(360 - 49.152f, marker.y, 3);
		Assert.Equal(49.152f, marker.height, 3);
		// side on, the targets are in the camera's view but not within 60 degrees of the heading
		Player.transform.rotation = Quaternion.AngleAxis(90, Vector3.up);
		Engine.Frame();
		Assert.Empty(Engine.drawn);
	}
	
	[Fact]
	public void Pause_resume_exit_prompt_voice_and_reloads()
	{
		Play(0);
		// The key is read in this frame's Update and cleared after it.
		Engine.keys.Add(KeyCode.Escape);
		Engine.Frame();
		Assert.Equal((0f, true, false), (Time.timeScale, Find("PauseWin").activeSelf, Find("Controls").activeSelf));
		Tap("GameResume");
		Assert.Equal((1f, false, true), (Time.timeScale, Find("PauseWin").activeSelf, Find("Controls").activeSelf));
		Tap("GamePause");
		Tap("ShowExit");
		Assert.True(Find("ExitWin").activeSelf);
		Tap("quitNoButtonPress");
		Assert.Equal((1f, false, true, true, 0f), (Time.timeScale, Find("ExitWin").activeSelf, Find("Stick").activeSelf, Find("Controls").activeSelf, Find("Fade").GetComponent<Renderer>().material.color.a));
		Tap("OnPlayerVoice");
		Assert.Contains("sound voice", Out);
		Tap("NextLevel");
		// NextLevel only requests a reload, and the next frame builds level index 1.
		Engine.Frame();
		Assert.Equal((1, true), (GlobalInfo.selLevelNo, Find("Level2").activeSelf));
		Tap("Retry");
		Engine.Frame();
		Assert.True(Find("Level2").activeSelf);
		Tap("LoadMainMenu");
		Engine.Frame();
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Play(0);
		Tap("quitYesButtonPress");
		Assert.True(Engine.quit);
		Engine.quit = false;
	}
	
	[Fact]
	public void Number_key_sets_the_level_and_reloads()
	{
		Play(0);
		// Alpha3 chooses index 2, and the reload it asks for is built in the second frame.
		Engine.keys.Add(KeyCode.Alpha3);
		Frames(2);
		Assert.Equal((2, true), (GlobalInfo.selLevelNo, Find("Level3").activeSelf));
	}
	
	[Fact]
	public void Path2_points_and_debug_lines()
	{
		Play(0);
		Path2 path = Get<Path2>();
		// There are three points, and index 1 is Point2 at (100, 0, 0).
		Assert.Equal((3f, new Vector3(100, 0, 0)), (path.Length, path.GetPoint(1)));
		Engine.Call(path, "OnDrawGizmos");
		Assert.Contains("line (0.0, 0.0, 0.0) -> (100.0, 0.0, 0.0) RGBA(1.00, 0.00, 0.00, 1.00)", Out);
		// Three points give two lines. With isDebug off, the count stays at two.
		Assert.Equal(2, Out.Split("line ").Length - 1);
		path.isDebug = false;
		Engine.Call(path, "OnDrawGizmos");
		Assert.Equal(2, Out.Split("line ").Length - 1);
	}
	
	[Fact]
	public void Counts_stop_at_target_other_labels_stay_and_a_ManScript_figure_counts_once()
	{
		Play(0, 1);
		Frames(40);
		// The swimmer count stops at its target of 3. BoatMan* at z 600 is hit through its
		// colliders at 590 and 610, and the test expects both hidden but the boat count to rise by
		// only one.
		Assert.Equal(("3 / 3", "2 / 0"), (Label("SwimScore"), Label("BoatScore")));
		Frames(10);
		Assert.Equal(("3 / 3", "2 / 1"), (Label("SwimScore"), Label("BoatScore")));
		Assert.Equal(2, Engine.objects.Count(o => o.GetComponent<ManScript>() != null && !o.activeSelf));
	}
	
	[Fact]
	public void No_catch_while_moving_backwards_or_after_LevelEnd()
	{
		// Moving backwards from z 0 takes the player toward the SwimMan at z -300.
		Play(0, -1);
		Frames(20);
		Play(0, 1);
		// Four frames at 16 units a frame leave the player at z 64 at most, short of 109 where the
		// first swimmer is touched. So any contact in the next six frames comes after LevelEnd.
		Frames(4);
		GlobalInfo.gameState = GlobalInfo.enumGameState.LevelEnd;
		Frames(6);
		Assert.Equal(0, Lines("sound man"));
		Assert.Equal("3 / 0", Label("SwimScore"));
		Assert.True(Engine.objects.Where(o => o.tag == "SwimMan").All(o => o.activeSelf));
	}
	
	[Fact]
	public void A_target_of_0_is_met_from_the_start()
	{
		// Level 4, index 3, needs 4 yachtsmen and 0 of every other kind. The zero targets count as
		// met, so the fourth catch ends the level.
		Play(3, 1);
		Frames(36);
		Assert.Equal("4 / 4", Label("YachtScore"));
		Assert.Equal(GlobalInfo.enumGameState.LevelEnd, GlobalInfo.gameState);
	}
	
	[Fact]
	public void Failure_waits_for_the_walk_clip()
	{
		Play(0);
		TouchController.horizontal = 1;
		Frames(2);
		// The bar is emptied while the stick is still turned.
		Player.timeSlider.value = 0;
		Frames(5);
		Assert.Equal(GlobalInfo.enumGameState.Ingame, GlobalInfo.gameState);
		TouchController.horizontal = 0;
		Frames(2);
		Assert.Equal(GlobalInfo.enumGameState.LevelEnd, GlobalInfo.gameState);
	}
	
	[Fact]
	public void Replay_never_lowers_MaxLevel_and_the_last_level_opens_the_last_congrat_window()
	{
		// MaxLevel starts above what clearing index 0 would give, and the test expects it to stay
		// 3 after both levels.
		PlayerPrefs.SetInt("MaxLevel", 3);
		Play(0, 1);
		Frames(110);
		Assert.Equal(3, PlayerPrefs.GetInt("MaxLevel"));
		Play(4, 1);
		Frames(90);
		// The last level, index 4, opens LastCongratWin instead of CongratWin.
		Assert.Equal((true, false), (Find("LastCongratWin").activeSelf, Find("CongratWin").activeSelf));
		Assert.Equal(3, PlayerPrefs.GetInt("MaxLevel"));
	}
	
	[Fact]
	public void No_run_jump_or_voice_with_an_empty_bar()
	{
		Play(0);
		Player.timeSlider.value = 0;
		// Each tap calls its method straight away, with no frame run in between.
		Tap("RunPlayer");
		Tap("Jump");
		Tap("OnPlayerVoice");
		Assert.Equal(1f, Player.playerAnimation["PlayerWalk"].speed);
		Assert.False(Player.playerAnimation.IsPlaying("Jump"));
		Assert.DoesNotContain("sound voice", Out);
	}
}
