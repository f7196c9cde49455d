// Helpers of the start program for building a level's objects in code: plain GameObjects, blank
// art, captain models and BravinexGUI screens with the elements their controllers look up.
using System.Collections.Generic;
using UnityEngine;
using GUIObject = BravinexGUI.GUIObject;
using GUIObjectType = BravinexGUI.GUIObjectType;

public static class Build
{
	// Elements are laid out on a grid of slots, one screen at a time, so that no two overlap.
	const int SlotWidth = 160;
	const int SlotHeight = 30;
	const int Columns = 6;
	static int slot;
	static readonly Dictionary<GUIObject, int> rowsOf = new Dictionary<GUIObject, int>();

	public static GameObject Object(string name, GameObject parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent.transform;
		}
		return go;
	}

	public static T Add<T>(string name, GameObject parent = null) where T : Component
	{
		return Object(name, parent).AddComponent<T>();
	}

	// Art is absent here: a blank texture stands where the scripts need one.
	public static Texture2D Blank(int width = 150, int height = 28)
	{
		return new Texture2D(width, height);
	}

	public static GameObject WithRenderer(string name, GameObject parent = null)
	{
		GameObject go = Object(name, parent);
		go.AddComponent<MeshRenderer>();
		return go;
	}

	// A player model as personalizer dresses it: a body mesh and the hair styles.
	public static personalizer Person(string name, GameObject parent = null)
	{
		GameObject go = Object(name, parent);
		personalizer p = go.AddComponent<personalizer>();
		p.body_mesh = WithRenderer("body", go).transform;
		p.hairs = new Transform[3];
		for (int i = 0; i < p.hairs.Length; i++)
		{
			p.hairs[i] = WithRenderer("hair" + (i + 1), go).transform;
		}
		return p;
	}

	// Starts the layout of a new screen: the elements of its GUIs take the slots from the top left
	// again, in the order the GUIs are made.
	public static void NewScreen()
	{
		slot = 0;
	}

	public static BravinexGUI Gui(string name, BravinexGUIController controller, GameScreen type, GameObject parent, params GUIObject[] elements)
	{
		GameObject go = Object(name, parent);
		BravinexGUI gui = go.AddComponent<BravinexGUI>();
		gui.gui_controller = controller;
		gui.screen_type = type;
		gui.use_joystick_navigation = false;
		gui.scene_objects = new List<GUIObject>(elements);
		foreach (GUIObject e in elements)
		{
			int rows;
			e.offx = (slot % Columns) * SlotWidth;
			e.offy = (slot / Columns) * SlotHeight;
			slot += rowsOf.TryGetValue(e, out rows) ? 1 + Columns * (rows - 1) : 1;
		}
		return gui;
	}

	static GUIObject Element(string name, GUIObjectType type, string text)
	{
		GUIObject e = new GUIObject();
		e.name = name;
		e.type = type;
		e.text = text ?? string.Empty;
		e.parent = string.Empty;
		e.scrollbox_parent = string.Empty;
		e.text_padding = new RectOffset(0, 0, 0, 0);
		e.scrollbox_padding = new RectOffset(0, 0, 0, 0);
		e.anchor = TextAnchor.UpperLeft;
		e.fontSize = 16;
		e.array_data = new List<BravinexGUI.GUIObjectData>();
		e.array_cols = 1;
		e.moving = false;
		e.width = SlotWidth - 10;
		e.height = SlotHeight - 4;
		return e;
	}

	public static GUIObject Button(string name, string text = null)
	{
		return Element(name, GUIObjectType.Button, text);
	}

	public static GUIObject Label(string name, string text = null)
	{
		return Element(name, GUIObjectType.Label, text);
	}

	public static GUIObject Box(string name)
	{
		return Element(name, GUIObjectType.Box, null);
	}

	// A Box or Button drawn with a texture, and a pressed one for the elements that swap them.
	public static GUIObject Textured(GUIObject e)
	{
		e.tex = Blank(e.width, e.height);
		e.tex_pressed = Blank(e.width, e.height);
		return e;
	}

	// An element that repeats its texture array_num times (stars, trophies).
	public static GUIObject Repeat(string name)
	{
		GUIObject e = Element(name, GUIObjectType.Array, null);
		e.tex = Blank(20, 20);
		e.array_offx = 22;
		return e;
	}

	// An element that draws its array_data items, one a row below it.
	public static GUIObject Items(string name, GUIObjectType type = GUIObjectType.Label, int rows = 8)
	{
		GUIObject e = Element(name, type, null);
		e.isArray = true;
		e.array_offy = SlotHeight;
		rowsOf[e] = rows;
		return e;
	}

	public static GUIObject Scroll(string name)
	{
		GUIObject e = Element(name, GUIObjectType.VerticalScrollBox, null);
		e.scrollbox_height = 640;
		return e;
	}
}
