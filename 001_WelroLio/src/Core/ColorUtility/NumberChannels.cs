/*
 * Channel counts for device color values: three or four, with NotSet held as minus one.
 */
namespace WelroLio.Core.ColorUtility
{
    public enum NumberChannels
    {
        NotSet = -1,
        Three = 3,
        Four = 4
    }
}
