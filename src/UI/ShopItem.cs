/*
 * Shop row for upgrading one block type through levels 0 to 5. It shows the next level's cost (red
 * when gold is short), the current hp, and a bar of level over 5, or MAX at the top level. Buying
 * charges the next level's cost from Game's gold and raises the level, and the view refreshes
 * whenever gold changes. Costs and hp come from StaticData, indexed by block and level.
 */
using UnityEngine;
using UnityEngine.UI;
using Data;

namespace UI
{
    public class ShopItem : MonoBehaviour
    {
        public Text m_price;
        public Text m_hpView;
        public Image m_progressPreview;
        public Image m_progress;

        public Data.EBlockName m_eBlockName;

        /// <summary>
        /// The text colour set up on the row, captured in Start so that the red price and the white
        /// preview can be undone.
        /// </summary>
        Color m_priceColor;

        public Transform m_buyBtn;
        public Transform m_maxBtn;

        void Start()
        {
            m_priceColor = m_price.color;

            Game.Instance.m_iGold.AddListener(OnUpdateGold);
            UpdateView();
        }

        void OnDestroy()
        {
            Game.Instance.m_iGold.RemoveListener(OnUpdateGold);
        }

        void Update()
        {
            // While W is held, 10 gold is added each frame, and the gold listener refreshes the
            // view.
            if (Input.GetKey(KeyCode.W))
            {
                Game.Instance.m_iGold.Value += 10;
            }
        }

        void OnUpdateGold(int count)
        {
            UpdateView();
        }

        public void OnPressBuy()
        {
            var blockLevelState = Game.Instance.Data.m_playerContext.m_arBlocksLevel[(int)m_eBlockName];

            // Same affordability check as OnPressOk, so the view doesn't change when gold is
            // short.
            if (StaticData.s_blockLevelInfo[(int)m_eBlockName, blockLevelState + 1].m_iCost > Game.Instance.m_iGold.Value)
                return;

            m_buyBtn.gameObject.SetActive(false);
            m_maxBtn.gameObject.SetActive(false);

            m_progressPreview.gameObject.SetActive(true);

            // For example, at level 2 the bar shows 0.4 and the preview shows 0.6.
            m_progress.fillAmount = blockLevelState / 5.0f;
            m_progressPreview.fillAmount = (blockLevelState + 1) / 5.0f;

            m_price.text = "OK";
            m_price.color = Color.white;

            m_hpView.color = Color.white;
            m_hpView.text = Data.StaticData.s_blockLevelInfo[(int)m_eBlockName, blockLevelState + 1].m_iHp.ToString();

            // The purchase completes at once, and its UpdateView hides the preview that was just
            // set up.
            OnPressOk();
        }

        public void OnPressOk()
        {
            var blockLevelState = Game.Instance.Data.m_playerContext.m_arBlocksLevel[(int)m_eBlockName];

            if (StaticData.s_blockLevelInfo[(int)m_eBlockName, blockLevelState + 1].m_iCost > Game.Instance.m_iGold.Value)
                return;

            Game.Instance.m_iGold.Value -= StaticData.s_blockLevelInfo[(int)m_eBlockName, blockLevelState + 1].m_iCost;
            // Gold is charged before the level rises. The gold setter notifies listeners,
            // including this row, while the level is still the old one; UpdateView below then
            // shows the new level.
            Game.Instance.Data.m_playerContext.m_arBlocksLevel[(int)m_eBlockName]++;

            UpdateView();
        }

        public void OnPressCancel()
        {
            UpdateView();
        }

        void UpdateView()
        {
            m_progressPreview.gameObject.SetActive(false);

            var blockLevelState = Game.Instance.Data.m_playerContext.m_arBlocksLevel[(int)m_eBlockName];

            m_progress.fillAmount = blockLevelState / 5.0f;

            // Level 5 has no next entry, so only lower levels read the cost at level + 1.
            if (blockLevelState < 5)
            {
                m_price.text = Data.StaticData.s_blockLevelInfo[(int)m_eBlockName, blockLevelState + 1].m_iCost.ToString();

                if (StaticData.s_blockLevelInfo[(int)m_eBlockName, blockLevelState + 1].m_iCost > Game.Instance.m_iGold.Value)
                    m_price.color = Color.red;
                else
                    m_price.color = m_priceColor;

                m_hpView.text = Data.StaticData.s_blockLevelInfo[(int)m_eBlockName, blockLevelState].m_iHp.ToString();

                m_buyBtn.gameObject.SetActive(true);
                m_maxBtn.gameObject.SetActive(false);
            }
            else
            {
                m_price.text = "MAX";

                m_hpView.text = Data.StaticData.s_blockLevelInfo[(int)m_eBlockName, blockLevelState].m_iHp.ToString();

                m_buyBtn.gameObject.SetActive(false);
                m_maxBtn.gameObject.SetActive(true);
            }

            m_hpView.color = m_priceColor;
        }
    }
}
