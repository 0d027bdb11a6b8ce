// Plays Unity's part for the game: lays out each scene's objects as the scripts' public fields
// expect, starts at build index 0, and takes a player's actions as typed commands, one a line.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each scene's objects in code when the engine loads it. Each input line becomes one of: a
/// run of frames, an axis value, a move, a trigger message, an inspection or a script call. After
/// each one the visible screen is printed.
/// </summary>
public static class Host
{
	/// <summary>The current scene's panels, loading screens, cars and texts, as the player sees them.</summary>
	static readonly List<GameObject> screen = new List<GameObject>();

	/// <summary>Seconds a frame, 50 frames a second.</summary>
	const double frame = 0.02;

	public static void Main()
	{
		// Start prints the first screen before any line is read. The loop ends as soon as a
		// command sets the engine's quit flag, or at end of input.
		Start();
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null) Do(line);
	}

	public static void Start()
	{
		// The list order is the build index, so LoadLevel(1) means the main menu and 3 the game.
		// Reset leaves index 0 pending, so nothing is built until the first frame.
		Engine.Reset(Scene("sc_launcher", Launcher), Scene("sc_mainMenu", MainMenu),
			Scene("sc_carLevelSelection", Selection), Scene("sc_gamePlay", Game), Scene("sc_settingsMenu", Settings));
		// Frames run until no load is pending, so a scene that asks for another load as its
		// scripts start is passed through before the first screen prints.
		Settle();
		PrintScreen();
	}

	public static void Do(string line)
	{
		// Runs of spaces are dropped, so a blank line does nothing.
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		// Numbers use '.' whatever the machine's culture; a missing or malformed word throws.
		float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
		switch (words[0])
		{
			case "wait":
				// Seconds become whole 0.02 s frames: wait 2.9 runs 145 frames. The loop stops
				// early if a script quits.
				for (int frames = (int)Math.Round(Number(1) / frame); frames > 0 && !Engine.quit; frames--) Engine.Frame(frame);
				break;
			case "axis":
				Input.axes[words[1]] = Number(2);
				break;
			case "move":
				// The numbers are a world position, which the transform stores as an offset from
				// the parent. An unknown name only prints a message.
				Find(words[1])?.transform.position = new Vector3(Number(2), Number(3), Number(4));
				break;
			case "enter":
				// The car is the first active object tagged Player, in creation order; with none,
				// the trigger's scripts get null.
				var car = GameObject.FindGameObjectWithTag("Player")?.components.OfType<Collider>().First();
				if (Find(words[1]) is GameObject trigger) Engine.Call(trigger, "OnTriggerEnter", car);
				break;
			case "show":
				if (Find(words[1]) is GameObject shown) Show(shown);
				break;
			default:
				Press(words);
				break;
		}
		// LoadLevel only marks a load as pending, so frames run here until the new scene is built;
		// otherwise the screen printed would still be the old one.
		Settle();
		if (!Engine.quit) PrintScreen();
	}

	/// <summary>A button: the public method of a script in the scene, with the number as its argument.</summary>
	static void Press(string[] words)
	{
		// Searches every object, shown or hidden, in creation order. The kept ads object comes
		// before the current scene's objects, so its method wins a shared name. GetMethod finds
		// public methods only.
		var (script, method) = Engine.objects.SelectMany(o => o.components.OfType<MonoBehaviour>())
			.Select(s => (s, s.GetType().GetMethod(words[0]))).FirstOrDefault(p => p.Item2 != null);
		// Each parameter takes the next word as an int, so showPenal 1 calls showPenal(1). Extra
		// words are ignored and a missing one throws. A returned IEnumerator starts as a
		// coroutine.
		if (method == null)
			Console.WriteLine("unknown command or method: " + words[0]);
		else
			Engine.Invoke(script, method, method.GetParameters().Select((p, i) => (object)int.Parse(words[i + 1])).ToArray());
	}

	/// <summary>
	/// Each frame consumes the pending load, but a script starting in the new scene may set
	/// another, hence the loop.
	/// </summary>
	static void Settle()
	{
		while (Engine.pending != null && !Engine.quit) Engine.Frame(frame);
	}

	static GameObject Find(string name)
	{
		// Hidden objects match too; with duplicate names the oldest wins.
		var found = Engine.objects.FirstOrDefault(o => o.name == name);
		if (found == null) Console.WriteLine("unknown object: " + name);
		return found;
	}

	/// <summary>
	/// Lists only screen objects shown in the hierarchy, in build order, so a hidden panel hides
	/// its child text as well. An object with a Text shows it in quotes, as levelText "1".
	/// </summary>
	static void PrintScreen() => Console.WriteLine("screen: " + string.Join(", ", screen.Where(o => o.activeInHierarchy)
		.Select(o => o.components.OfType<Text>().FirstOrDefault() is Text t ? $"{o.name} \"{t.text}\"" : o.name)));

	/// <summary>As the editor's inspector: shown or not, position, and each script's public fields.</summary>
	static void Show(GameObject o)
	{
		Console.WriteLine($"{o.name}: {(o.activeInHierarchy ? "shown" : "hidden")} at {o.transform.position}");
		// The Transform is skipped because the position is already printed.
		foreach (var c in o.components.Where(c => c is not Transform)) Console.WriteLine($"  {c.GetType().Name}: {Fields(c)}");
	}

	static string Fields(object o) => string.Join(", ", o.GetType().GetFields().Select(f => f.Name + "=" + Value(f.GetValue(o))));

	/// <summary>
	/// Case order matters: string must come before IEnumerable, or a string would print as its
	/// characters. References print as the object's name, giving playerCar=car2.
	/// </summary>
	static string Value(object v) => v switch
	{
		null => "null",
		GameObject o => o.name,
		Component c => c.gameObject.name,
		string s => s,
		IEnumerable e => "[" + string.Join(", ", e.Cast<object>().Select(Value)) + "]",
		AxleInfo a => "{" + Fields(a) + "}",
		_ => Convert.ToString(v, CultureInfo.InvariantCulture),
	};

	/// <summary>
	/// The screen list is cleared before each build, so only the new scene's UI is listed; kept
	/// objects are not on it.
	/// </summary>
	static (string, Action) Scene(string name, Action build) => (name, () => { screen.Clear(); build(); });

	static GameObject Make(string name, Transform parent = null, Vector3 position = default)
	{
		var o = new GameObject(name);
		// The parent is set before the position, so the world position given is stored as an
		// offset from that parent. In the reverse order the child would land shifted by the
		// parent's position.
		o.transform.parent = parent;
		o.transform.position = position;
		return o;
	}

	static GameObject UI(string name, bool shown = true, Transform parent = null)
	{
		var o = Make(name, parent);
		o.SetActive(shown);
		screen.Add(o);
		return o;
	}

	static Text Label(string name, string words, Transform parent = null)
	{
		var text = UI(name, true, parent).AddComponent<Text>();
		text.text = words;
		return text;
	}

	static void Launcher()
	{
		Make("launcher").AddComponent<LauncherScript>();
		var ads = Make("ads");
		ads.tag = "adsObject";
		ads.AddComponent<AdsPlugin>();
		// Marked as kept, so it and its coroutines survive every later load.
		GameObject.DontDestroyOnLoad(ads);
	}

	static void MainMenu()
	{
		UI("pnl_mainMenu");
		// The loading screen starts shown.
		Make("mainMenu").AddComponent<mainMenuController>().loadingScreen = UI("loadingScreen");
	}

	static void Selection()
	{
		var menu = Make("selectMenu").AddComponent<selectMenuController>();
		// Index 0 is the level panel and 1 the car panel; levelText is a child of the level panel,
		// so it hides with it.
		menu.penals = new[] { UI("pnl_levelSelection"), UI("pnl_carSelection") };
		menu.levelDisplayText = Label("levelText", "1", menu.penals[0].transform);
		menu.cars = new[] { UI("car1"), UI("car2", false), UI("car3", false) };
		menu.loadingScreen = UI("loadingScreen", false);
	}

	static void Game()
	{
		var game = Make("gameManager").AddComponent<GameManager>();
		game.mobileGUI = UI("mobileGUI");
		game.timeElapsed = Label("timeElapsed", "");
		game.pausePenal = UI("pausePenal");
		game.retryPenal = UI("retryPenal");
		game.gcPenal = UI("gcPenal");
		game.loadingScreen = UI("loadingScreen", false);
		game.camController = Make("camera").AddComponent<RCCCarCamera>();
		game.vehicle = Make("vehicle");
		game.carController = game.vehicle.AddComponent<RCCCarControllerV2>();
		// Spawn point i sits at (100i, 100+i, 50·(i mod 3)): sp1 at (100, 101, 50), sp3 at (300,
		// 103, 0).
		game.levelsSPs = Enumerable.Range(1, 10).Select(i => Make("sp" + i, null, new Vector3(100 * i, 100 + i, 50 * (i % 3)))).ToArray();
		game.cars = Enumerable.Range(1, 3).Select(i => Car("car" + i, game.vehicle.transform)).ToArray();
		var finish = Make("finish").AddComponent<collisionDetection>();
		// The finish trigger gets the same manager, panel, controller and GUI objects as the game
		// manager.
		finish.gameManager = game;
		finish.gcPenal = game.gcPenal;
		finish.carController = game.carController;
		finish.mobileControllerCanvas = game.mobileGUI;
	}

	/// <summary>A steering front axle and a motor rear axle; the visual wheels start at the car's centre.</summary>
	static GameObject Car(string name, Transform vehicle)
	{
		// The car is built at the world origin, so the wheel positions below are also offsets from
		// it and move with it afterwards.
		var car = UI(name, true, vehicle);
		car.tag = "Player";
		car.AddComponent<Collider>();
		var controller = car.AddComponent<SimpleCarController>();
		controller.maxMotorTorque = 400;
		controller.maxSteeringAngle = 30;
		AxleInfo Axle(string end, float z, bool motor) => new AxleInfo
		{
			leftWheel = Make($"{name}_{end}L", car.transform, new Vector3(-1, 0, z)).AddComponent<WheelCollider>(),
			rightWheel = Make($"{name}_{end}R", car.transform, new Vector3(1, 0, z)).AddComponent<WheelCollider>(),
			leftVisualWheel = Make($"{name}_{end}L_mesh", car.transform).transform,
			rightVisualWheel = Make($"{name}_{end}R_mesh", car.transform).transform,
			motor = motor,
			steering = !motor,
		};
		// The front axle at z 1.5 steers; the rear at -1.5 drives.
		controller.axleInfos = new List<AxleInfo> { Axle("F", 1.5f, false), Axle("R", -1.5f, true) };
		return car;
	}

	static void Settings()
	{
		UI("pnl_settings");
		Make("settings").AddComponent<settingsController>();
	}
}
