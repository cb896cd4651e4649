using UnityEngine;
using UnityEngine.UI;

namespace UI {
	public class DestroyTowerDlg : MonoBehaviour
	{

		public Text m_cost;
		public Transform m_destroyEffect;
		
		/// <summary>
		/// Pauses the game while the dialog is open; OnPressClose resumes it.
		/// </summary>
		public void Init (Data.Place place) {
			m_activePlace = place;
			Game.Instance.Data.Pause(true);
			int iCost = Game.Instance.Data.GetDestroyPrice(place);
			// The price is turned red if the player cannot afford it, else it keeps its first colour.
			if(m_costColor == null) m_costColor = m_cost.color;
			if(Game.Instance.m_iGold.Value < iCost) {
				m_cost.color = Color.red;
			} else {
				m_cost.color = m_costColor.Value;
			}
			m_cost.text = iCost.ToString();
		}

		public void OnPressClose() {
			Game.Instance.Data.Pause(false);
			gameObject.SetActive(false);
		}

		public void OnPressBuy() {
			// The dialog closes only when the purchase goes through; otherwise it stays open and
			// paused.
			if(Game.Instance.Data.TryDestroyPrice(m_activePlace)) {
				OnPressClose();
			}
		}

		void Start () {
	
		}
		
		// Update is called once per frame
		void Update ()
		{
		}

		private Data.Place m_activePlace;
		private Color? m_costColor;
	}
}
