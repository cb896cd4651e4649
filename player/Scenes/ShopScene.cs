// The host's part: the "Shop" scene's builder.
using UnityEngine;
using UI;

namespace Player
{
	public static partial class Scenes
	{
		static void Shop()
		{
		}
	}
}
