// Turns the player's typed lines into taps, drags, keys and app pauses, and runs the frames between
// them. The host and the tests both drive the game through this runner.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// Keeps no state of its own; everything it reads or changes goes through Engine, and Start
	/// loads the scene that Run's commands then act on.
	/// </summary>
	public static class Player
	{
		/// <summary>Registers the scenes, loads the first one and runs one frame.</summary>
		public static bool Start(string scene)
		{
			// Registering must come before the lookup, since SceneIndex can only find names that
			// Register added; an unknown name lists Scenes.Names, runs no frame and returns false.
			Scenes.Register();
			int index = Engine.SceneIndex(scene);
			if (index < 0)
			{
				Console.WriteLine("no scene " + scene + "; scenes: " + string.Join(", ", Scenes.Names));
				return false;
			}
			Engine.LoadScene(index);
			Frame();
			return true;
		}

		/// <summary>Carries out one line, then runs a frame. False once the game should end.</summary>
		public static bool Run(string line)
		{
			// Splitting drops empty entries, so extra spaces vanish: "tap  Play  Now" reaches Tap
			// as the name "Play Now" once the rest is rejoined with single spaces.
			string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			// A blank line runs no frame and keeps the game going.
			if (words.Length == 0) return true;
			if (words[0] == "quit") return false;
			try
			{
				// A command that Carry skips, such as an unknown one or a missing target, runs no
				// frame.
				if (!Carry(words[0], words.Skip(1).ToArray())) return !Engine.QuitRequested;
			}
			catch (Exception e) when (!(e is FormatException || e is IndexOutOfRangeException))
			{
				// Any other exception, such as one thrown by a game handler a command calls, is
				// logged and the frame below still runs.
				Engine.LogException(e);
			}
			catch (Exception)
			{
				// A FormatException from Number or an IndexOutOfRangeException from a missing args
				// entry lands here, as does either one thrown inside game code. The line is
				// reported as unreadable and no frame runs.
				Console.WriteLine("cannot read: " + line);
				return true;
			}
			Frame();
			return !Engine.QuitRequested;
		}

		/// <summary>A frame, and one more when it loaded a scene, so the new scene has started.</summary>
		static void Frame()
		{
			// Engine.Loads is compared across the frame to tell whether that frame loaded a scene.
			// Only one extra frame follows, and none once quitting is requested.
			int loads = Engine.Loads;
			Engine.Frame();
			if (Engine.Loads != loads && !Engine.QuitRequested) Engine.Frame();
		}

		/// <summary>
		/// Invariant culture makes "0.5" read the same on any locale.
		/// </summary>
		static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

		static bool Carry(string command, string[] args)
		{
			switch (command)
			{
				case "tap": return Tap(string.Join(" ", args));
				case "swipe": return Swipe(Number(args[0]));
				case "key": return Key(args[0]);
				case "slide":
					var slider = Engine.Live<Slider>().FirstOrDefault(s => s.name == args[0]);
					if (slider == null) return Skip("no active slider " + args[0]);
					slider.value = Number(args[1]);
					return true;
				// The cast truncates toward zero, so "touches 2.9" sets 2.
				case "touches": Engine.SetTouches((int)Number(args[0])); return true;
				case "click": Engine.Click(Number(args[0]), Number(args[1])); return true;
				case "alert":
					// Missing text arguments become empty strings.
					EasyAlert.Answer((int)Number(args[0]), args.Length > 1 ? args[1] : "", args.Length > 2 ? args[2] : "");
					return true;
				case "pause": Engine.SendToAll("OnApplicationPause", true); return true;
				case "resume": Engine.SendToAll("OnApplicationPause", false); return true;
				case "wait":
					// Runs round(seconds × 60) − 1 frames here, and Run adds the last one. "wait
					// 0.5" gives 29 + 1 = 30 frames, and "wait 0" gives only Run's one frame.
					for (int i = 1; i < Math.Round(Number(args[0]) * 60) && !Engine.QuitRequested; i++) Engine.Frame();
					return true;
				case "show": Show(); return true;
				default: return Skip("unknown command: " + command + " (tap, swipe, key, slide, touches, click, alert, pause, resume, wait, show, quit)");
			}
		}

		static bool Skip(string why) { Console.WriteLine(why); return false; }

		static string Label(Button button)
		{
			// Joins the text of every enabled Text on or under the button with spaces, so labels
			// "Level" and "3" read "Level 3".
			return string.Join(" ", button.GetComponentsInChildren<Text>().Where(t => t.enabled).Select(t => t.text));
		}

		static bool Tap(string name)
		{
			// A name match among the live buttons wins over a label match.
			var button = Engine.Live<Button>().FirstOrDefault(b => b.name == name)
				?? Engine.Live<Button>().FirstOrDefault(b => Label(b) == name);
			if (button == null) return Skip("no active button " + name);
			var data = new PointerEventData(null);
			// The down and click handlers on the button's own GameObject get a blank event even
			// when the button is not interactable; onClick runs after them, and only if it is
			// interactable.
			foreach (var h in button.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
			foreach (var h in button.GetComponents<IPointerClickHandler>()) h.OnPointerClick(data);
			if (!button.IsInteractable()) Console.WriteLine(name + " is not interactable");
			else button.onClick.Invoke();
			return true;
		}

		/// <summary>Drags the level pages over a quarter of a second.</summary>
		static bool Swipe(float dx)
		{
			var scroll = Engine.Live<ScrollRect>().FirstOrDefault();
			if (scroll == null) return Skip("nothing to swipe");
			// The scrollable width is the content width minus the view's width. With content 1920
			// wide in a 640 view, range is 1280, so dx −640 moves the position by 640/1280 = 0.5
			// over 15 frames.
			float range = scroll.content.rect.width - ((RectTransform)scroll.transform).rect.width;
			// (320, 568) is the middle of the 640×1136 canvas. The end event is shifted by dx, so
			// drag handlers see the distance.
			var data = new PointerEventData(null) { position = new Vector2(320, 568) };
			foreach (var h in scroll.GetComponents<IBeginDragHandler>()) h.OnBeginDrag(data);
			const int steps = 15;
			for (int i = 0; i < steps; i++)
			{
				// Subtracting makes a negative dx, a finger moving left, move the pages forward;
				// Clamp01 stops at either end.
				scroll.horizontalNormalizedPosition = Mathf.Clamp01(scroll.horizontalNormalizedPosition - dx / steps / range);
				Engine.Frame();
			}
			data = new PointerEventData(null) { position = new Vector2(320 + dx, 568) };
			foreach (var h in scroll.GetComponents<IEndDragHandler>()) h.OnEndDrag(data);
			return true;
		}

		static bool Key(string key)
		{
			if (key == "escape") { Engine.PressKey(KeyCode.Escape); return true; }
			if (key == "left" || key == "right")
			{
				var move = new AxisEventData(null) { moveDir = key == "left" ? MoveDirection.Left : MoveDirection.Right };
				// Every live component that handles moves gets the event, not just a selected one.
				var handlers = Engine.Live<Component>().OfType<IMoveHandler>().ToList();
				if (handlers.Count == 0) return Skip("nothing takes " + key);
				handlers.ForEach(h => h.OnMove(move));
				return true;
			}
			if (key == "submit")
			{
				var handlers = Engine.Live<Component>().OfType<ISubmitHandler>().ToList();
				if (handlers.Count == 0) return Skip("nothing takes submit");
				handlers.ForEach(h => h.OnSubmit(new BaseEventData(null)));
				return true;
			}
			return Skip("keys: escape, left, right, submit");
		}

		/// <summary>
		/// Up to two decimals with none trailing: 0.5 prints "0.5", 1 prints "1", and 0.126 prints
		/// "0.13".
		/// </summary>
		static string F(float f) { return f.ToString("0.##", CultureInfo.InvariantCulture); }

		/// <summary>The screen as text.</summary>
		public static void Show()
		{
			var cam = UnityEngine.Camera.main;
			Console.WriteLine("scene " + Engine.LoadedLevelName + (cam == null ? "" : ", background " + cam.backgroundColor));
			// Text under a button is skipped here because that button's line shows it as its
			// label.
			foreach (var t in Engine.Live<Text>())
				if (t.enabled && t.text.Length > 0 && t.GetComponentInParent<Button>() == null) Console.WriteLine("text " + t.name + ": " + t.text);
			foreach (var b in Engine.Live<Button>())
				Console.WriteLine("button " + b.name + " [" + Label(b) + "] " + (b.IsInteractable() ? "on" : "off") + (b.image != null && b.image.sprite != null ? " " + b.image.sprite.name : ""));
			foreach (var s in Engine.Live<Slider>()) Console.WriteLine("slider " + s.name + " " + F(s.value));
			foreach (var s in Engine.Live<ScrollRect>()) Console.WriteLine("pages at " + F(s.horizontalNormalizedPosition));
			foreach (var clock in Engine.Live<ClockController>())
			{
				var hand = clock.GetComponentInChildren<HandController>();
				Console.WriteLine("clock " + clock.name + " at (" + F(clock.transform.position.x) + ", " + F(clock.transform.position.y) + ") hand " +
					F(hand.transform.eulerAngles.z) + (clock.HasBullet() ? " holds the bullet" : ""));
			}
			foreach (var g in Engine.GuiButtons)
				Console.WriteLine("gui button \"" + g.Value + "\" at " + F(g.Key.x) + "," + F(g.Key.y) + " size " + F(g.Key.width) + "x" + F(g.Key.height));
		}
	}
}
