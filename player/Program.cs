// The host's part: a console program that loads the boot screen and plays the game by typed commands.
using System;
using UnityEngine;

namespace Player
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			Scenes.RegisterAll();
			Host.LoadScene("Enter");
			Host.Frame();
			string line;
			while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
			{
				if (!Shell.Execute(line)) break;
			}
			return 0;
		}
	}
}
