/*
 * Static tuning tables: ability prices and cooldowns, and block hp and costs for each of six
 * levels, plus timing and price constants that GameData reads. InitData fills the two arrays;
 * until it runs they hold only nulls, so it must be called before GameData's ability-price,
 * ability-use or block-hp lookups. Both arrays are indexed by casting an enum value to int, with
 * each enum's COUNT giving the length.
 */
namespace Data
{
    /// <summary>
    /// m_iPrice is the base price that CalcAbilityPrice scales by m_fCountMult for each owned copy;
    /// m_iCooldown is copied onto the ability when TryUseAbility succeeds.
    /// </summary>
    public class AbilityShopItemInfo
    {
        public int m_iPrice;
        public int m_iCooldown;
        public float m_fCountMult;

        public AbilityShopItemInfo(int iPrice, int iCooldown, float fCountMult)
        {
            m_iPrice = iPrice;
            m_iCooldown = iCooldown;
            m_fCountMult = fCountMult;
        }
    }

    /// <summary>
    /// One upgrade step of a block: m_iHp is what GetBlockCurrHp returns for that level, paired
    /// with the m_iCost of that step.
    /// </summary>
    public class BlockLevelInfo
    {
        public int m_iHp;
        public int m_iCost;

        public BlockLevelInfo( int iHp, int iCost)
        {
            m_iHp = iHp;
            m_iCost = iCost;
        }
    }


    public class StaticData
    {
        /// <summary>
        /// Declared const so it can size the array; valid levels run 0 to 5.
        /// </summary>
        public const int s_iMaxBlockLevel = 6 ;
        /// <summary>
        /// Row per EBlockName, column per level; any cell not assigned in InitData stays null.
        /// </summary>
        public static BlockLevelInfo[, ] s_blockLevelInfo = new BlockLevelInfo[(int)EBlockName.COUNT, s_iMaxBlockLevel];
        public static AbilityShopItemInfo[] s_abilityShopItemInfo = new AbilityShopItemInfo[(int)EAbilityType.COUNT];

        public static int s_flyBonusCooldown = 5;   
        public static int s_flyBonusHeightAdd = 100;

        /// <summary>
        /// Gold per remaining cooldown second in CalcTowerCrushedPrice. Example: 600 seconds left
        /// costs 60 + 1 = 61.
        /// </summary>
        public static float s_crushedTowerMoneyPerSec = 0.1f;

        /// <summary>
        /// Seconds of attack protection one donat gives, counted in GetMoment seconds by
        /// UpdateDonats.
        /// </summary>
        public static int s_timeAddedByOneDonat = 7200;

  

        /// <summary>
        /// Assigns fresh objects on every call, so calling it again resets the tables to these
        /// values.
        /// </summary>
        public static void InitData()
        {
            // ability 
            s_abilityShopItemInfo[(int)EAbilityType.DESTROY_BLOCK] = new AbilityShopItemInfo(10, 10, 0.1f);
            // Arguments are price, cooldown and count multiplier. Example: one SECOND_LIFE owned
            // costs 50 + (int)(1*50*0.4) = 70.
            s_abilityShopItemInfo[(int)EAbilityType.FIX_TOWER] = new AbilityShopItemInfo(20, 5, 0.3f);
            s_abilityShopItemInfo[(int)EAbilityType.SECOND_LIFE] = new AbilityShopItemInfo(50, 3, 0.4f);

   
            // Level 0 costs 0 in every row as the starting level.
            s_blockLevelInfo[(int)EBlockName.BEGIN, 0] = new BlockLevelInfo(2, 0); 
            // Hp and cost rise together with level; each row holds levels 0 to 5, matching
            // s_iMaxBlockLevel.
            s_blockLevelInfo[(int)EBlockName.BEGIN, 1] = new BlockLevelInfo(5, 25);
            s_blockLevelInfo[(int)EBlockName.BEGIN, 2] = new BlockLevelInfo(15, 85);
            s_blockLevelInfo[(int)EBlockName.BEGIN, 3] = new BlockLevelInfo(55, 350);
            s_blockLevelInfo[(int)EBlockName.BEGIN, 4] = new BlockLevelInfo(90, 1000);
            s_blockLevelInfo[(int)EBlockName.BEGIN, 5] = new BlockLevelInfo(150, 2000); 

        
            s_blockLevelInfo[(int)EBlockName.SIMPLE, 0] = new BlockLevelInfo(2, 0); 
            s_blockLevelInfo[(int)EBlockName.SIMPLE, 1] = new BlockLevelInfo(5, 15);
            s_blockLevelInfo[(int)EBlockName.SIMPLE, 2] = new BlockLevelInfo(10, 25);
            s_blockLevelInfo[(int)EBlockName.SIMPLE, 3] = new BlockLevelInfo(15, 40);
            s_blockLevelInfo[(int)EBlockName.SIMPLE, 4] = new BlockLevelInfo(25, 190);
            s_blockLevelInfo[(int)EBlockName.SIMPLE, 5] = new BlockLevelInfo(50, 360);

      
            s_blockLevelInfo[(int)EBlockName.SLIM, 0] = new BlockLevelInfo(2, 0); 
            s_blockLevelInfo[(int)EBlockName.SLIM, 1] = new BlockLevelInfo(5, 15);
            s_blockLevelInfo[(int)EBlockName.SLIM, 2] = new BlockLevelInfo(15, 40);
            s_blockLevelInfo[(int)EBlockName.SLIM, 3] = new BlockLevelInfo(25, 100);
            s_blockLevelInfo[(int)EBlockName.SLIM, 4] = new BlockLevelInfo(50, 220);
            s_blockLevelInfo[(int)EBlockName.SLIM, 5] = new BlockLevelInfo(60, 420);

       
            // The broad rows start from a higher level-0 hp than the begin, simple and slim rows.
            s_blockLevelInfo[(int)EBlockName.BROAD, 0] = new BlockLevelInfo(15, 0); 
            s_blockLevelInfo[(int)EBlockName.BROAD, 1] = new BlockLevelInfo(20, 20);
            s_blockLevelInfo[(int)EBlockName.BROAD, 2] = new BlockLevelInfo(25, 80);
            s_blockLevelInfo[(int)EBlockName.BROAD, 3] = new BlockLevelInfo(35, 140);
            s_blockLevelInfo[(int)EBlockName.BROAD, 4] = new BlockLevelInfo(40, 290);
            s_blockLevelInfo[(int)EBlockName.BROAD, 5] = new BlockLevelInfo(60, 520);

          
            s_blockLevelInfo[(int)EBlockName.BROAD_HARD, 0] = new BlockLevelInfo(25, 0); 
            s_blockLevelInfo[(int)EBlockName.BROAD_HARD, 1] = new BlockLevelInfo(30, 30);
            s_blockLevelInfo[(int)EBlockName.BROAD_HARD, 2] = new BlockLevelInfo(35, 50);
            s_blockLevelInfo[(int)EBlockName.BROAD_HARD, 3] = new BlockLevelInfo(45, 80);
            s_blockLevelInfo[(int)EBlockName.BROAD_HARD, 4] = new BlockLevelInfo(70, 120);
            s_blockLevelInfo[(int)EBlockName.BROAD_HARD, 5] = new BlockLevelInfo(100, 160);

            
            s_blockLevelInfo[(int)EBlockName.BROAD_P, 0] = new BlockLevelInfo(25, 0);
            s_blockLevelInfo[(int)EBlockName.BROAD_P, 1] = new BlockLevelInfo(30, 30);
            s_blockLevelInfo[(int)EBlockName.BROAD_P, 2] = new BlockLevelInfo(35, 50);
            s_blockLevelInfo[(int)EBlockName.BROAD_P, 3] = new BlockLevelInfo(45, 80);
            s_blockLevelInfo[(int)EBlockName.BROAD_P, 4] = new BlockLevelInfo(70, 120);
            s_blockLevelInfo[(int)EBlockName.BROAD_P, 5] = new BlockLevelInfo(100, 160);


            s_blockLevelInfo[(int)EBlockName.BROAD_ZIGZAG, 0] = new BlockLevelInfo(25, 0);
            s_blockLevelInfo[(int)EBlockName.BROAD_ZIGZAG, 1] = new BlockLevelInfo(30, 30);
            s_blockLevelInfo[(int)EBlockName.BROAD_ZIGZAG, 2] = new BlockLevelInfo(35, 50);
            s_blockLevelInfo[(int)EBlockName.BROAD_ZIGZAG, 3] = new BlockLevelInfo(45, 80);
            s_blockLevelInfo[(int)EBlockName.BROAD_ZIGZAG, 4] = new BlockLevelInfo(75, 120);
            s_blockLevelInfo[(int)EBlockName.BROAD_ZIGZAG, 5] = new BlockLevelInfo(120, 200);

         
            s_blockLevelInfo[(int)EBlockName.SLIM_ZIGZAG, 0] = new BlockLevelInfo(45, 0);
            s_blockLevelInfo[(int)EBlockName.SLIM_ZIGZAG, 1] = new BlockLevelInfo(60, 90);
            s_blockLevelInfo[(int)EBlockName.SLIM_ZIGZAG, 2] = new BlockLevelInfo(80, 140);
            s_blockLevelInfo[(int)EBlockName.SLIM_ZIGZAG, 3] = new BlockLevelInfo(120, 200);
            s_blockLevelInfo[(int)EBlockName.SLIM_ZIGZAG, 4] = new BlockLevelInfo(150, 260);
            s_blockLevelInfo[(int)EBlockName.SLIM_ZIGZAG, 5] = new BlockLevelInfo(200, 500);


          
            // The FINAL row has the steepest costs, reaching 5000 gold for level 5.
            s_blockLevelInfo[(int)EBlockName.FINAL, 0] = new BlockLevelInfo(15, 0); 
            s_blockLevelInfo[(int)EBlockName.FINAL, 1] = new BlockLevelInfo(60, 200);
            s_blockLevelInfo[(int)EBlockName.FINAL, 2] = new BlockLevelInfo(100, 540);
            s_blockLevelInfo[(int)EBlockName.FINAL, 3] = new BlockLevelInfo(220, 1200);
            s_blockLevelInfo[(int)EBlockName.FINAL, 4] = new BlockLevelInfo(350, 2400);
            s_blockLevelInfo[(int)EBlockName.FINAL, 5] = new BlockLevelInfo(500, 5000);

        }
    }
}
