// The start's part of Unity: it boots the engine stand-in on the title screen, runs the frames and
// takes the player's commands (show, click, key, wait, drag, quit). Tests drive the game through it too.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public static class Host {
	/// <summary>Empties the world and starts the game on TitleScreen, saving into saveFolder.</summary>
	public static void Boot(string saveFolder) {
		Engine.Reset();
		Engine.SaveFolder = saveFolder;
		Engine.SceneBuilder = Scenes.Build;
		Engine.RegisterPrefab(Scenes.AudioManager(), "Audio_Mgt");
		Engine.LoadScene("TitleScreen");
		Engine.Frame();
	}

	/// <summary>Runs one typed command and returns what it prints.</summary>
	public static string Run(string line) {
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return "";
		string arg = line.Trim().Substring(words[0].Length).Trim();
		switch (words[0]) {
		case "show": return Show();
		case "click": return Click(arg);
		case "key": return Key((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
		case "wait": return Wait(float.Parse(arg, CultureInfo.InvariantCulture));
		case "drag": return Drag(arg.Substring(0, arg.LastIndexOf(' ')), float.Parse(words[words.Length - 1], CultureInfo.InvariantCulture));
		case "quit": Application.Quit(); return "";
		default: return "commands: show, click NAME, key NAME, wait SECONDS, drag NAME DY, quit";
		}
	}

	/// <summary>Clicks the drawn object NAME; nothing happens when its button or its collider is disabled.</summary>
	public static string Click(string name) {
		GameObject go = GameObject.Find(name);
		if (go == null || !Drawn(go)) return "no active object " + name;
		UIButton button = go.GetComponent<UIButton>();
		if (button == null) return name + " is not a button";
		if (!Enabled(button)) return name + " is disabled";
		EventDelegate.Execute(button.onClick);
		Frame();
		return "";
	}

	/// <summary>Presses a key: down on one frame, up on the next.</summary>
	public static string Key(KeyCode key) {
		Engine.PressKey(key);
		Frame();
		Frame();
		return "";
	}

	public static string Wait(float seconds) {
		for (int i = (int)Math.Round(seconds / Time.deltaTime); i > 0 && !Engine.QuitRequested; i--) Engine.Frame();
		return "";
	}

	/// <summary>One frame; when it loads a scene, the new scene's first frames run too (what its Start
	/// activates starts on the next one), as they would be drawn before a player can act.</summary>
	static void Frame() {
		string scene = Application.loadedLevelName;
		Engine.Frame();
		for (int i = 0; i < 3 && Application.loadedLevelName != scene; i++) Engine.Frame();
	}

	/// <summary>Presses NAME, moves the mouse by dy for one frame and releases.</summary>
	public static string Drag(string name, float dy) {
		GameObject go = GameObject.Find(name);
		UIEventTrigger trigger = go == null || !Drawn(go) ? null : go.GetComponent<UIEventTrigger>();
		if (trigger == null) return "nothing to drag at " + name;
		EventDelegate.Execute(trigger.onPress);
		Engine.MouseY = dy;
		Engine.Frame();
		Engine.MouseY = 0;
		EventDelegate.Execute(trigger.onRelease);
		Frame();
		return "";
	}

	/// <summary>False when the object or a parent is scaled to zero: NGUI draws nothing there and its
	/// collider has no size to click.</summary>
	static bool Drawn(GameObject go) {
		for (Transform t = go.transform; t != null; t = t.parent)
			if (t.localScale.x == 0f || t.localScale.y == 0f) return false;
		return true;
	}

	static bool Enabled(UIButton button) {
		BoxCollider collider = button.GetComponent<BoxCollider>();
		return button.isEnabled && (collider == null || collider.enabled);
	}

	static string Caption(UIButton button) {
		UILabel label = button.GetComponent<UILabel>();
		if (label == null) foreach (Transform child in button.transform) if (child.name == button.name + "_Label") label = child.GetComponent<UILabel>();
		return label == null ? "" : " " + Clean(label.text);
	}

	/// <summary>The text as NGUI would draw it, its colour, size and bold tags left out.</summary>
	static string Clean(string text) {
		return Regex.Replace(text, @"\[([0-9a-fA-F]{6}|-|/?sub|/?b)\]", "").Replace("\r", "").Trim().Replace("\n", "\n    ");
	}

	/// <summary>The screen: the scene, the music, then every drawn widget in scene order.</summary>
	public static string Show() {
		StringBuilder sb = new StringBuilder("== " + Application.loadedLevelName + " ==\n");
		if (Audio_Mgt.instance != null) {
			AudioSource bgm = Audio_Mgt.instance.BGM_Source, sfx = Audio_Mgt.instance.SFX_Source;
			sb.Append("music: " + (bgm.isPlaying ? bgm.clip.name + " (volume " + bgm.volume.ToString("0.00", CultureInfo.InvariantCulture) + ")" : "none") + "\n");
			List<string> sounds = new List<string>();
			foreach (AudioClip clip in sfx.OneShots) sounds.Add(clip.name);
			if (sounds.Count > 0) sb.Append("sounds: " + string.Join(", ", sounds) + "\n");
			sfx.OneShots.Clear();
		}
		foreach (GameObject go in Engine.SceneObjects) {
			if (!go.activeInHierarchy || !Drawn(go)) continue;
			UIButton button = go.GetComponent<UIButton>();
			UILabel label = go.GetComponent<UILabel>();
			UISprite sprite = go.GetComponent<UISprite>();
			UISlider slider = go.GetComponent<UISlider>();
			UITextList list = go.GetComponent<UITextList>();
			Transform parent = go.transform.parent;
			bool caption = parent != null && go.name == parent.name + "_Label";
			if (button != null) sb.Append("[" + go.name + "]" + Caption(button) + (Enabled(button) ? "" : " (off)") + "\n");
			else if (label != null && !caption && Clean(label.text) != "") sb.Append(go.name + ": " + Clean(label.text) + "\n");
			if (sprite != null) sb.Append(go.name + ": " + (sprite.fillAmount * 100).ToString("0", CultureInfo.InvariantCulture) + "%\n");
			if (slider != null) sb.Append(go.name + ": " + slider.value.ToString("0.00", CultureInfo.InvariantCulture) + "\n");
			if (list != null) foreach (string p in list.paragraphs) if (Clean(p) != "") sb.Append("    " + Clean(p) + "\n");
			UIWidget image = go.GetComponent<UITexture>() ?? (UIWidget)go.GetComponent<UI2DSprite>();
			if (image != null) sb.Append("image " + go.name + (image.color.r < 1 ? " (greyed)" : "") + "\n");
			if (go.GetComponent<Camera>() != null) sb.Append("camera " + go.name + "\n");
			if (go.GetComponent<UIEventTrigger>() != null) sb.Append("drag " + go.name + "\n");
		}
		return sb.ToString().TrimEnd();
	}
}
