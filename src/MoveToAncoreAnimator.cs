/*
 * Moves the object from where it starts to the UI anchor named by m_strAnchor over m_fTime
 * seconds, then deactivates it.
 */
using UnityEngine;
using System.Collections;
using UI;

public class MoveToAncoreAnimator : MonoBehaviour
{
	public string m_strAnchor;
	public float m_fTime;
	public Transform m_effectSpawn;

	// Use this for initialization
	void Start ()
	{
		StartCoroutine(AnimationFly());
	}
	
	IEnumerator AnimationFly()
	{
		yield return null;
		yield return new WaitForEndOfFrame();
		
		float fStartTime = Time.time;
		Vector3 vStartPos = transform.position;
		while(true)
		{
			// The anchor is read again on every frame, so the flight follows an anchor that moves.
			Vector3 vTarget = UiAnimAnchor.m_arElements[m_strAnchor];
			transform.position = Vector3.Lerp(vStartPos, vTarget, (Time.time - fStartTime)/m_fTime);
			// Vector3.Lerp clamps its factor at 1, so the last frame puts the object on the target
			// before the loop ends.
			if(Time.time - fStartTime > m_fTime)
				break;
			yield return new WaitForEndOfFrame();
		}

		gameObject.SetActive(false);
	}

	void Update ()
	{

	}
}
