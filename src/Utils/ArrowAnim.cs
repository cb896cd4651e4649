/*
 * Bobs the object up and down forever from its starting local position, using a coroutine started
 * once on Start.
 */
using UnityEngine;
using System.Collections;

namespace Utils
{
	public class ArrowAnim : MonoBehaviour 
	{
		void Start () 
		{
			StartCoroutine (Animate ());
		}

		IEnumerator Animate()
		{
			Vector3 vStartPos = transform.localPosition;
			
			while (true) 
			{
				yield return null;
				
				// Swings between 0 and 0.4 units; at 0.5 seconds PingPong gives 0.3.
				float progress = Mathf.PingPong(Time.time, 0.4f);
				transform.localPosition = vStartPos + new Vector3(0,progress,0);
			}
			
		}
		
	}//ArrowAnim
}//ns
