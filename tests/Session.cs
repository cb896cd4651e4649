using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// A new start of the player for one test: its own save folder, the engine stand-in reset, the
	/// boot screen loaded; commands run as typed, and what the game printed is kept.
	/// </summary>
	public class Session : IDisposable
	{
		public readonly string Folder = Path.Combine(Path.GetTempPath(), "towertest-" + Guid.NewGuid().ToString("N"));
		readonly StringWriter m_out = new StringWriter();
		int m_iRead;

		public Session(bool bBoot = true)
		{
			Directory.CreateDirectory(Folder);
			Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Folder);
			Shell.Paced = false;
			Restart(bBoot);
		}

		/// <summary>Starts the program again in the same save folder, as a user would after quitting.</summary>
		public void Restart(bool bBoot = true)
		{
			Host.Reset();
			UnityEngine.Random.InitState(1);
			SetStatic(typeof(Utils.MonoSingleton<Game>), "m_ownerObject", null);
			SetStatic(typeof(Utils.MonoSingleton<Game>), "m_bInited", false);
			SetStatic(typeof(LogoTap), "s_iClickCount", 5);
			SetStatic(typeof(UI.InGame), "s_iAddIteration", 1);
			SetStatic(typeof(UI.InGame), "s_iAdsShowCount", 3);
			UI.UiAnimAnchor.m_arElements.Clear();
			Host.Output = m_out;
			Scenes.RegisterAll();
			if (bBoot)
			{
				Host.LoadScene("Enter");
				Host.Frame();
				Host.Frame();
			}
		}

		static void SetStatic(Type t, string name, object value)
		{
			t.GetField(name, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.FlattenHierarchy).SetValue(null, value);
		}

		/// <summary>Runs the commands; returns what the game printed meanwhile.</summary>
		public string Run(params string[] commands)
		{
			foreach (var c in commands) Shell.Execute(c);
			var all = m_out.ToString();
			var res = all.Substring(m_iRead);
			m_iRead = all.Length;
			return res;
		}

		public string Look(string name = null) { return Run(name == null ? "look" : "look " + name); }

		public GameObject Find(string path) { return Shell.Find(path); }

		public T Get<T>(string path) { return Find(path).GetComponent<T>(); }

		public void Dispose()
		{
			Assert.Empty(Host.Errors);
			Host.Reset();
			foreach (var f in Directory.GetFiles(Path.GetDirectoryName(Folder), Path.GetFileName(Folder) + "*")) File.Delete(f);
			Directory.Delete(Folder, true);
		}
	}
}
