/*
 * How much the agent collects: nothing, performance data only, or user behavior as well.
 */
namespace Prisatix.OneAgent.Forms.Core
{
    public enum DataCollectionLevel
    {
        Off,
        Performance,
        UserBehavior
    }
}
