/*
 * Dialog for one tower place. Init pauses the game data and binds the place, and closing resumes
 * it. Each refresh shows the donat price or MAX, plus a bar for the time the bought donats still
 * cover. While donats exist, Update refreshes every frame and shows that time as text.
 */
using UnityEngine;
using Data;
using UnityEngine.UI;

namespace UI
{
    public class TowerDlg : MonoBehaviour
    {
        public Text m_price;
        public Image m_progress;
        public Text m_time;
        public Button m_buy;

        Place m_activePlace;

        public void Init(Place place)
        {
            m_activePlace = place;

            Game.Instance.Data.Pause(true);

            UpdateData();
        }

        public void OnPressBuy()
        {
            if (Game.Instance.Data.TryBuyDonat(m_activePlace))
            {
                UpdateData();
            }
        }

        public void OnPressClose()
        {
            Game.Instance.Data.Pause(false);

            gameObject.SetActive(false);
        }

        void UpdateData()
        {
            m_time.text = string.Empty;

            Game.Instance.Data.UpdateDonats(m_activePlace);
            var price = Game.Instance.Data.GetDonatPrice(m_activePlace);

            // A price of zero or less means no more donats can be bought.
            if (price > 0)
            {
                m_buy.interactable = true;
                m_price.text = price.ToString();
            }
            else
            {
                m_buy.interactable = false;
                m_price.text = "MAX";
            }

            var delta = Game.Instance.Data.GetMoment() - m_activePlace.m_tower.m_iBuyDonatsMoment;
            var end = m_activePlace.m_tower.m_iDonats * StaticData.s_timeAddedByOneDonat;
            // Remaining time is the donat count times the time per donat, minus the time since
            // purchase. The bar is full at five donats' worth; for example, 2 donats of 60 with 30
            // elapsed gives 90 / 300 = 0.3.
            var currDelta = end - delta;

            m_progress.fillAmount = currDelta / (5.0f * StaticData.s_timeAddedByOneDonat);
        }

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
            // Init must have set the place before the first frame.
            if (m_activePlace.m_tower.m_iDonats != 0)
            {
                UpdateData();

                var delta = Game.Instance.Data.GetMoment() - m_activePlace.m_tower.m_iBuyDonatsMoment;
                var end = m_activePlace.m_tower.m_iDonats * StaticData.s_timeAddedByOneDonat;
                var currDelta = end - delta;

                // UpdateData has just cleared the text, so it stays empty once the time runs out.
                if (currDelta > 0)
                {
                    m_time.text = Game.Instance.Time2Str(currDelta);
                }
            }
            else
                m_time.text = string.Empty;
        }
    }
}
