/*
 * Stand-in for the native Android agent's data collection levels.
 */
namespace PrisatixAndroid.Conf
{
    public enum DataCollectionLevel
    {
        Off,
        Performance,
        UserBehavior
    }
}
