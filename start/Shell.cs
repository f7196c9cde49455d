// The command loop of the start program: it runs the frames of the engine stand-in, turns typed
// commands into taps and keys, builds each level asked for with Application.LoadLevel and prints
// what the level shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Turns text commands into touches, mouse clicks and keys, runs frames and level loads through
/// EngineRuntime, and prints the GUI state.
/// </summary>
public class Shell
{
	/// <summary>
	/// Frames run at 30 per second, so wait 1 runs 30 frames.
	/// </summary>
	public const float FrameTime = 1f / 30f;
	/// <summary>
	/// 150 frames of 1/30 s is the five-second cap on Settle.
	/// </summary>
	const int MaxSettleFrames = 150;

	readonly TextWriter output;
	/// <summary>
	/// Frame increments this and LoadLevel resets it to zero. Busy counts the first two frames
	/// after a load as busy.
	/// </summary>
	int framesSinceLoad;
	public string Level { get; private set; }
	public bool Ended { get; private set; }

	/// <summary>
	/// The constructor resets the runtime, builds the splash and lets it settle, so the first
	/// command already sees a settled splash.
	/// </summary>
	public Shell(TextWriter output)
	{
		this.output = output;
		EngineRuntime.Reset();
		LoadLevel(Levels.First);
		Settle();
	}

	public void Run(TextReader input)
	{
		string line;
		while (!Ended && (line = input.ReadLine()) != null)
		{
			Execute(line);
		}
	}

	public void Execute(string line)
	{
		// Blank lines and lines starting with # are ignored.
		string[] words = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#"))
		{
			return;
		}
		// A missing word raises IndexOutOfRangeException. A bad number (float.Parse or int.Parse)
		// raises FormatException, and an unknown key name (Enum.Parse) raises ArgumentException.
		// Each is reported as text and the loop goes on.
		try
		{
			switch (words[0])
			{
			case "screen": PrintScreen(); break;
			case "click": Click(words[1]); break;
			case "tap": Tap(Number(words[1]), Number(words[2])); break;
			case "drag": Drag(Number(words[1]), Number(words[2]), Number(words[3]), Number(words[4])); break;
			case "hold": Hold(Number(words[1]), Number(words[2]), Number(words[3])); break;
			case "key": Key(words[1]); break;
			case "axis": EngineRuntime.SetAxis(words[1], Number(words[2])); break;
			case "wait": Wait(Number(words[1])); break;
			case "quit": Ended = true; break;
			default: output.WriteLine("unknown command: " + words[0]); break;
			}
		}
		catch (IndexOutOfRangeException)
		{
			output.WriteLine("missing argument: " + line.Trim());
		}
		catch (Exception e) when (e is FormatException || e is ArgumentException)
		{
			output.WriteLine("bad argument: " + line.Trim());
		}
	}

	static float Number(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	// One frame of the game, then the level that the frame asked for, if any.
	public void Frame()
	{
		if (Ended)
		{
			return;
		}
		EngineRuntime.RunFrame();
		framesSinceLoad++;
		// A level asked for during this frame is built right after it, so the next frame runs the
		// new level.
		string next = EngineRuntime.TakePendingLevel();
		if (next != null)
		{
			LoadLevel(next);
		}
		if (EngineRuntime.QuitRequested)
		{
			Ended = true;
		}
	}

	void LoadLevel(string name)
	{
		Level = name;
		framesSinceLoad = 0;
		// BeginLevel and EndLevel bracket the building of the level's objects in Levels.Load.
		EngineRuntime.BeginLevel(name);
		Levels.Load(name);
		EngineRuntime.EndLevel();
	}

	public void Wait(float seconds)
	{
		// Seconds are rounded to whole frames: wait 0.5 gives 15 frames, and wait 0.01 gives none.
		int frames = Mathf.RoundToInt(seconds / FrameTime);
		for (int i = 0; i < frames && !Ended; i++)
		{
			Frame();
		}
	}

	// Runs frames until no screen change or level load is under way (at most five seconds).
	void Settle()
	{
		// At least one frame always runs, even if nothing is busy.
		Frame();
		for (int i = 0; i < MaxSettleFrames && !Ended && Busy(); i++)
		{
			Frame();
		}
	}

	bool Busy()
	{
		if (framesSinceLoad < 2)
		{
			return true;
		}
		foreach (SceneManager scn in UnityEngine.Object.FindObjectsOfType(typeof(SceneManager)))
		{
			// These SceneManager fields are read by reflection. A positive time_start or an active
			// transition counts as a screen change under way.
			if (Field<float>(scn, "time_start") > 0f || Field<bool>(scn, "transition_active"))
			{
				return true;
			}
		}
		return false;
	}

	static T Field<T>(object o, string name)
	{
		// Public and non-public instance fields are both searched. If there is no field with this
		// name, GetField returns null and the next line throws.
		FieldInfo f = o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		return (T)f.GetValue(o);
	}

	// Screen points as `screen` shows them (y downwards) to Unity's touch coordinates.
	static Vector2 Point(float x, float y)
	{
		// Flips y: with a screen height of 640, y = 40 becomes touch y = 600.
		return new Vector2(x, Screen.height - y);
	}

	static Touch Finger(Vector2 position, Vector2 delta, TouchPhase phase)
	{
		return new Touch(0, position, delta, phase);
	}

	public void Tap(float x, float y)
	{
		Vector2 p = Point(x, y);
		EngineRuntime.SetTouches(Finger(p, Vector2.zero, TouchPhase.Began));
		Frame();
		EngineRuntime.SetTouches(Finger(p, Vector2.zero, TouchPhase.Ended));
		Frame();
		EngineRuntime.ClearInput();
		Settle();
	}

	public void Hold(float x, float y, float seconds)
	{
		Vector2 p = Point(x, y);
		EngineRuntime.SetTouches(Finger(p, Vector2.zero, TouchPhase.Began));
		Frame();
		// The Began and Ended frames are counted in the hold time. For hold 1, that gives 29
		// Stationary frames, so 31 frames in all. Any hold gets at least one Stationary frame.
		int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime) - 1);
		for (int i = 0; i < frames && !Ended; i++)
		{
			EngineRuntime.SetTouches(Finger(p, Vector2.zero, TouchPhase.Stationary));
			Frame();
		}
		EngineRuntime.SetTouches(Finger(p, Vector2.zero, TouchPhase.Ended));
		Frame();
		EngineRuntime.ClearInput();
		Settle();
	}

	public void Drag(float x1, float y1, float x2, float y2)
	{
		// The drag uses six Moved frames, each with its delta from the previous point. For
		// example, drag 0 0 60 0 moves 10 per frame.
		const int steps = 6;
		Vector2 from = Point(x1, y1);
		Vector2 to = Point(x2, y2);
		Vector2 last = from;
		EngineRuntime.SetTouches(Finger(from, Vector2.zero, TouchPhase.Began));
		Frame();
		for (int i = 1; i <= steps && !Ended; i++)
		{
			Vector2 p = Vector2.Lerp(from, to, (float)i / steps);
			EngineRuntime.SetTouches(Finger(p, p - last, TouchPhase.Moved));
			last = p;
			Frame();
		}
		EngineRuntime.SetTouches(Finger(to, Vector2.zero, TouchPhase.Ended));
		Frame();
		EngineRuntime.ClearInput();
		Settle();
	}

	public void Key(string name)
	{
		// Key names are matched without regard to case, so "escape" gives KeyCode.Escape.
		KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
		EngineRuntime.SetKeysDown(key);
		Frame();
		EngineRuntime.ClearInput();
		Settle();
	}

	// A touch on the element's rect centre for one frame, lifted the next (Unity reports the
	// lifted touch as Ended for one frame).
	public void Click(string target)
	{
		int index = -1;
		// The target takes the form panel/element, optionally followed by :index for an array
		// item, e.g. competition/names_team1:2.
		int colon = target.LastIndexOf(':');
		if (colon > 0)
		{
			index = int.Parse(target.Substring(colon + 1), CultureInfo.InvariantCulture);
			target = target.Substring(0, colon);
		}
		int slash = target.LastIndexOf('/');
		// The first active panel with that name is used, in drawing order. A target without a
		// panel part finds nothing.
		BravinexGUI gui = slash > 0 ? ActiveGuis().FirstOrDefault(g => g.name == target.Substring(0, slash)) : null;
		BravinexGUI.GUIObject element = gui == null ? null : gui.FindElement(target.Substring(slash + 1));
		if (element == null || !element.visible)
		{
			output.WriteLine("no such element: " + target);
			return;
		}
		Rect r = element.getRect();
		// The element's rect centre is shifted by its panel's offset, scaled by BravinexGUI.xp and
		// yp.
		float x = r.center.x + gui.offx * BravinexGUI.xp;
		float y = r.center.y + gui.offy * BravinexGUI.yp;
		if (index >= 0 && element.array_cols > 0)
		{
			// Items are laid out row-major: with array_cols 2, index 3 is column 1, row 1, one
			// array_offx right and one array_offy down.
			x += (index % element.array_cols) * element.array_offx * BravinexGUI.xp;
			y += (index / element.array_cols) * element.array_offy * BravinexGUI.yp;
		}
		if (index >= 0)
		{
			// The items of an array share one element's touch state, so an item is clicked
			// with the mouse, which GUI.Button reads for the item under it.
			EngineRuntime.SetMouse(Point(x, y), true, true, false);
			Frame();
			EngineRuntime.SetMouse(Point(x, y), false, false, true);
		}
		else
		{
			EngineRuntime.SetTouches(Finger(Point(x, y), Vector2.zero, TouchPhase.Began));
			Frame();
			EngineRuntime.SetTouches(Finger(Point(x, y), Vector2.zero, TouchPhase.Ended));
		}
		// This frame carries the lift (mouse up or Ended touch). Input is then cleared so that
		// nothing leaks into the settling frames.
		Frame();
		EngineRuntime.ClearInput();
		Settle();
	}

	// The BravinexGUIs that draw now, in drawing order (a higher depth is drawn first).
	static List<BravinexGUI> ActiveGuis()
	{
		// Only objects active in the hierarchy with an enabled BravinexGUI are kept, so hidden
		// popups are skipped.
		return EngineRuntime.AllObjects()
			.Where(go => go.activeInHierarchy)
			.Select(go => go.GetComponent<BravinexGUI>())
			.Where(g => g != null && g.enabled)
			.OrderByDescending(g => g.depth)
			.ToList();
	}

	public void PrintScreen()
	{
		output.WriteLine("level " + Level);
		foreach (BravinexGUI gui in ActiveGuis())
		{
			foreach (BravinexGUI.GUIObject element in gui.scene_objects)
			{
				if (!element.visible)
				{
					continue;
				}
				// text_locale is read by reflection. Arrays add their item count, and textured
				// elements add their texture's name.
				string text = Field<string>(element, "text_locale");
				string count = element.type == BravinexGUI.GUIObjectType.Array ? " x" + element.array_num : string.Empty;
				if (element.tex != null && !string.IsNullOrEmpty(element.tex.name))
				{
					count += " tex=" + element.tex.name;
				}
				output.WriteLine(gui.name + "/" + element.name + " [" + element.type + "] \"" + text + "\"" + count + (element.enabled ? string.Empty : " (off)"));
				if (element.isArray && element.array_data != null)
				{
					for (int i = 0; i < element.array_data.Count; i++)
					{
						BravinexGUI.GUIObjectData item = element.array_data[i];
						if (item.visible)
						{
							output.WriteLine("  " + i + " \"" + item.getTextLocale() + "\"" + (item.enabled ? string.Empty : " (off)"));
						}
					}
				}
			}
		}
		// These records come from the last frame's GUI calls. BravinexGUI's own records are
		// skipped because its elements were printed above, so this adds only text drawn by other
		// scripts.
		foreach (GUIRecord record in EngineRuntime.LastGUI)
		{
			if (!(record.Source is BravinexGUI) && !string.IsNullOrEmpty(record.Text))
			{
				output.WriteLine(record.Kind + " \"" + record.Text + "\"");
			}
		}
	}
}
