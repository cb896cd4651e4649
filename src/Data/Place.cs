/*
 * Holds one place on a planet: its index, its state and timers, its prices, its crush cooldown and
 * the tower built there.
 */
namespace Data
{
    public class Place
    {
        public int m_iIndex;
        public EPlaceState m_eState;
        public int m_iStateTime;
        public int m_iOldCheckTime;
        public int m_iGoldCost;
        public float m_fDonatPriceMult;
        public int m_iMaxTowerCrushedCooldown;
        public int m_iTowerHpWhenStartAttack;
        public Tower m_tower;
    }
}
