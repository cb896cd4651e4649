/*
 * Holds the player's numbers for one ability: how many they have, its cooldown and its use moment.
 */
namespace Data
{
    public class Ability
    {
        public int m_iCountInPlayer;
        public int m_iCooldown;
        public int m_iUseMoment;

        public Ability()
        {
        }

        public Ability(EAbilityType eType, int iMoment)
        {
            m_iUseMoment = iMoment;
        }
    }
}
