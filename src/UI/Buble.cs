/*
 * Keeps a bubble upright in world space while its parent rotates, and mirrors it by quadrant.
 * After the world rotation is reset, the local z angle that remains is the inverse of the parent's
 * rotation. That angle picks one of four scale sign patterns, which are applied to the bubble, to
 * its first child when it is an icon, and to an optional canvas whose base scale is captured in
 * Start.
 */
using UnityEngine;

namespace UI
{
	public class Buble : MonoBehaviour
	{
		public Canvas m_canvas;
		public bool m_bIsIcon;

		private Vector3 m_vCanvasScale;
		// Use this for initialization
		void Start ()
		{
			if(m_canvas != null) {
				m_vCanvasScale = m_canvas.transform.localScale;
			}
			// Start applies the orientation at once, so the bubble is not drawn wrongly for one
			// frame.
			LateUpdate();
		}

		/// <summary>
		/// OnEnable can run before Start has captured the canvas scale, which is still zero then.
		/// The canvas is hidden for this call so that its scale is not overwritten with zeros.
		/// </summary>
		void OnEnable () {
			Canvas oldCanvas = m_canvas;
			m_canvas = null;
			LateUpdate();
			m_canvas = oldCanvas;
		}

		void LateUpdate () {

			transform.rotation = Quaternion.identity;

			// The z value of eulerAngles lies in [0, 360), so exactly one block applies. For
			// example, a parent at 30° leaves a local angle of 330°, giving scale (1, 1, 1); a
			// parent at 100° leaves 260°, giving (1, -1, 1).
			if(transform.localRotation.eulerAngles.z >= 0.0f) {
				if(transform.localRotation.eulerAngles.z < 90.0f) {
					transform.localScale = new Vector3(-1, 1, 1);
					if(m_bIsIcon) {
						// Icon bubbles must have at least one child.
						transform.GetChild(0).localScale  = transform.localScale;
					}
					if(m_canvas != null) {
						m_canvas.transform.localScale = new Vector3(-m_vCanvasScale.x, m_vCanvasScale.y, m_vCanvasScale.z);
					}
				}
			}
			if(transform.localRotation.eulerAngles.z >= 90.0f) {
				if(transform.localRotation.eulerAngles.z < 180.0f) {
					transform.localScale = new Vector3(-1, -1, 1);
					if(m_bIsIcon) {
						transform.GetChild(0).localScale  = transform.localScale;
					}
					if(m_canvas != null) {
						m_canvas.transform.localScale = new Vector3(-m_vCanvasScale.x, -m_vCanvasScale.y, m_vCanvasScale.z);
					}
				}
			}
			if(transform.localRotation.eulerAngles.z >= 180.0f) {
				if(transform.localRotation.eulerAngles.z < 270.0f) {
					transform.localScale = new Vector3(1, -1, 1);
					if(m_bIsIcon) {
						transform.GetChild(0).localScale  = transform.localScale;
					}
					if(m_canvas != null) {
						m_canvas.transform.localScale = new Vector3(m_vCanvasScale.x, -m_vCanvasScale.y, m_vCanvasScale.z);
					}
				}
			}
			if(transform.localRotation.eulerAngles.z >= 270.0f) {
				if(transform.localRotation.eulerAngles.z < 360.0f) {
					transform.localScale = new Vector3(1, 1, 1);
					if(m_bIsIcon) {
						transform.GetChild(0).localScale  = transform.localScale;
					}
					if(m_canvas != null) {
						m_canvas.transform.localScale = m_vCanvasScale;
					}
				}
			}
		}
	}
}
