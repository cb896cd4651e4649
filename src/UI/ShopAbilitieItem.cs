/*
 * Shop row for one ability type: shows its price, red when the ability can't be bought, and the
 * count the player holds. It refreshes on enable and after a successful purchase.
 */
using UnityEngine;
using UnityEngine.UI;
using Data;

namespace UI
{
    public class ShopAbilitieItem : MonoBehaviour
    {
        public Data.EAbilityType m_eAbilityType;

        public Text m_price;
        public Image m_buyBtn;
        public Text m_countText;

        public void OnPressBuy()
        {
            if (Game.Instance.Data.CanBuyAbility(m_eAbilityType))
            {
                // The row refreshes only if the purchase actually went through.
                if(Game.Instance.Data.TryBuyAbility(m_eAbilityType))
                {
                    UpdateData();
                }
            }
        }

        void OnEnable()
        {
            UpdateData();
        }

        void UpdateData()
        {
            // The enum value indexes the player's ability array directly.
            var currState = Game.Instance.Data.m_playerContext.m_arAbilities[(int)m_eAbilityType];

            m_price.text = Game.Instance.Data.CalcAbilityPrice(m_eAbilityType).ToString();


            // Red marks a price that can't be paid.
            if (!Game.Instance.Data.CanBuyAbility(m_eAbilityType))
                m_price.color = Color.red;
            else
                m_price.color = Color.black;

            m_countText.text = currState.m_iCountInPlayer.ToString();
        }

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }
    }
}
