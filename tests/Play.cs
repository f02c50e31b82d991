using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>A game started as a player starts it, driven by the host's lines; the output is captured.</summary>
	public class Play : IDisposable
	{
		static readonly string prefs = Path.Combine(Path.GetTempPath(), "clock-tests-playerprefs.txt");
		readonly TextWriter console = Console.Out;
		StringWriter output = new StringWriter();

		/// <summary>A fresh install: no progress, no purchases, no sign-in. A null scene starts nothing.</summary>
		public Play(string scene = "GameMenu", bool tutorialSeen = true)
		{
			Environment.SetEnvironmentVariable("PLAYERPREFS", prefs);
			Reset(true);
			PlayerPrefs.DeleteAll();
			if (tutorialSeen) PlayerPrefs.SetInt("HasDisplayedTutorial", 1);
			Console.SetOut(output);
			if (scene != null) Assert.True(Player.Start(scene));
		}

		/// <summary>Closes the app and starts it again: progress in PlayerPrefs, purchases and sign-in stay.</summary>
		public void Restart(string scene = "GameMenu")
		{
			Reset(false);
			Assert.True(Player.Start(scene));
		}

		/// <summary>Runs the lines and returns what they printed.</summary>
		public string Do(params string[] lines)
		{
			int start = output.GetStringBuilder().Length;
			foreach (var line in lines) Player.Run(line);
			return output.ToString().Substring(start);
		}

		public string Show() { return Do("show"); }

		/// <summary>Everything printed since the game started.</summary>
		public string Output { get { return output.ToString(); } }

		public T Find<T>(string name = null) where T : Component
		{
			return Engine.Live<T>().First(c => name == null || c.name == name);
		}

		/// <summary>Turns the hand of the clock holding the bullet towards the nearest other clock.</summary>
		public void Aim()
		{
			var clocks = Engine.Live<ClockController>().ToList();
			var from = clocks.First(c => c.HasBullet());
			var to = clocks.Where(c => c != from).OrderBy(c => Vector3.Distance(c.transform.position, from.transform.position)).First();
			Vector3 d = to.transform.position - from.transform.position;
			from.StopRotate();
			from.SetAngle((int)Math.Round(Math.Atan2(-d.x, d.y) * 180 / Math.PI));
		}

		/// <summary>Turns the hand of the clock holding the bullet where no clock stands.</summary>
		public void AimAway()
		{
			var clocks = Engine.Live<ClockController>().ToList();
			var from = clocks.First(c => c.HasBullet());
			for (int angle = 0; angle < 360; angle += 5)
			{
				Vector3 dir = new Vector3(-(float)Math.Sin(angle * Math.PI / 180), (float)Math.Cos(angle * Math.PI / 180), 0);
				if (clocks.Where(c => c != from).All(c => Miss(c.transform.position - from.transform.position, dir)))
				{
					from.StopRotate();
					from.SetAngle(angle);
					return;
				}
			}
		}

		static bool Miss(Vector3 d, Vector3 dir)
		{
			float along = d.x * dir.x + d.y * dir.y;
			return along < 0 || Math.Abs(d.x * dir.y - d.y * dir.x) > 1.2f;
		}

		/// <summary>Aims and shoots, then lets the bullet fly.</summary>
		public string Hit() { Aim(); return Do("tap SHOOT", "wait 1"); }

		/// <summary>Shoots where no clock stands, then lets the bullet leave the board.</summary>
		public string Miss() { AimAway(); return Do("tap SHOOT", "wait 1.5"); }

		/// <summary>What a fresh process would hold: the engine, the game's singletons and events, and on a new
		/// install the stand-ins' state.</summary>
		static void Reset(bool install)
		{
			Engine.Reset();
			UnityEngine.Random.InitState(7);
			foreach (var type in typeof(GameManager).Assembly.GetTypes().Concat(typeof(EasyAlert).Assembly.GetTypes()))
			{
				bool game = type.Assembly == typeof(GameManager).Assembly;
				if (type.Name.StartsWith("<") || (!game && (type.Namespace ?? "").StartsWith("UnityEngine"))) continue;
				foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsLiteral || f.IsInitOnly || f.Name.StartsWith("<")) continue;
					object value = f.GetValue(null);
					if (value is Delegate d)
						f.SetValue(null, game ? null : Delegate.Combine(d.GetInvocationList().Where(h => Nested(h.Method.DeclaringType, type)).ToArray()));
					else if (game ? f.FieldType == type || f.FieldType == typeof(bool) : install)
						f.SetValue(null, f.FieldType.IsValueType || value is IEnumerable && !(value is string) ? Activator.CreateInstance(f.FieldType) : null);
				}
			}
		}

		static bool Nested(Type t, Type outer)
		{
			for (; t != null; t = t.DeclaringType) if (t == outer) return true;
			return false;
		}

		public void Dispose()
		{
			Console.SetOut(console);
			Assert.Equal(0, Engine.Exceptions);
		}
	}
}
