/*
 * Holds one planet: princess counts and how often they are generated, heroes and their power,
 * attack chance per second, gold rate, and its places, a list that starts empty.
 */
using System.Collections.Generic;

namespace Data
{
    public class Planet
    {
        public string m_strName;
        public int m_iPrincessCount;
        public int m_iCollectedPrinces;
        public int m_iOldPrincessGenTime;
        public int m_iPrincessGenRate;
        public int m_iMaxPrincesCount;
        public int m_iHerosCount;
        public float m_fHerosPower;
        public float m_fAttackChansePerSecond;
        public int m_iGoldGenRate;
        public List<Place> m_arPlaces = new List<Place>();
    }
}
