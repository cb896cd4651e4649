namespace Data
{
    /// <summary>
    /// Shop row for one ability type: base price, cooldown in steps, and the per-held price
    /// multiplier used by CalcAbilityPrice.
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
    /// One upgrade level of a block: hit points granted and the cost in gold.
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
        public const int s_iMaxBlockLevel = 6 ;
        /// <summary>
        /// Indexed [block, level]; nine block rows and levels 0..s_iMaxBlockLevel-1, so levels
        /// stored in the player context must stay below 6.
        /// </summary>
        public static BlockLevelInfo[, ] s_blockLevelInfo = new BlockLevelInfo[9, s_iMaxBlockLevel];
        public static AbilityShopItemInfo[] s_abilityShopItemInfo = new AbilityShopItemInfo[3];

        public static int s_flyBonusCooldown = 5;   
        public static int s_flyBonusHeightAdd = 100;

        public static float s_crushedTowerMoneyPerSec = 0.1f;

        /// <summary>
        /// Seconds one boost lasts before UpdateDonats removes it.
        /// </summary>
        public static int s_timeAddedByOneDonat = 7200;

  

        /// <summary>
        /// Must run before any price or block lookup, since the arrays start full of nulls.
        /// </summary>
        public static void InitData()
        {
            // ability 
            s_abilityShopItemInfo[(int)EAbilityType.EGraph] = new AbilityShopItemInfo(10, 10, 0.1f);
            s_abilityShopItemInfo[(int)EAbilityType.ETime] = new AbilityShopItemInfo(20, 5, 0.3f);
            s_abilityShopItemInfo[(int)EAbilityType.EPower] = new AbilityShopItemInfo(50, 3, 0.4f);

   
            // Row 8 is filled by a raw index rather than an enum name; level 0 costs 0 in every
            // row as the starting level.
            s_blockLevelInfo[8, 0] = new BlockLevelInfo(2, 0); 
            s_blockLevelInfo[8, 1] = new BlockLevelInfo(5, 25);
            s_blockLevelInfo[8, 2] = new BlockLevelInfo(15, 85);
            s_blockLevelInfo[8, 3] = new BlockLevelInfo(55, 350);
            s_blockLevelInfo[8, 4] = new BlockLevelInfo(90, 1000);
            s_blockLevelInfo[8, 5] = new BlockLevelInfo(150, 2000); 

        
            s_blockLevelInfo[(int)EBlockName.eBlock_Base, 0] = new BlockLevelInfo(2, 0); 
            s_blockLevelInfo[(int)EBlockName.eBlock_Base, 1] = new BlockLevelInfo(5, 15);
            s_blockLevelInfo[(int)EBlockName.eBlock_Base, 2] = new BlockLevelInfo(10, 25);
            s_blockLevelInfo[(int)EBlockName.eBlock_Base, 3] = new BlockLevelInfo(15, 40);
            s_blockLevelInfo[(int)EBlockName.eBlock_Base, 4] = new BlockLevelInfo(25, 190);
            s_blockLevelInfo[(int)EBlockName.eBlock_Base, 5] = new BlockLevelInfo(50, 360);

      
            s_blockLevelInfo[(int)EBlockName.eBlock_Door, 0] = new BlockLevelInfo(2, 0); 
            s_blockLevelInfo[(int)EBlockName.eBlock_Door, 1] = new BlockLevelInfo(5, 15);
            s_blockLevelInfo[(int)EBlockName.eBlock_Door, 2] = new BlockLevelInfo(15, 40);
            s_blockLevelInfo[(int)EBlockName.eBlock_Door, 3] = new BlockLevelInfo(25, 100);
            s_blockLevelInfo[(int)EBlockName.eBlock_Door, 4] = new BlockLevelInfo(50, 220);
            s_blockLevelInfo[(int)EBlockName.eBlock_Door, 5] = new BlockLevelInfo(60, 420);

       
            s_blockLevelInfo[(int)EBlockName.eBlock_Middle, 0] = new BlockLevelInfo(15, 0); 
            s_blockLevelInfo[(int)EBlockName.eBlock_Middle, 1] = new BlockLevelInfo(20, 20);
            s_blockLevelInfo[(int)EBlockName.eBlock_Middle, 2] = new BlockLevelInfo(25, 80);
            s_blockLevelInfo[(int)EBlockName.eBlock_Middle, 3] = new BlockLevelInfo(35, 140);
            s_blockLevelInfo[(int)EBlockName.eBlock_Middle, 4] = new BlockLevelInfo(40, 290);
            s_blockLevelInfo[(int)EBlockName.eBlock_Middle, 5] = new BlockLevelInfo(60, 520);

          
            s_blockLevelInfo[(int)EBlockName.eBlock_TD1, 0] = new BlockLevelInfo(25, 0); 
            s_blockLevelInfo[(int)EBlockName.eBlock_TD1, 1] = new BlockLevelInfo(30, 30);
            s_blockLevelInfo[(int)EBlockName.eBlock_TD1, 2] = new BlockLevelInfo(35, 50);
            s_blockLevelInfo[(int)EBlockName.eBlock_TD1, 3] = new BlockLevelInfo(45, 80);
            s_blockLevelInfo[(int)EBlockName.eBlock_TD1, 4] = new BlockLevelInfo(70, 120);
            s_blockLevelInfo[(int)EBlockName.eBlock_TD1, 5] = new BlockLevelInfo(100, 160);

            
            s_blockLevelInfo[(int)EBlockName.eBlock_TD2, 0] = new BlockLevelInfo(25, 0);
            s_blockLevelInfo[(int)EBlockName.eBlock_TD2, 1] = new BlockLevelInfo(30, 30);
            s_blockLevelInfo[(int)EBlockName.eBlock_TD2, 2] = new BlockLevelInfo(35, 50);
            s_blockLevelInfo[(int)EBlockName.eBlock_TD2, 3] = new BlockLevelInfo(45, 80);
            s_blockLevelInfo[(int)EBlockName.eBlock_TD2, 4] = new BlockLevelInfo(70, 120);
            s_blockLevelInfo[(int)EBlockName.eBlock_TD2, 5] = new BlockLevelInfo(100, 160);


            s_blockLevelInfo[(int)EBlockName.eBlock_TD3, 0] = new BlockLevelInfo(25, 0);
            s_blockLevelInfo[(int)EBlockName.eBlock_TD3, 1] = new BlockLevelInfo(30, 30);
            s_blockLevelInfo[(int)EBlockName.eBlock_TD3, 2] = new BlockLevelInfo(35, 50);
            s_blockLevelInfo[(int)EBlockName.eBlock_TD3, 3] = new BlockLevelInfo(45, 80);
            s_blockLevelInfo[(int)EBlockName.eBlock_TD3, 4] = new BlockLevelInfo(75, 120);
            s_blockLevelInfo[(int)EBlockName.eBlock_TD3, 5] = new BlockLevelInfo(120, 200);

         
            s_blockLevelInfo[(int)EBlockName.eBlock_Amm1, 0] = new BlockLevelInfo(45, 0);
            s_blockLevelInfo[(int)EBlockName.eBlock_Amm1, 1] = new BlockLevelInfo(60, 90);
            s_blockLevelInfo[(int)EBlockName.eBlock_Amm1, 2] = new BlockLevelInfo(80, 140);
            s_blockLevelInfo[(int)EBlockName.eBlock_Amm1, 3] = new BlockLevelInfo(120, 200);
            s_blockLevelInfo[(int)EBlockName.eBlock_Amm1, 4] = new BlockLevelInfo(150, 260);
            s_blockLevelInfo[(int)EBlockName.eBlock_Amm1, 5] = new BlockLevelInfo(200, 500);


          
            s_blockLevelInfo[(int)EBlockName.eBlock_Cannon, 0] = new BlockLevelInfo(15, 0); 
            s_blockLevelInfo[(int)EBlockName.eBlock_Cannon, 1] = new BlockLevelInfo(60, 200);
            s_blockLevelInfo[(int)EBlockName.eBlock_Cannon, 2] = new BlockLevelInfo(100, 540);
            s_blockLevelInfo[(int)EBlockName.eBlock_Cannon, 3] = new BlockLevelInfo(220, 1200);
            s_blockLevelInfo[(int)EBlockName.eBlock_Cannon, 4] = new BlockLevelInfo(350, 2400);
            s_blockLevelInfo[(int)EBlockName.eBlock_Cannon, 5] = new BlockLevelInfo(500, 5000);

        }
    }
}
