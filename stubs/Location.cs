/*
 * Stand-in for Android's Location, with only the coordinates that the agent reads.
 */
namespace Android.Locations
{
    public class Location
    {
        public Location(string provider)
        {
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }
}
