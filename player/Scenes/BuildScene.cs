// The host's part: the "Build" scene's builder.
using UnityEngine;
using UI;

namespace Player
{
	public static partial class Scenes
	{
		static void Build()
		{
		}
	}
}
