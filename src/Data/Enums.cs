/*
 * Enumerations for help states, ability kinds and block kinds.
 */
namespace Data
{
    /// <summary>
    /// Powers of two, so several states can be OR-ed into one mask.
    /// </summary>
    public enum EHelpState
    {
        NEED_BUY_SECOND_GROUND = 1,
        NEED_BUY_DONATS = 2,
        NEED_SHOP_HELP = 4
    };

    public enum EAbilityType
    {
        DESTROY_BLOCK,
        FIX_TOWER,
        SECOND_LIFE,
        COUNT
    }

    public enum EBlockName
    {
        SIMPLE,
        SLIM,
        BROAD,
        BROAD_HARD,
        BROAD_P,
        BROAD_ZIGZAG,
        SLIM_ZIGZAG,
        FINAL,
        BEGIN,
        /// <summary>
        /// Counts the block kinds before it, so it equals 9.
        /// </summary>
        COUNT
    }
}
