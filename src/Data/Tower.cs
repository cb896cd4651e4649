/*
 * Holds one tower: level, current and maximum hp, hero hp, gold stock with its generation rate,
 * multiplier and cap, and donation timing.
 */
namespace Data
{
    public class Tower
    {
        public int m_iLevel;
        public int m_iHp;
        public int m_iMaxHp;
        public int m_iHeroHp;
        public int m_iGolds;
        public int m_iGoldsGenRate;
        public int m_iGoldMult;
        public int m_iGoldsMax;
        public int m_iOldGoldsGenTime;
        public int m_iDonats;
        public int m_iBuyDonatsMoment;
        public int m_iEndDonatsMoment;
    }
}
