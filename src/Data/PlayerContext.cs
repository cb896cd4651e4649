/*
 * Holds the player's progress: one level per block name and one ability slot per ability type,
 * with slots null until set. The planet name starts as "Begin", which Game.CurrPlanet reads as
 * EARTH.
 */
using System.Collections.Generic;

namespace Data
{
    public class PlayerContext
    {
        public int[] m_arBlocksLevel = new int[(int)EBlockName.COUNT];
        public Ability[] m_arAbilities = new Ability[(int)EAbilityType.COUNT];
        public string m_strCurrentPlanet = "Begin";
        public int m_iHelpState;
        public List<string> m_arSuccessfulDialogs = new List<string>();
    }
}
