/*
 * Drives the built scene from text commands on standard input and answers each one with a text
 * dump of the visible UI. Main builds the scene, runs 30 settling frames and prints the first
 * dump. command then parses one line, steps the engine by a fixed number of frames, and prints
 * again. findButton and screen share panels and tappables, so a control is tapped by the same name
 * or caption the dump shows, and alert panels, sorted last, are printed last and searched first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

public class Program
{
	/// <summary>
	/// One thirtieth of a second per frame; wait turns seconds into frames with it, so "wait 2"
	/// runs 60 frames.
	/// </summary>
	const float frameTime = 1f / 30f;
	const int framesAfterCommand = 10;

	static void Main()
	{
		Scene.Build();
		frames(30);
		Console.Write(screen());
		string line;
		// Reading stops at end of input or when command returns false for quit; EngineLoop.Quit
		// runs in both cases.
		while ((line = Console.ReadLine()) != null && command(line.Trim())) {
		}
		EngineLoop.Quit();
	}

	static bool command(string line)
	{
		int space = line.IndexOf(' ');
		string name = space < 0 ? line : line.Substring(0, space);
		string arg = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
		switch (name) {
			// A blank line returns before the final dump, so it prints nothing.
			case "":
				return true;
			case "quit":
				return false;
			case "screen":
				break;
			case "tap":
				GameObject button = findButton(arg);
				if (button == null || !UICamera.Tap(button)) Console.WriteLine("no button " + arg);
				frames(framesAfterCommand);
				break;
			case "drag":
				Vector3 point = Vector3.zero;
				// Points come as space-separated x,y pairs; each gets one frame with the flag set,
				// then one more frame with it cleared at the last point. With no points that final
				// frame uses the origin.
				foreach (string p in arg.Split(' ', StringSplitOptions.RemoveEmptyEntries)) {
					string[] xy = p.Split(',');
					point = new Vector3(number(xy[0]), number(xy[1]), 0f);
					EngineLoop.Frame(frameTime, true, point);
				}
				EngineLoop.Frame(frameTime, false, point);
				frames(framesAfterCommand);
				break;
			case "background":
				EngineLoop.Pause(true);
				EngineLoop.Pause(false);
				frames(framesAfterCommand);
				break;
			case "wait":
				frames(Mathf.RoundToInt(number(arg) / frameTime));
				break;
			case "slide":
				string[] parts = arg.Split(' ');
				// Sliders are found by object name only, and the value is written straight to the
				// bar.
				UIProgressBar bar = all<UIProgressBar>().FirstOrDefault(b => b.name == parts[0]);
				if (bar == null) Console.WriteLine("no slider " + parts[0]);
				else bar.value = number(parts[1]);
				frames(framesAfterCommand);
				break;
			default:
				Console.WriteLine("unknown command " + line);
				break;
		}
		Console.Write(screen());
		return true;
	}

	static float number(string text)
	{
		// Invariant culture keeps "0.5" parsing the same whatever the machine locale.
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	static void frames(int count)
	{
		for (int i = 0; i < count; i++) {
			// Idle frames leave the flag cleared and keep the pointer where Input reports it.
			EngineLoop.Frame(frameTime, false, Input.mousePosition);
		}
	}

	static IEnumerable<T> all<T>() where T : Component
	{
		return UIRoot.list.SelectMany(r => r.GetComponentsInChildren<T>());
	}

	static List<UIPanel> panels()
	{
		// OrderBy on a bool puts false first and keeps the original order otherwise, so panels
		// carrying an AlertBoxDialog come last.
		return all<UIPanel>().OrderBy(p => p.GetComponent<AlertBoxDialog>() != null).ToList();
	}

	static IEnumerable<Component> tappables(UIPanel panel)
	{
		// The nearest-panel check keeps controls of nested panels out, so a control appears in at
		// most one panel's list.
		return panel.GetComponentsInChildren<Component>().Where(c => (c is UIButton || c is UIToggle) && c.GetComponentInParent<UIPanel>() == panel);
	}

	static GameObject findButton(string text)
	{
		List<UIPanel> list = panels();
		// Reversed so alerts and later panels win; the first enabled button, or any toggle, whose
		// name or caption matches ignoring case is returned.
		list.Reverse();
		foreach (UIPanel panel in list) {
			foreach (Component c in tappables(panel)) {
				UIButton b = c as UIButton;
				if ((b == null || b.isEnabled) && (matches(c.name, text) || matches(caption(c), text))) return c.gameObject;
			}
		}
		return null;
	}

	static bool matches(string a, string b)
	{
		return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
	}

	static string caption(Component button)
	{
		UILabel l = button.GetComponentInChildren<UILabel>();
		return l == null ? string.Empty : l.text;
	}

	static string screen()
	{
		StringBuilder sb = new StringBuilder();
		foreach (UIPanel panel in panels()) {
			StringBuilder lines = new StringBuilder();
			List<Component> buttons = tappables(panel).ToList();
			foreach (UILabel l in panel.GetComponentsInChildren<UILabel>()) {
				// Labels owned by a button or toggle are skipped here and printed on that
				// control's line instead.
				if (visible(l) && l.GetComponentInParent<UIPanel>() == panel && owner(l) == null) lines.Append("  label ").Append(oneLine(l.text)).Append('\n');
			}
			foreach (Component c in buttons) {
				lines.Append(c is UIToggle ? "  toggle " : "  button ").Append(c.name);
				foreach (UIWidget w in c.GetComponentsInChildren<UIWidget>()) {
					// Skips the control's own sprite and widgets of nested controls; for a button
					// built by Scene the Label child equals the name, so Play prints as just
					// "button Play", while extra child sprites such as padlock append their sprite
					// names.
					if (w.gameObject == c.gameObject || owner(w) != c || !visible(w)) continue;
					if (w is UILabel) {
						if (((UILabel)w).text != c.name) lines.Append(" \"").Append(oneLine(((UILabel)w).text)).Append('"');
					} else if (w is UISprite) {
						lines.Append(' ').Append(((UISprite)w).spriteName);
					}
				}
				if (c is UIToggle) lines.Append(((UIToggle)c).value ? " on" : " off");
				if (c is UIButton && !((UIButton)c).isEnabled) lines.Append(" disabled");
				lines.Append('\n');
			}
			foreach (UIProgressBar bar in panel.GetComponentsInChildren<UIProgressBar>()) {
				if (bar.GetComponentInParent<UIPanel>() == panel) lines.Append("  slider ").Append(bar.name).Append(' ').Append(bar.value.ToString("0.00", CultureInfo.InvariantCulture)).Append('\n');
			}
			// Panels that produced no lines print nothing, and a panel with an AlertBoxDialog is
			// headed "alert" instead of its name.
			if (lines.Length > 0) sb.Append(panel.GetComponent<AlertBoxDialog>() != null ? "alert" : panel.name).Append('\n').Append(lines);
		}
		if (SpawnGamePieces.Instance != null && SpawnGamePieces.Instance.gameObject.activeInHierarchy && SpawnGamePieces.Instance.gamePieces != null) {
			sb.Append("pieces\n");
			foreach (GameObject go in SpawnGamePieces.Instance.gamePieces) {
				if (go == null || !go.activeInHierarchy) continue;
				// Pieces are listed by type and rounded screen position, the coordinates drag
				// takes, with the bonus type appended unless it is None.
				Vector3 p = Camera.main.WorldToScreenPoint(go.transform.position);
				GamePiece piece = go.GetComponent<GamePiece>();
				sb.Append("  ").Append(piece.pieceType).Append(' ').Append(Mathf.RoundToInt(p.x)).Append(',').Append(Mathf.RoundToInt(p.y));
				sb.Append(piece.bonusType == BonusType.None ? "\n" : " " + piece.bonusType + "\n");
			}
		}
		// The trailing empty line marks the end of each dump.
		return sb.Append('\n').ToString();
	}

	static Component owner(Component widget)
	{
		// Walks up from the widget itself, stopping before any object carrying a UIPanel; a button
		// on the same object wins over a toggle.
		for (Transform t = widget.transform; t != null && t.GetComponent<UIPanel>() == null; t = t.parent) {
			Component c = (Component)t.GetComponent<UIButton>() ?? t.GetComponent<UIToggle>();
			if (c != null) return c;
		}
		return null;
	}

	static bool visible(UIWidget w)
	{
		// Empty labels count as invisible, as do disabled widgets and fully faded ones.
		return w.enabled && w.finalAlpha > 0f && (!(w is UILabel) || ((UILabel)w).text.Length > 0);
	}

	static string oneLine(string text)
	{
		// Example: "Level 1\n\nGo" becomes "Level 1 / Go", with empty lines dropped.
		return string.Join(" / ", text.Split('\n', StringSplitOptions.RemoveEmptyEntries));
	}
}
