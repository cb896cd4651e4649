/*
 * Animated pointer shown during help replicas: it follows the world position of the anchor named
 * in m_anchor, which DialogWnd sets, cycles its frame images every half second, and advances the
 * dialog when a click lands on it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace UI
{
	public class Finger : MonoBehaviour
	{
		public Image[] m_frames;
		public string m_anchor;
		public DialogWnd m_dialogs;

		void OnEnable()
		{
			StartCoroutine(AnimateFinger());
		}

		void OnDisable()
		{
			StopAllCoroutines();
		}

		void Update()
		{
			Vector3 vPos;
			if (UiAnimAnchor.GetPos(m_anchor, out vPos))
			{
				transform.position = Camera.main.WorldToScreenPoint(vPos);
			}

   			if (Input.GetMouseButtonDown(0))
			{
				if (GetScreenRect((RectTransform)transform).Contains(Input.mousePosition))
				{
					m_dialogs.OnPressNext();
				}
			}
		}

		public Rect GetScreenRect(RectTransform rectTransform)
		{

			Vector3[] corners = new Vector3[4];
			rectTransform.GetWorldCorners(corners);
			
			float xmin = float.PositiveInfinity;
			float xmax = float.NegativeInfinity;
			float ymin = float.PositiveInfinity;
			float ymax = float.NegativeInfinity;
			for (int i = 0; i < 4; i++)
			{
				// With a null camera the world point is taken as a screen point, the
				// overlay-canvas case; the min and max over all four corners give an axis-aligned
				// box even for a rotated rect.
				var screenP = RectTransformUtility.WorldToScreenPoint(null, corners[i]);
				if (screenP.x < xmin)
				{
					xmin = screenP.x;
				}
				if (screenP.x > xmax)
				{
					xmax = screenP.x;
				}
				if (screenP.y < ymin)
				{
					ymin = screenP.y;
				}
				if (screenP.y > ymax)
				{
					ymax = screenP.y;
				}
			}
			
			Rect result = new Rect(xmin, ymin, xmax - xmin, ymax - ymin);
			return result;
		}

		IEnumerator AnimateFinger()
		{
			foreach (var it in m_frames)
			{
				it.gameObject.SetActive(false);
			}
			int iFrame = 0;
			while (true)
			{
				// The index advances before the first frame shows, so with three frames the order
				// is 1, 2, 0, 1 and so on; a single frame stays at 0.
				iFrame++;
				if (iFrame >= m_frames.Length)
				{
					iFrame = 0;
				}
				foreach (var it in m_frames)
				{
					it.gameObject.SetActive(false);
				}
				m_frames[iFrame].gameObject.SetActive(true);
				yield return new WaitForSeconds(0.5f);
			}

		}
	}
}
