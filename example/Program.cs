// The host's part: loads a scene (MainMenu when none is named), then reads commands, one a line,
// until input ends or the game quits. See README.md.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using GlobalInfo = GameGlobalInfo.GlobalInfo;

public static class Program
{
	public static void Main(string[] args)
	{
		// The invariant culture makes float.Parse take a dot as the decimal point on any machine,
		// so "stick 0.5" reads the same everywhere and numbers print with dots.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Scenes.Register();
		// LoadLevel only records the name. The first Engine.Frame builds the scene and runs its
		// Start and first Update before any command is read.
		Application.LoadLevel(args.Length > 0 ? args[0] : "MainMenu");
		Engine.Frame();
		string line;
		while(!Engine.quit && (line = Console.ReadLine()) != null) {
			string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			// A missing word throws IndexOutOfRangeException, a bad number or unknown command
			// throws FormatException, and an unknown key name throws ArgumentException from
			// Enum.Parse. Any other exception ends the program.
			try {
				Command(word);
			}
			catch(Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException) {
				Console.WriteLine("bad command: " + line);
			}
		}
	}
	
	static void Command(string[] word)
	{
		switch(word.Length == 0 ? "" : word[0]) {
		case "": break;
		case "frames":
			// Stops early once a script has quit the game.
			for(int i = int.Parse(word[1]); i > 0 && !Engine.quit; i--)
				Engine.Frame();
			break;
		// The key is held for the next frame only, because Engine.Frame clears keys at the end of
		// every frame.
		case "key": Engine.keys.Add(Enum.Parse<KeyCode>(word[1])); break;
		case "stick":
			TouchController.horizontal = float.Parse(word[1]);
			TouchController.vertical = float.Parse(word[2]);
			break;
		// a button press
		case "tap":
			// GetMethod with only a name finds public methods, so only public button handlers
			// match. Every active script that has one is called, and if none has it nothing
			// happens.
			foreach(MonoBehaviour script in Engine.Active<MonoBehaviour>().Where(s => s.GetType().GetMethod(word[1]) != null))
				Engine.Call(script, word[1]);
			break;
		case "load": Application.LoadLevel(word[1]); break;
		case "screen":
			Screen.width = int.Parse(word[1]);
			Screen.height = int.Parse(word[2]);
			break;
		case "gizmos":
			foreach(MonoBehaviour script in Engine.Active<MonoBehaviour>())
				Engine.Call(script, "OnDrawGizmos");
			break;
		case "show": Show(); break;
		default: throw new FormatException();
		}
	}
	
	// What a player would see.
	static void Show()
	{
		Console.WriteLine($"scene {Application.loadedLevelName}, time scale {Time.timeScale}, state {GlobalInfo.gameState}, level {GlobalInfo.selLevelNo + 1}, volume {AudioListener.volume}, MaxLevel {PlayerPrefs.GetInt("MaxLevel")}");
		foreach(UIButton button in Engine.Active<UIButton>())
			Console.WriteLine("sound sprite: " + button.normalSprite);
		Console.WriteLine("windows: " + string.Join(", ", Engine.objects.Where(o => o.name.EndsWith("Win") && o.activeInHierarchy).Select(o => o.name)));
		Console.WriteLine("labels: " + string.Join(", ", Engine.Active<UILabel>().Select(l => l.text)));
		foreach(UISlider bar in Engine.Active<UISlider>())
			Console.WriteLine($"bar {bar.value:F3}");
		foreach(PlayerController player in Engine.Active<PlayerController>())
			Console.WriteLine($"player {player.transform.position} heading {Math.Atan2(player.transform.forward.x, player.transform.forward.z) * 180 / Math.PI:F0}");
		foreach(Renderer fade in Engine.Active<Renderer>())
			Console.WriteLine("fade " + fade.material.color);
		// drawn holds the rectangles from the last frame's OnGUI.
		Console.WriteLine("markers: " + string.Join(" ", Engine.drawn.Select(r => $"({r.x:F0}, {r.y:F0}, {r.width:F0}x{r.height:F0})")));
	}
}
