// The host's part: the scenes that the engine would load, built in code, with each public field
// that the scripts read pointing at a real object.
using System.Linq;
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// Engine.Frame calls the builder for a name after clearing every object, so each builder
	/// creates a whole scene. SelectLevel builds nothing.
	/// </summary>
	public static void Register()
	{
		Engine.scenes["MainMenu"] = MainMenu;
		Engine.scenes["Loading"] = () => Obj("Loading").AddComponent<LoadingScript>();
		Engine.scenes["SelectLevel"] = () => { };
		Engine.scenes["GamePlay"] = GamePlay;
	}
	
	/// <summary>
	/// Positions are world positions (x, 0, z), and the parent only links activity and children.
	/// The GameObject constructor adds the object to Engine.objects, so everything made here
	/// belongs to the scene being loaded.
	/// </summary>
	static GameObject Obj(string name, GameObject parent = null, float x = 0, float z = 0)
	{
		GameObject o = new GameObject(name);
		o.transform.parent = parent == null ? null : parent.transform;
		o.transform.position = new Vector3(x, 0, z);
		return o;
	}
	
	/// <summary>
	/// An inactive object is skipped by Engine.Active, so scripts on it do not start until it is
	/// shown.
	/// </summary>
	static GameObject Hidden(string name)
	{
		GameObject o = Obj(name);
		o.SetActive(false);
		return o;
	}
	
	/// <summary>
	/// Gives the object a tag and a sphere collider. Scripts tell what they touched by this tag.
	/// </summary>
	static void Solid(GameObject o, string tag, float radius, bool isTrigger)
	{
		o.tag = tag;
		Collider c = o.AddComponent<Collider>();
		c.radius = radius;
		c.isTrigger = isTrigger;
	}
	
	static void MainMenu()
	{
		MainScript menu = Obj("Menu").AddComponent<MainScript>();
		menu.MainWin = Obj("MainWin");
		menu.ExitWin = Hidden("ExitWin");
		menu.soundSprite = Obj("SoundButton").AddComponent<UIButton>();
		// laid out for 800x480
		GameObject gui = Obj("Gui");
		// GuiScale sits on Gui, the parent of Logo and Title, and the tests expect it to rescale
		// both from their 800x480 values.
		gui.AddComponent<GuiScale>();
		Obj("Logo", gui).AddComponent<GUITexture>().pixelInset = new Rect(100, 60, 200, 100);
		GUIText title = Obj("Title", gui).AddComponent<GUIText>();
		title.pixelOffset = new Vector2(400, 240);
		title.fontSize = 20;
	}
	
	static void GamePlay()
	{
		// The body carries the only Rigidbody in either scene. Engine's touch check skips any pair
		// in which neither collider has one, so scene colliders only ever meet the player.
		GameObject body = Obj("Player", null, 0, -500);
		body.AddComponent<Camera>();
		PlayerController player = body.AddComponent<PlayerController>();
		KillScript kill = body.AddComponent<KillScript>();
		body.AddComponent<Rigidbody>().freezeRotation = true;
		// The MainCamera tag lets Camera.main, which searches that tag, find this body's Camera.
		Solid(body, "MainCamera", 1, false);
		Animation animation = body.AddComponent<Animation>();
		// A looping clip counts as playing for as long as it is current. Eat, Jump and Death keep
		// the default Once mode and end after their 1 s length.
		foreach(string clip in new[] { "PlayerWalk", "LeftRound", "RightRound" })
			animation.AddClip(new AnimationClip { wrapMode = WrapMode.Loop }, clip);
		foreach(string clip in new[] { "Eat", "Jump", "Death" })
			animation.AddClip(new AnimationClip(), clip);
		player.playerAnimation = animation;
		kill.playerCtl = player;
		// One AudioSource plays the music for both scripts, and the second source belongs to the
		// kill script alone.
		player.gameAudioSource = kill.whaleAudio = body.AddComponent<AudioSource>();
		player.gameAudioSource.clip = new AudioClip("music");
		kill.killAudioSrc = body.AddComponent<AudioSource>();
		
		// Both scripts read the same stick, the same controls object and the same windows, so
		// showing or hiding one of them affects both.
		player.myTouchController = kill.myTouchController = Obj("Stick").AddComponent<TouchController>();
		player.uiControlls = kill.uiControlls = Obj("Controls");
		player.pauseWin = Hidden("PauseWin");
		player.exitWin = Hidden("ExitWin");
		player.FailedWin = kill.FailedWin = Hidden("FailedWin");
		player.CongratWin = kill.CongratWin = Hidden("CongratWin");
		kill.lastCongratWin = Hidden("LastCongratWin");
		player.fadePlane = kill.fadePlane = Obj("Fade");
		player.fadePlane.AddComponent<Renderer>();
		player.LevelLabel = Hidden("LevelLabel").AddComponent<UILabel>();
		player.swimmanScore = Hidden("SwimScore").AddComponent<UILabel>();
		player.boatmanScore = Hidden("BoatScore").AddComponent<UILabel>();
		player.yachtmanScore = Hidden("YachtScore").AddComponent<UILabel>();
		player.beachmanScore = Hidden("BeachScore").AddComponent<UILabel>();
		player.housemanScore = Hidden("HouseScore").AddComponent<UILabel>();
		player.swimmanScorePos = player.swimmanScore.gameObject;
		player.boatmanScorePos = player.boatmanScore.gameObject;
		player.yachtmanScorePos = player.yachtmanScore.gameObject;
		player.beachmanScorePos = player.beachmanScore.gameObject;
		player.housemanScorePos = player.housemanScore.gameObject;
		player.scorePos1 = Obj("ScorePos1", null, -300, 200).transform;
		player.scorePos2 = Obj("ScorePos2", null, -300, 150).transform;
		player.timeSlider = kill.timeSlider = Obj("Bar").AddComponent<UISlider>();
		player.waterParticle = Obj("Spray");
		kill.bloodPaticle = Obj("blood").AddComponent<ParticleSystem>();
		kill.killWaterPaticle = Obj("water").AddComponent<ParticleSystem>();
		kill.deckPaticle = Obj("deck").AddComponent<ParticleSystem>();
		player.playerVoice = new AudioClip("voice");
		player.breakSound = kill.breakSound = new AudioClip("break");
		kill.deaManVoice = new AudioClip("man");
		kill.deaWomanVoice = new AudioClip("woman");
		player.TargetTexture = new Texture2D(64, 64);
		
		// Each level lies along +z from its start, one thing every 150 units; * marks a figure
		// behind two ManScript colliders.
		player.levelSets = new GameObject[5];
		// There are five levels, one for each index of GlobalInfo's catch arrays.
		player.playerStartPositions = new Transform[5];
		string[] levels = {
			"SwimMan SwimWoman SwimMan SwimWoman BoatMan* BoatWoman",
			"SwimMan SwimWoman SwimMan BeachMan BeachWoman",
			"SwimMan SwimWoman SwimMan Deck YachtMan YachtWoman",
			"YachtMan YachtWoman YachtMan YachtWoman",
			"HouseMan Building HouseWoman HouseMan" };
		for(int level = 0; level < levels.Length; level++) {
			GameObject set = Obj("Level" + (level + 1));
			// A set is built inactive, so Engine.Active and FindGameObjectsWithTag skip its
			// contents until it is activated.
			set.SetActive(false);
			player.levelSets[level] = set;
			// Each level has its own x, 1000 apart, and its start at z 0. For example, level 3's
			// Deck, the fourth thing in its list, stands at (2000, 0, 600).
			player.playerStartPositions[level] = Obj("Start", set, 1000 * level).transform;
			string[] things = levels[level].Split(' ');
			for(int i = 0; i < things.Length; i++)
				Thing(set, things[i], 1000 * level, 150 * (i + 1));
		}
		// one swimmer behind the first start and one beyond sight
		Thing(player.levelSets[0], "SwimMan", 0, -300);
		// At z 6000 this swimmer is out of marker range.
		Thing(player.levelSets[0], "SwimWoman", 0, 6000);
		// The Beach is in level 2's set at (1000, 0, 675). It is a solid with radius 150, so it
		// spans z 525 to 825 along that level's line.
		Solid(Obj("Beach", player.levelSets[1], 1000, 675), "Plane", 150, false);
		// The Block stands 1.6 units to the right of level 4's start at (3000, 0, 0).
		Solid(Obj("Block", player.levelSets[3], 3001.6f), "Block_R", 0.5f, false);
		
		Path2 path = Obj("Path").AddComponent<Path2>();
		// The three points are (0, 0, 0), (100, 0, 0) and (100, 0, 100).
		path.pointA = new[] { Obj("Point1"), Obj("Point2", null, 100), Obj("Point3", null, 100, 100) }.Select(o => o.transform).ToArray();
	}
	
	/// <summary>
	/// A trailing * on the name marks a figure that is hit through two ManScript colliders instead
	/// of its own.
	/// </summary>
	static void Thing(GameObject set, string name, float x, float z)
	{
		string tag = name.TrimEnd('*');
		GameObject thing = Obj(tag, set, x, z);
		// Only figures get a Target child, tagged TargetMan at the same spot; a Deck or Building
		// gets none.
		if(tag.EndsWith("Man") || tag.EndsWith("Woman"))
			Obj("Target", thing, x, z).tag = "TargetMan";
		// A plain thing is its own radius-40 trigger, tagged with its own name.
		if(tag == name) {
			Solid(thing, tag, 40, true);
			return;
		}
		// A starred figure has no collider itself. Two triggers 10 units before and after it point
		// back at it; for BoatMan* at z 600 they stand at 590 and 610.
		foreach(float side in new[] { -10f, 10f }) {
			GameObject collider = Obj(tag, set, x, z + side);
			collider.AddComponent<ManScript>().man = thing;
			Solid(collider, tag, 40, true);
		}
	}
}
