/*
 * Lays out and draws a list of immediate-mode GUI elements scaled from a reference width, and
 * moves a focus highlight between buttons from joystick or keyboard input. Start reads the screen
 * size and calls Recalculate, which derives the static scale factors and has each element compute
 * its pixel rect inside its named parent or the full screen. Each frame, Update runs drag
 * scrolling and navigation, and OnGUI draws the elements in list order. A visible scroll box opens
 * a scroll view, which stays open until an element with a different scrollbox_parent is reached.
 * Clicks, focus changes and an "awake" event go to the attached controller under this object's
 * transform name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BravinexGUI : MonoBehaviour
{
	/// <summary>
	/// OnGUI draws only when the value is TV; with Gamepad it draws nothing.
	/// </summary>
	[Serializable]
	public enum GUIScreenType
	{
		TV,
		Gamepad
	}

	/// <summary>
	/// Chooses the branch taken in actualDraw. VerticalScrollBox begins a scroll view that DrawBody
	/// later ends.
	/// </summary>
	[Serializable]
	public enum GUIObjectType
	{
		Box,
		Label,
		Button,
		VerticalScrollBox,
		Array,
		FramedBox,
		InputText
	}

	/// <summary>
	/// Per-cell data for an element with isArray set. A null texture or a tint with zero alpha
	/// falls back to the owning element's value when the cell is drawn.
	/// </summary>
	[Serializable]
	public class GUIObjectData
	{
		public bool visible = true;

		public bool enabled = true;

		public Texture2D tex;

		public Texture2D tex_pressed;

		public string text;

		public string payload;

		public Color color_tint;

		private string text_locale;

		public GUIObjectData(bool on)
		{
			if (on)
			{
				visible = true;
				enabled = true;
			}
		}

		public string getTextLocale()
		{
			return text_locale;
		}

		/// <summary>
		/// Called for every cell by the owning element's recalculate; null or empty text gives an
		/// empty localized string rather than a lookup.
		/// </summary>
		public void setTextLocale()
		{
			if (text != null && text != string.Empty)
			{
				text_locale = LocaleManager.getLiteral(text);
			}
			else
			{
				text_locale = string.Empty;
			}
		}
	}

	/// <summary>
	/// One element. Size and offsets are in reference units and are turned into a pixel rect by
	/// recalculate. Move, grow, fade and pulse effects are advanced inside draw from the real-time
	/// clock.
	/// </summary>
	[Serializable]
	public class GUIObject
	{
		public string name;

		public int move_up;

		public int move_down;

		public bool duplicate;

		public bool visible = true;

		public bool enabled = true;

		/// <summary>
		/// Name of another element whose rect is the layout frame; empty or unknown names use the
		/// full screen. Recalculate reads the parent's latest rect, so the parent must come earlier
		/// in scene_objects to be laid out first.
		/// </summary>
		public string parent;

		public Texture2D tex;

		public Texture2D tex_pressed;

		/// <summary>
		/// Multiplied by xp in recalculate. For right and lower anchors it is measured inward from
		/// the right or bottom edge.
		/// </summary>
		public int offx;

		public int offy;

		/// <summary>
		/// Overwritten from the texture size times percentWidth/percentHeight whenever tex is set.
		/// </summary>
		public int width;

		public int height;

		/// <summary>
		/// A value of zero is treated as 1 by recalculate.
		/// </summary>
		public float percentWidth = 1f;

		public float percentHeight = 1f;

		private GUIStyle style;

		public GUIObjectType type;

		public Color color_tint = Color.white;

		public Color color_focus = Color.white;

		/// <summary>
		/// Its alpha is replaced by the current GUI colour alpha when drawn, so a fading button
		/// keeps fading while pressed.
		/// </summary>
		public Color color_click;

		private BravinexGUIController gui_controller;

		private string game_object_name;

		private bool clickable;

		/// <summary>
		/// True in a frame where a touch lies inside the rect. was_clicked holds the previous
		/// frame's value, so lifting the finger fires the click.
		/// </summary>
		private bool clicked;

		private bool was_clicked;

		/// <summary>
		/// Index of the touch that last hit the rect.
		/// </summary>
		private int id_clicker;

		public bool expand_scrollbox;

		public RectOffset scrollbox_padding;

		/// <summary>
		/// Height of the scrollable content in reference units, scaled by yp into scroll_rect.
		/// </summary>
		public int scrollbox_height;

		/// <summary>
		/// Name of the scroll box this element sits in. DrawBody closes the open scroll view when
		/// this changes. Only an empty string allows touch clicks and the used-event check.
		/// </summary>
		public string scrollbox_parent;

		public TextAnchor anchor;

		public int fontSize;

		public Font font;

		public TextAnchor text_anchor;

		public Color text_color;

		public bool text_shadow;

		public Color shadow_color = Color.black;

		public string text;

		public RectOffset text_padding;

		/// <summary>
		/// 1 selects tex and any other value selects tex_pressed. Both setTexture overloads and the
		/// array cells follow it.
		/// </summary>
		private int current_tex = 1;

		public int array_num;

		public int array_offx;

		public int array_offy;

		public bool featured;

		public bool featured2;

		public bool featured3;

		public bool isScrollable;

		/// <summary>
		/// Draws one cell per array_data entry in a grid of array_cols columns; array_cols must be
		/// above zero because the cell index is divided by it.
		/// </summary>
		public bool isArray;

		public int array_cols;

		public List<GUIObjectData> array_data;

		public Vector2 scrollPositionY;

		private Rect rect;

		private Rect scroll_rect;

		private bool scrolling;

		private float scrollStart;

		private float scroll_speed;

		/// <summary>
		/// Spin speed in degrees per second; refreshRotation holds the angle accumulated so far.
		/// </summary>
		private float rotation;

		private float refreshRotation;

		public bool word_wrap;

		/// <summary>
		/// Set by the outer selectButton. The element is then drawn in color_focus.
		/// </summary>
		[HideInInspector]
		public bool selected_navigation;

		private bool growing;

		private float scale = 1f;

		private float scale_final = 1f;

		private float grow_time_start;

		private float grow_time_total;

		/// <summary>
		/// Starts true, but move_time_total is still zero, so the first draw computes an infinite
		/// progress and clears it without moving the rect.
		/// </summary>
		public bool moving = true;

		private float move_start_x;

		private float move_start_y;

		private float move_dest_x;

		private float move_dest_y;

		private float move_time_total;

		private float move_time_start;

		private float alpha = 1f;

		/// <summary>
		/// Draw offset passed from DrawBody. It is added when hit-testing touches because rect does
		/// not include the GUI matrix translation.
		/// </summary>
		private float gui_offx;

		private float gui_offy;

		private bool fading;

		private float fade_time_start;

		private float fade_time_total;

		private float fade_delay;

		/// <summary>
		/// Once setColor is called, draw only paints a label in col and skips animation and clicks;
		/// no shown code clears it.
		/// </summary>
		private bool draw_in_color;

		private Color col;

		/// <summary>
		/// When not None, the mapped joystick button fires the click, and isButton keeps this
		/// element out of joystick navigation.
		/// </summary>
		public CustomInputManager.ButtonType joystick_button;

		public CustomInputManager.PlayerType player_button;

		private string text_locale;

		/// <summary>
		/// After setFullText, recalculate keeps the given text instead of localizing it again.
		/// </summary>
		private bool didSetFullText;

		/// <summary>
		/// Each element gets its own GUIStyle, so clones never share one; recalculate fills in its
		/// settings.
		/// </summary>
		public GUIObject()
		{
			style = new GUIStyle();
			name = string.Empty;
			scrollPositionY = default(Vector2);
		}

		/// <summary>
		/// Dereferences r, so clone needs both padding offsets to be non-null.
		/// </summary>
		public static RectOffset cloneRect(RectOffset r)
		{
			return new RectOffset(r.left, r.right, r.top, r.bottom);
		}

		public bool isButton()
		{
			return type == GUIObjectType.Button && visible && enabled && joystick_button == CustomInputManager.ButtonType.None;
		}

		/// <summary>
		/// Copies the serialized layout fields only. rect, animation state, controller, localized
		/// text, array fields, word_wrap and joystick mapping start fresh, so the copy needs
		/// recalculate and setGUIController before use.
		/// </summary>
		public GUIObject clone()
		{
			return new GUIObject
			{
				name = name,
				move_up = move_up,
				move_down = move_down,
				duplicate = duplicate,
				visible = visible,
				enabled = enabled,
				parent = parent,
				tex = tex,
				tex_pressed = tex_pressed,
				offx = offx,
				offy = offy,
				width = width,
				height = height,
				percentWidth = percentWidth,
				percentHeight = percentHeight,
				type = type,
				color_click = color_click,
				color_tint = color_tint,
				color_focus = color_focus,
				expand_scrollbox = expand_scrollbox,
				scrollbox_padding = cloneRect(scrollbox_padding),
				scrollbox_height = scrollbox_height,
				scrollbox_parent = scrollbox_parent,
				anchor = anchor,
				fontSize = fontSize,
				font = font,
				text_anchor = text_anchor,
				text_color = text_color,
				text_shadow = text_shadow,
				shadow_color = shadow_color,
				text = text,
				text_padding = cloneRect(text_padding),
				array_num = array_num,
				array_offx = array_offx,
				array_offy = array_offy,
				featured = featured,
				featured2 = featured2,
				featured3 = featured3,
				isScrollable = isScrollable
			};
		}

		/// <summary>
		/// Centre of the pixel rect, used by navigation to compare button positions.
		/// </summary>
		public float cx()
		{
			return rect.xMin + rect.width / 2f;
		}

		public float cy()
		{
			return rect.yMin + rect.height / 2f;
		}

		/// <summary>
		/// dx and dy are the target centre; the top-left is interpolated linearly in draw. A
		/// 100-wide rect sent to dx 400 ends at x 350.
		/// </summary>
		public void moveTo(float dx, float dy, float time)
		{
			move_time_start = Time.realtimeSinceStartup;
			move_time_total = time;
			move_start_x = rect.x;
			move_start_y = rect.y;
			move_dest_x = dx - rect.width / 2f;
			move_dest_y = dy - rect.height / 2f;
			moving = true;
		}

		/// <summary>
		/// Scales linearly from 1 about the rect centre, only while not moving. For dest_scale
		/// below 1 the end test already holds on the first frame, so the final scale applies at
		/// once.
		/// </summary>
		public void Grow(float dest_scale, float time)
		{
			scale = 1f;
			scale_final = dest_scale;
			growing = true;
			grow_time_start = Time.realtimeSinceStartup;
			grow_time_total = time;
		}

		public void Fade(float time)
		{
			Fade(time, 0f);
		}

		/// <summary>
		/// Makes the element visible, waits delay seconds, then takes alpha from 1 to 0 over time
		/// and hides the element.
		/// </summary>
		public void Fade(float time, float delay)
		{
			fade_delay = delay;
			alpha = 1f;
			fading = true;
			fade_time_start = Time.realtimeSinceStartup;
			fade_time_total = time;
			visible = true;
		}

		public void setGUIController(string go_name, BravinexGUIController cont)
		{
			game_object_name = go_name;
			gui_controller = cont;
		}

		/// <summary>
		/// Restarts the accumulated angle from zero at the new speed.
		/// </summary>
		public void rotate(float rot)
		{
			rotation = rot;
			refreshRotation = 0f;
		}

		public void setRectHeight(float h)
		{
			rect.height = h;
		}

		/// <summary>
		/// Keeps the bottom edge fixed: y 100 and height 50 with h 20 give y 130.
		/// </summary>
		public void setRectHeightBottom(float h)
		{
			rect.y = rect.yMax - h;
			rect.height = h;
		}

		public Rect getRect()
		{
			return rect;
		}

		/// <summary>
		/// Remembers the slot so recalculate and setTexture(Texture2D) reuse it.
		/// </summary>
		public void setTexture(int n)
		{
			current_tex = n;
			if (n == 1)
			{
				style.normal.background = tex;
			}
			else
			{
				style.normal.background = tex_pressed;
			}
		}

		/// <summary>
		/// Replaces the texture in whichever slot is currently shown.
		/// </summary>
		public void setTexture(Texture2D t)
		{
			if (current_tex == 1)
			{
				tex = t;
				style.normal.background = tex;
			}
			else
			{
				tex_pressed = t;
				style.normal.background = tex_pressed;
			}
		}

		/// <summary>
		/// Positions the rect by its centre, keeping its size.
		/// </summary>
		public void setPosition(float screen_x, float screen_y)
		{
			rect.x = screen_x - rect.width / 2f;
			rect.y = screen_y - rect.height / 2f;
		}

		public void setColor(Color c)
		{
			col = c;
			draw_in_color = true;
		}

		/// <summary>
		/// Restores GUI.color so later elements are not tinted.
		/// </summary>
		public void drawColor()
		{
			Color color = UnityEngine.GUI.color;
			UnityEngine.GUI.color = col;
			UnityEngine.GUI.Label(rect, text, style);
			UnityEngine.GUI.color = color;
		}

		/// <summary>
		/// Draws one element and advances its animations. gox and goy are stored for touch
		/// hit-testing.
		/// </summary>
		public void draw(float gox, float goy)
		{
			gui_offx = gox;
			gui_offy = goy;
			if (!visible)
			{
				return;
			}
			if (draw_in_color)
			{
				drawColor();
				return;
			}
			UnityEngine.GUI.enabled = enabled;
			// Saved so blink, throb and fade, which overwrite color_tint.a, can be undone after
			// drawing.
			float baseAlpha = color_tint.a;
			Matrix4x4 matrix = UnityEngine.GUI.matrix;
			// Only one of move, grow, pulse, rotation, blink or throb runs per frame, in this
			// priority order; fading applies on top.
			if (moving)
			{
				// Linear progress: 0.5 s into a 1 s move puts the rect halfway.
				float progress = (Time.realtimeSinceStartup - move_time_start) / move_time_total;
				if (progress >= 1f)
				{
					moving = false;
				}
				else
				{
					rect.x = move_start_x + (move_dest_x - move_start_x) * progress;
					rect.y = move_start_y + (move_dest_y - move_start_y) * progress;
				}
			}
			else if (growing)
			{
				// Scale rises linearly: scale_final 2 over 1 s gives 1.25 after 0.25 s.
				scale = 1f + (scale_final - 1f) * (Time.realtimeSinceStartup - grow_time_start) / grow_time_total;
				if (scale >= scale_final)
				{
					scale = scale_final;
					growing = false;
				}
				float centerX = (rect.xMax + rect.xMin) / 2f;
				float centerY = (rect.yMax + rect.yMin) / 2f;
				// Translates the centre to the origin, scales, and translates back, so the element
				// grows about its centre.
				UnityEngine.GUI.matrix = Matrix4x4.TRS(new Vector3(centerX, centerY, 0f), Quaternion.identity, Vector3.one) * Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one * scale) * Matrix4x4.TRS(new Vector3(0f - centerX, 0f - centerY, 0f), Quaternion.identity, Vector3.one);
			}
			else if (featured)
			{
				float centerX = (rect.xMax + rect.xMin) / 2f;
				float centerY = (rect.yMax + rect.yMin) / 2f;
				// Pulses the size by up to 2% either way for focused or featured elements.
				float pulse = 0.02f * Mathf.Cos(Time.time * 4f);
				UnityEngine.GUI.matrix = Matrix4x4.TRS(new Vector3(centerX, centerY, 0f), Quaternion.identity, Vector3.one) * Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1f + pulse, 1f + pulse, 1f)) * Matrix4x4.TRS(new Vector3(0f - centerX, 0f - centerY, 0f), Quaternion.identity, Vector3.one);
			}
			else if (rotation != 0f)
			{
				Vector2 pivotPoint = new Vector2(rect.x + rect.width * 0.5f, rect.y + rect.height * 0.5f);
				// The rotation goes into GUI.matrix, which is restored after drawing; the angle
				// grows by speed times frame time.
				UnityEngine.GUIUtility.RotateAroundPivot(refreshRotation, pivotPoint);
				refreshRotation += Time.deltaTime * rotation;
			}
			else if (featured2)
			{
				// Alpha alternates between 0 and 1 every half second (0 at t 0.3, 1 at t 0.7),
				// ignoring the base alpha.
				color_tint.a = (int)Mathf.Floor(Time.time * 2f) % 2;
			}
			else if (featured3)
			{
				// cos+1 spans 0 to 2, so the factor spans 0.3 to 1.0 of the base alpha.
				color_tint.a = baseAlpha * (0.35f * (Mathf.Cos(Time.time * 10f) + 1f) + 0.3f);
			}
			// Nothing fades until the delay has passed.
			if (fading && !(Time.realtimeSinceStartup - fade_time_start < fade_delay))
			{
				// On the first frame after the delay the clock restarts, so the fade still takes
				// its full time.
				if (fade_delay > 0f)
				{
					fade_time_start = Time.realtimeSinceStartup;
					fade_delay = 0f;
				}
				// A 2 s fade gives alpha 0.75 after 0.5 s; this replaces any blink or throb alpha.
				alpha = 1f - (Time.realtimeSinceStartup - fade_time_start) / fade_time_total;
				// Below zero the element hides, stops fading and draws nothing this frame.
				if (alpha < 0f)
				{
					alpha = 0f;
					visible = false;
					fading = false;
					return;
				}
				color_tint.a = alpha * baseAlpha;
			}
			if (isArray)
			{
				float x = rect.x;
				float y = rect.y;
				for (int i = 0; i < array_data.Count; i++)
				{
					// With array_cols 3, cell 4 lands in row 1, column 1, offset by one array_offx
					// and one array_offy scaled.
					int row = i / array_cols;
					int column = i % array_cols;
					rect.x = x + column * array_offx * BravinexGUI.xp;
					rect.y = y + row * array_offy * BravinexGUI.yp;
					actualDraw(i);
				}
				// Restores the base origin, which layout and the next frame rely on.
				rect.x = x;
				rect.y = y;
			}
			else
			{
				actualDraw(text_locale, 0, color_tint);
			}
			color_tint.a = baseAlpha;
			UnityEngine.GUI.matrix = matrix;
		}

		/// <summary>
		/// Draws one array cell with its own enabled flag, background, text and tint, falling back
		/// to the element's values. GUI.enabled is restored afterwards.
		/// </summary>
		private void actualDraw(int index)
		{
			if (array_data[index].visible)
			{
				bool wasEnabled = UnityEngine.GUI.enabled;
				UnityEngine.GUI.enabled = array_data[index].enabled;
				Texture2D background;
				if (current_tex == 1)
				{
					background = array_data[index].tex;
					if (background == null)
					{
						background = tex;
					}
				}
				else
				{
					background = array_data[index].tex_pressed;
					if (background == null)
					{
						background = tex_pressed;
					}
				}
				style.normal.background = background;
				string textLocale = array_data[index].getTextLocale();
				actualDraw((!string.IsNullOrEmpty(textLocale)) ? textLocale : text_locale, index, (!(array_data[index].color_tint.a > 0f)) ? color_tint : array_data[index].color_tint);
				UnityEngine.GUI.enabled = wasEnabled;
			}
		}

		/// <summary>
		/// Applies focus or tint colours, then draws by type; index is passed to the click listener
		/// for array cells.
		/// </summary>
		private void actualDraw(string text, int index, Color col_tint)
		{
			if (selected_navigation)
			{
				// A focused button without text tints its whole background. With text, the
				// background stays white and only the text takes the focus colour.
				if (type == GUIObjectType.Button)
				{
					if (text == string.Empty)
					{
						UnityEngine.GUI.color = color_focus;
					}
					else
					{
						UnityEngine.GUI.color = Color.white;
						style.normal.textColor = color_focus;
					}
				}
				else
				{
					UnityEngine.GUI.color = color_focus;
				}
			}
			else
			{
				// Unfocused buttons get text_color back because focus may have changed it.
				UnityEngine.GUI.color = col_tint;
				if (type == GUIObjectType.Button)
				{
					style.normal.textColor = text_color;
				}
			}
			switch (type)
			{
			case GUIObjectType.Button:
			{
				Color previousColor = UnityEngine.GUI.color;
				clicked = false;
				// Touch handling covers only enabled buttons outside any scroll box.
				if (clickable && scrollbox_parent == string.Empty && enabled)
				{
					int touchCount = Input.touchCount;
					for (int i = 0; i < touchCount && !clicked; i++)
					{
						Touch touch = Input.GetTouch(i);
						// Touch y is flipped because touch coordinates start at the bottom while
						// GUI rects start at the top. With height 720, a touch at y 700 is GUI y
						// 20.
						if (touch.position.x > rect.x + gui_offx && touch.position.x < rect.x + gui_offx + rect.width && BravinexGUI.height - touch.position.y > rect.y + gui_offy && BravinexGUI.height - touch.position.y < rect.y + rect.height + gui_offy)
						{
							clicked = true;
							id_clicker = i;
						}
						else if (id_clicker == i)
						{
							was_clicked = false;
						}
					}
				}
				if (clicked && enabled)
				{
					color_click.a = previousColor.a;
					UnityEngine.GUI.color = color_click;
				}
				// Fires on an IMGUI click, the mapped joystick button, or a touch lifted after
				// being inside the rect last frame.
				if (UnityEngine.GUI.Button(rect, text, style) || CustomInputManager.GetButtonGUI(joystick_button, player_button) || (was_clicked && !clicked))
				{
					// Skipped when the current event is already marked used, except for buttons
					// inside a scroll box.
					if (UnityEngine.Event.current.type != EventType.Used || scrollbox_parent != string.Empty)
					{
						clicked = false;
						was_clicked = false;
						MusicSingleton.playClickButton();
						if (gui_controller != null)
						{
							// 0 means mouse or touch; 1 or 2 identify the player when a joystick
							// button is mapped.
							int button_pressed = 0;
							if (joystick_button != CustomInputManager.ButtonType.None)
							{
								if (player_button == CustomInputManager.PlayerType.Player1)
								{
									button_pressed = 1;
								}
								else if (player_button == CustomInputManager.PlayerType.Player2)
								{
									button_pressed = 2;
								}
							}
							gui_controller.OnClickListenerWrapper(game_object_name, name, index, button_pressed);
						}
					}
				}
				// Remembered for release detection next frame.
				was_clicked = clicked;
				UnityEngine.GUI.color = previousColor;
				break;
			}
			case GUIObjectType.Label:
				// Draws three times: the label with its background, a background-less shadow
				// shifted 1.4 reference units, then the text again on top.
				if (text_shadow)
				{
					UnityEngine.GUI.Label(rect, text, style);
					Texture2D background = style.normal.background;
					style.normal.background = null;
					float shadowOffset = BravinexGUI.xp * 1.4f;
					rect.x += shadowOffset;
					rect.y += shadowOffset;
					style.normal.textColor = shadow_color;
					UnityEngine.GUI.Label(rect, text, style);
					style.normal.textColor = text_color;
					rect.x -= shadowOffset;
					rect.y -= shadowOffset;
					UnityEngine.GUI.Label(rect, text, style);
					style.normal.background = background;
				}
				else
				{
					UnityEngine.GUI.Label(rect, text, style);
				}
				break;
			case GUIObjectType.InputText:
				// Stores the user's edits in text directly, without localization.
				text = UnityEngine.GUI.TextField(rect, text);
				break;
			case GUIObjectType.Box:
				UnityEngine.GUI.Label(rect, text, style);
				break;
			// tex is drawn as the frame and tex_pressed with the text on top of it.
			case GUIObjectType.FramedBox:
				style.normal.background = tex;
				UnityEngine.GUI.Label(rect, string.Empty, style);
				style.normal.background = tex_pressed;
				UnityEngine.GUI.Label(rect, text, style);
				break;
			case GUIObjectType.Array:
			{
				float x = rect.x;
				float y = rect.y;
				// Draws array_num copies along a line, each shifted by the scaled offsets.
				for (int j = 0; j < array_num; j++)
				{
					rect.x = x + j * array_offx * BravinexGUI.xp;
					rect.y = y + j * array_offy * BravinexGUI.yp;
					UnityEngine.GUI.Label(rect, text, style);
				}
				rect.x = x;
				rect.y = y;
				break;
			}
			case GUIObjectType.VerticalScrollBox:
				// The scroll view stays open here; DrawBody ends it.
				scrollPositionY = UnityEngine.GUI.BeginScrollView(rect, scrollPositionY, scroll_rect, false, false);
				break;
			}
		}

		/// <summary>
		/// Drag scrolling with inertia for scrollable scroll boxes.
		/// </summary>
		public void customUpdate()
		{
			if (type != GUIObjectType.VerticalScrollBox || !isScrollable)
			{
				return;
			}
			// A mouse press inside the rect starts a drag; scrollStart keeps the content at the
			// same offset from the pointer.
			if (Input.GetMouseButtonDown(0) && Input.mousePosition.x > rect.x && Input.mousePosition.x < rect.x + rect.width && BravinexGUI.height - Input.mousePosition.y > rect.y && BravinexGUI.height - Input.mousePosition.y < rect.yMax)
			{
				scrolling = true;
				scrollStart = Input.mousePosition.y - scrollPositionY.y;
			}
			if (scrolling)
			{
				if (Input.GetMouseButton(0))
				{
					float y = scrollPositionY.y;
					scrollPositionY.y = Input.mousePosition.y - scrollStart;
					// Velocity in pixels per second, kept for inertia after release.
					scroll_speed = (scrollPositionY.y - y) / Time.deltaTime;
				}
				else
				{
					scrolling = false;
				}
			}
			else if (Mathf.Abs(scroll_speed) > 0.01)
			{
				// Speed decays 7% per frame, e.g. 1000 px/s becomes 930, and stops below 0.01.
				scroll_speed *= 0.93f;
				scrollPositionY.y += scroll_speed * Time.deltaTime;
			}
			else
			{
				scroll_speed = 0f;
			}
		}

		/// <summary>
		/// Rebuilds the pixel rect and style from reference units. Runs in list order from
		/// Recalculate with the parent's current rect.
		/// </summary>
		public void recalculate(Rect parent_rect)
		{
			if (type == GUIObjectType.Button)
			{
				clickable = true;
			}
			else
			{
				clickable = false;
			}
			if (tex != null)
			{
				if (percentWidth == 0f)
				{
					percentWidth = 1f;
				}
				if (percentHeight == 0f)
				{
					percentHeight = 1f;
				}
				// The texture fixes the size: a 200 by 100 texture at percentWidth 0.5 gives width
				// 100.
				width = (int)(tex.width * percentWidth);
				height = (int)(tex.height * percentHeight);
			}
			if (type == GUIObjectType.VerticalScrollBox)
			{
				if (expand_scrollbox)
				{
					// Fills the screen minus padding, scaling all four paddings by xp. Width and
					// height are stored back in reference units.
					rect = new Rect(scrollbox_padding.left * BravinexGUI.xp, scrollbox_padding.top * BravinexGUI.xp, BravinexGUI.width - scrollbox_padding.left * BravinexGUI.xp - scrollbox_padding.right * BravinexGUI.xp, BravinexGUI.screen_height - scrollbox_padding.top * BravinexGUI.xp - scrollbox_padding.bottom * BravinexGUI.xp);
					width = (int)(rect.width / BravinexGUI.xp);
					height = (int)(rect.height / BravinexGUI.yp);
				}
				else
				{
					rect = getRectSize(anchor, offx * BravinexGUI.xp, offy * BravinexGUI.yp, width * BravinexGUI.xp, height * BravinexGUI.yp, parent_rect);
				}
				// Content width matches the view so only vertical scrolling occurs.
				scroll_rect = new Rect(0f, 0f, rect.width, scrollbox_height * BravinexGUI.yp);
			}
			else
			{
				rect = getRectSize(anchor, offx * BravinexGUI.xp, offy * BravinexGUI.yp, width * BravinexGUI.xp, height * BravinexGUI.yp, parent_rect);
			}
			style.fontSize = (int)(fontSize * BravinexGUI.xp);
			style.font = font;
			style.normal.textColor = text_color;
			// Reapplies the current texture slot, since tex may have changed.
			setTexture(current_tex);
			style.alignment = text_anchor;
			style.padding = new RectOffset((int)(text_padding.left * BravinexGUI.xp), (int)(text_padding.right * BravinexGUI.xp), (int)(text_padding.top * BravinexGUI.yp), (int)(text_padding.bottom * BravinexGUI.yp));
			// Without a texture, word wrap is always on.
			if (tex == null)
			{
				style.wordWrap = true;
			}
			else
			{
				style.wordWrap = word_wrap;
			}
			// Empty text clears the localized string, even after setFullText.
			if (text != null && text != string.Empty)
			{
				if (!didSetFullText)
				{
					text_locale = LocaleManager.getLiteral(text);
				}
			}
			else
			{
				text_locale = string.Empty;
			}
			if (isArray)
			{
				for (int i = 0; i < array_data.Count; i++)
				{
					array_data[i].setTextLocale();
				}
			}
		}

		/// <summary>
		/// Localizes immediately rather than waiting for recalculate.
		/// </summary>
		public void setText(string s)
		{
			text = s;
			if (text != null && text != string.Empty)
			{
				text_locale = LocaleManager.getLiteral(text);
			}
			else
			{
				text_locale = string.Empty;
			}
		}

		/// <summary>
		/// Shows s verbatim and stops recalculate from localizing it again.
		/// </summary>
		public void setFullText(string s)
		{
			didSetFullText = true;
			text = s;
			text_locale = s;
		}

		public void setTextColor(Color c)
		{
			text_color = c;
			style.normal.textColor = text_color;
		}

		public void setFontSize(int s)
		{
			fontSize = s;
			style.fontSize = (int)(fontSize * BravinexGUI.xp);
		}

		/// <summary>
		/// Places a w by h rect inside parent_rect for the anchor. getRightCoord also serves the
		/// bottom edge, so offsets push inward. UpperRight in a 960-wide parent with w 100 and
		/// offset 10 gives x 850.
		/// </summary>
		public static Rect getRectSize(TextAnchor anchor, float offsetx, float offsety, float w, float h, Rect parent_rect)
		{
			float x = 0f;
			float y = 0f;
			switch (anchor)
			{
			case TextAnchor.LowerCenter:
				x = BravinexGUI.getCenteredCoord(parent_rect.xMin, parent_rect.width, w, offsetx);
				y = BravinexGUI.getRightCoord(parent_rect.yMax, h, offsety);
				break;
			case TextAnchor.LowerLeft:
				x = BravinexGUI.getLeftCoord(parent_rect.xMin, offsetx);
				y = BravinexGUI.getRightCoord(parent_rect.yMax, h, offsety);
				break;
			case TextAnchor.LowerRight:
				x = BravinexGUI.getRightCoord(parent_rect.xMax, w, offsetx);
				y = BravinexGUI.getRightCoord(parent_rect.yMax, h, offsety);
				break;
			case TextAnchor.MiddleCenter:
				x = BravinexGUI.getCenteredCoord(parent_rect.xMin, parent_rect.width, w, offsetx);
				y = BravinexGUI.getCenteredCoord(parent_rect.yMin, parent_rect.height, h, offsety);
				break;
			case TextAnchor.MiddleLeft:
				x = BravinexGUI.getLeftCoord(parent_rect.xMin, offsetx);
				y = BravinexGUI.getCenteredCoord(parent_rect.yMin, parent_rect.height, h, offsety);
				break;
			case TextAnchor.MiddleRight:
				x = BravinexGUI.getRightCoord(parent_rect.xMax, w, offsetx);
				y = BravinexGUI.getCenteredCoord(parent_rect.yMin, parent_rect.height, h, offsety);
				break;
			case TextAnchor.UpperCenter:
				x = BravinexGUI.getCenteredCoord(parent_rect.xMin, parent_rect.width, w, offsetx);
				y = BravinexGUI.getLeftCoord(parent_rect.yMin, offsety);
				break;
			case TextAnchor.UpperLeft:
				x = BravinexGUI.getLeftCoord(parent_rect.xMin, offsetx);
				y = BravinexGUI.getLeftCoord(parent_rect.yMin, offsety);
				break;
			case TextAnchor.UpperRight:
				x = BravinexGUI.getRightCoord(parent_rect.xMax, w, offsetx);
				y = BravinexGUI.getLeftCoord(parent_rect.yMin, offsety);
				break;
			}
			return new Rect(x, y, w, h);
		}
	}

	public GameScreen screen_type;

	/// <summary>
	/// Screen height minus last_height; full_screen uses it as its height.
	/// </summary>
	public static float screen_height;

	/// <summary>
	/// Pixels per reference unit: width over base_width. Since finalh is base_width divided by the
	/// aspect ratio, yp equals xp; 1920 by 1080 with base 960 gives 2 for both.
	/// </summary>
	public static float xp;

	public static float yp;

	public static float finalw;

	public static float finalh;

	public static Rect full_screen;

	public GUIScreenType wii_screen_type;

	public BravinexGUIController gui_controller;

	public GUISkin skin;

	/// <summary>
	/// Order matters: parents before children, each scroll box directly before its contents, and
	/// drawing follows this order.
	/// </summary>
	public List<GUIObject> scene_objects;

	public int depth;

	public int base_width = 960;

	private int last_height;

	/// <summary>
	/// Static, so shared by every instance. Recalculate reads the screen size again only when
	/// either value is zero.
	/// </summary>
	private static float width;

	private static float height;

	public string default_button_selected;

	public bool use_joystick_navigation = true;

	/// <summary>
	/// -1 means no button has focus yet.
	/// </summary>
	private int button_selected = -1;

	/// <summary>
	/// The select button must be released before it fires again.
	/// </summary>
	private bool navigateReleased = true;

	private float last_move_time;

	/// <summary>
	/// Translation in reference units, applied to GUI.matrix and passed to elements for
	/// hit-testing.
	/// </summary>
	public float offx;

	public float offy;

	private void Start()
	{
		width = Screen.width;
		height = Screen.height;
		last_height = 0;
		full_screen = new Rect(0f, 0f, width, height - last_height);
		Recalculate();
		CustomStart();
		CustomInputManager.init();
		// Default focus is set only after CustomInputManager.init and only when joysticks are
		// reported.
		if (use_joystick_navigation && CustomInputManager.joysticks_available)
		{
			selectDefaultButton();
		}
	}

	/// <summary>
	/// Focuses the button named default_button_selected, or the first button if none is named.
	/// Focus is cleared only up to the match; a name matching no button clears every element and
	/// selects nothing.
	/// </summary>
	public void selectDefaultButton()
	{
		for (int i = 0; i < scene_objects.Count; i++)
		{
			scene_objects[i].selected_navigation = false;
			scene_objects[i].featured = false;
			if (scene_objects[i].isButton())
			{
				if (!string.IsNullOrEmpty(default_button_selected))
				{
					if (scene_objects[i].name == default_button_selected)
					{
						selectButton(i);
						break;
					}
				}
				else
				{
					selectButton(i);
					break;
				}
			}
		}
	}

	private void Update()
	{
		CustomUpdate();
		if (use_joystick_navigation)
		{
			navigate();
		}
	}

	private void OnGUI()
	{
		if (wii_screen_type == GUIScreenType.TV)
		{
			UnityEngine.GUI.depth = depth;
			// All elements draw under this translation.
			UnityEngine.GUI.matrix = Matrix4x4.TRS(new Vector3(offx * xp, offy * yp, 0f), Quaternion.identity, Vector3.one);
			DrawBody();
		}
	}

	/// <summary>
	/// Inserts thousands separators into the integer part: "-123456" gives "-123,456", because no
	/// comma goes before the sign. Text after a second dot is dropped.
	/// </summary>
	public static string formatNumber(string num)
	{
		string[] parts = num.Split(".".ToCharArray());
		num = parts[0];
		string result = string.Empty;
		for (int i = num.Length - 1; i >= 0; i--)
		{
			if ((num.Length - i - 1) % 3 == 0 && num.Length - i - 1 > 0 && num[i] != '-')
			{
				result = "," + result;
			}
			result = num[i] + result;
		}
		if (parts.Length > 1)
		{
			result = result + "." + parts[1];
		}
		return result;
	}

	/// <summary>
	/// Derives the scale factors, then lays out every element. The controller gets "awake" in play
	/// mode before elements are laid out.
	/// </summary>
	public void Recalculate()
	{
		if (width == 0f || height == 0f)
		{
			width = Screen.width;
			height = Screen.height;
		}
		screen_height = height - last_height;
		full_screen = new Rect(0f, 0f, width, screen_height);
		float aspect = width / height;
		finalw = base_width;
		finalh = finalw / aspect;
		xp = width / finalw;
		yp = height / finalh;
		if (Application.isPlaying && gui_controller != null)
		{
			gui_controller.OnClickListenerWrapper(base.transform.name, "awake", 0, 0);
		}
		foreach (GUIObject scene_object in scene_objects)
		{
			// The parent's rect is looked up before this element is laid out, so it is the
			// parent's latest layout.
			scene_object.recalculate(findRectGUIObjectByName(scene_object.parent));
			scene_object.setGUIController(base.transform.name, gui_controller);
		}
	}

	/// <summary>
	/// Returns the first element with that name; a null, empty or unknown name gives the full
	/// screen.
	/// </summary>
	public Rect findRectGUIObjectByName(string name)
	{
		if (name == null || name == string.Empty)
		{
			return full_screen;
		}
		foreach (GUIObject scene_object in scene_objects)
		{
			if (scene_object.name == name)
			{
				return scene_object.getRect();
			}
		}
		return full_screen;
	}

	private void CustomStart()
	{
	}

	private void CustomUpdate()
	{
		foreach (GUIObject scene_object in scene_objects)
		{
			scene_object.customUpdate();
		}
	}

	/// <summary>
	/// Draws every element and pairs each open scroll view with one EndScrollView. A hidden scroll
	/// box opens no view, so its children draw in screen space.
	/// </summary>
	public void DrawBody()
	{
		if (skin)
		{
			UnityEngine.GUI.skin = skin;
		}
		bool inScrollView = false;
		string scrollParent = string.Empty;
		foreach (GUIObject scene_object in scene_objects)
		{
			// An element outside the current scroll box closes the view before it is drawn.
			if (inScrollView && scene_object.scrollbox_parent != scrollParent)
			{
				UnityEngine.GUI.EndScrollView();
				inScrollView = false;
			}
			scene_object.draw(offx * xp, offy * yp);
			if (scene_object.type == GUIObjectType.VerticalScrollBox && scene_object.visible)
			{
				inScrollView = true;
				scrollParent = scene_object.name;
			}
		}
		if (inScrollView)
		{
			UnityEngine.GUI.EndScrollView();
			inScrollView = false;
		}
	}

	/// <summary>
	/// Returns the first element with a matching name, or null.
	/// </summary>
	public GUIObject FindElement(string elem)
	{
		foreach (GUIObject scene_object in scene_objects)
		{
			if (scene_object.name == elem)
			{
				return scene_object;
			}
		}
		return null;
	}

	/// <summary>
	/// s must index scene_objects. The old focus is cleared and reported lost before the new one is
	/// marked featured and reported gained.
	/// </summary>
	public void selectButton(int s)
	{
		if (button_selected >= 0)
		{
			scene_objects[button_selected].selected_navigation = false;
			scene_objects[button_selected].featured = false;
			if (gui_controller != null)
			{
				gui_controller.OnFocusLost(base.transform.name, scene_objects[button_selected].name);
			}
		}
		button_selected = s;
		scene_objects[button_selected].featured = true;
		scene_objects[button_selected].selected_navigation = true;
		if (gui_controller != null)
		{
			gui_controller.OnFocusGet(base.transform.name, scene_objects[button_selected].name);
		}
	}

	/// <summary>
	/// Acts at most every 0.2 s. A stick past 0.4 on either joystick moves focus, checked left,
	/// right, up, down; otherwise select fires once per press, player 1 first.
	/// </summary>
	public void navigate()
	{
		if (scene_objects.Count <= 0)
		{
			return;
		}
		if (Time.realtimeSinceStartup - last_move_time > 0.2f)
		{
			if (CustomInputManager.GetAxis(CustomInputManager.JOYSTICK_0_AXIS_X) < -0.4f || CustomInputManager.GetAxis(CustomInputManager.JOYSTICK_1_AXIS_X) < -0.4f)
			{
				last_move_time = Time.realtimeSinceStartup;
				goLeftButton();
				return;
			}
			if (CustomInputManager.GetAxis(CustomInputManager.JOYSTICK_0_AXIS_X) > 0.4f || CustomInputManager.GetAxis(CustomInputManager.JOYSTICK_1_AXIS_X) > 0.4f)
			{
				last_move_time = Time.realtimeSinceStartup;
				goRightButton();
				return;
			}
			if (CustomInputManager.GetAxis(CustomInputManager.JOYSTICK_0_AXIS_Y) < -0.4f || CustomInputManager.GetAxis(CustomInputManager.JOYSTICK_1_AXIS_Y) < -0.4f)
			{
				last_move_time = Time.realtimeSinceStartup;
				goUpButton();
				return;
			}
			if (CustomInputManager.GetAxis(CustomInputManager.JOYSTICK_0_AXIS_Y) > 0.4f || CustomInputManager.GetAxis(CustomInputManager.JOYSTICK_1_AXIS_Y) > 0.4f)
			{
				last_move_time = Time.realtimeSinceStartup;
				goDownButton();
				return;
			}
			bool selectP1 = navigateSelectP1();
			bool selectP2 = navigateSelectP2();
			if (selectP1 || selectP2)
			{
				if (navigateReleased)
				{
					navigateReleased = false;
					last_move_time = Time.realtimeSinceStartup;
					if (gui_controller != null && button_selected >= 0 && button_selected < scene_objects.Count)
					{
						// Reports 1 when player 1's select was pressed, otherwise 2.
						gui_controller.OnClickListenerWrapper(base.transform.name, scene_objects[button_selected].name, 0, (!selectP1) ? 2 : 1);
					}
				}
			}
			else if (navigateBack())
			{
				// Back only restarts the timer and leaves navigateReleased unchanged.
				last_move_time = Time.realtimeSinceStartup;
			}
			else
			{
				navigateReleased = true;
			}
		}
	}

	public bool navigateSelectP1()
	{
		return Input.GetKeyDown(KeyCode.Return) || CustomInputManager.GetButton(CustomInputManager.JOYSTICK_0_BUTTON_O);
	}

	public bool navigateSelectP2()
	{
		return CustomInputManager.GetButton(CustomInputManager.JOYSTICK_1_BUTTON_O);
	}

	public bool navigateBack()
	{
		return Input.GetKeyDown(KeyCode.Tab) || Input.GetKeyDown(KeyCode.Backspace) || CustomInputManager.GetButton(CustomInputManager.JOYSTICK_0_BUTTON_A) || CustomInputManager.GetButton(CustomInputManager.JOYSTICK_1_BUTTON_A);
	}

	public bool navigateAny()
	{
		return Input.anyKeyDown || CustomInputManager.GetButton(CustomInputManager.JOYSTICK_0_BUTTON_O) || CustomInputManager.GetButton(CustomInputManager.JOYSTICK_1_BUTTON_O);
	}

	public bool navigateStart()
	{
		return Input.GetKeyDown(KeyCode.Escape) || CustomInputManager.GetButton(CustomInputManager.JOYSTICK_0_BUTTON_A) || CustomInputManager.GetButton(CustomInputManager.JOYSTICK_1_BUTTON_A);
	}

	/// <summary>
	/// Buckets a coordinate into twentieths of a screen dimension. On a 960-wide screen, x 250
	/// gives 250/48, rounded to 5.
	/// </summary>
	private float valorate(float val1, float val2)
	{
		return Mathf.Round(val1 / (val2 / 20f)) * 1f;
	}

	private float getCoordinateValue(GUIObject but, bool vertical_axis)
	{
		if (vertical_axis)
		{
			return valorate(but.cy(), height);
		}
		return valorate(but.cx(), width);
	}

	/// <summary>
	/// Moves focus to the nearest button strictly ahead along an axis, using bucketed coordinates
	/// so roughly aligned buttons count as one row or column.
	/// </summary>
	private void goMoveButton(bool positive_move, bool vertical_axis)
	{
		// An invalid selection is replaced by the default. If that also fails, index 0 is used as
		// the starting point.
		if (button_selected < 0 || button_selected >= scene_objects.Count)
		{
			selectDefaultButton();
		}
		int best = -1;
		float bestCoord = 0f;
		float bestCross = 100000f;
		float bestScore = 100000f;
		if (scene_objects.Count == 0)
		{
			return;
		}
		if (button_selected >= scene_objects.Count)
		{
			button_selected = 0;
		}
		if (button_selected < 0)
		{
			button_selected = 0;
		}
		float currentCoord = getCoordinateValue(scene_objects[button_selected], vertical_axis);
		float currentCross = getCoordinateValue(scene_objects[button_selected], !vertical_axis);
		if (positive_move)
		{
			bestCoord = 9999f;
		}
		for (int i = 0; i < scene_objects.Count; i++)
		{
			if (i != button_selected && scene_objects[i].isButton())
			{
				float coord = getCoordinateValue(scene_objects[i], vertical_axis);
				// Only buttons in a strictly later or earlier bucket are candidates; buttons in
				// the same bucket are skipped.
				if (positive_move ? (currentCoord < coord) : (currentCoord > coord))
				{
					float cross = getCoordinateValue(scene_objects[i], !vertical_axis);
					// Off-axis distance weighs 1.5 times: from (5,3), a button at coord 7 and
					// cross 4 scores 2 + 1.5 = 3.5.
					float score = Mathf.Abs(currentCoord - coord) + 1.5f * Mathf.Abs(currentCross - cross);
					if (score < bestScore)
					{
						best = i;
						bestCoord = coord;
						bestCross = cross;
						bestScore = score;
					}
				}
			}
		}
		// With no candidate, the focus stays where it was.
		if (best < 0)
		{
			return;
		}
		float bestDistance = 10000f;
		for (int j = 0; j < scene_objects.Count; j++)
		{
			// Among buttons in the winner's bucket, picks the one closest on the cross axis.
			if (j != button_selected && scene_objects[j].isButton() && getCoordinateValue(scene_objects[j], vertical_axis) == bestCoord)
			{
				float distance = Mathf.Abs(getCoordinateValue(scene_objects[j], !vertical_axis) - currentCross);
				if (distance < bestDistance)
				{
					best = j;
					bestDistance = distance;
				}
			}
		}
		selectButton(best);
	}

	public void goUpButton()
	{
		// Up means smaller y, since GUI y grows downward.
		goMoveButton(false, true);
	}

	public void goDownButton()
	{
		goMoveButton(true, true);
	}

	public void goRightButton()
	{
		goMoveButton(true, false);
	}

	public void goLeftButton()
	{
		goMoveButton(false, false);
	}

	public void highlightButton()
	{
	}

	public void selectButton()
	{
	}

	/// <summary>
	/// A 100-wide rect centred in a 960-wide parent at origin 0 starts at 430 plus the offset.
	/// </summary>
	public static float getCenteredCoord(float origin, float parent_w, float w, float offset)
	{
		return origin + parent_w / 2f - w / 2f + offset;
	}

	public static float getLeftCoord(float origin, float offset)
	{
		return origin + offset;
	}

	public static float getRightCoord(float origin, float w, float offset)
	{
		return origin - w - offset;
	}
}
