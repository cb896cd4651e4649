/*
 * The back button handler, which loads the "Start" scene.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
	public class CreditsScreen : MonoBehaviour {

		public void OnPressBack()
		{
			Application.LoadLevel ("Start");
		}
	}
}
