/*
 * Sign kinds placed on the road, and the speed limit last set, which EntityList uses to choose a
 * matching end-of-limit sign.
 */
namespace Schilderwald.Entities
{
    enum SignType
    {
        noPassing,
        PassingPermitted,
        havePriority,
        doNotHavePriority,
        speedLimit30,
        speedLimit60,
        speedLimit90,
        noLimit,
        endlimit30,
        endlimit60,
        endlimit90
    }
    enum LastSpeed
    {
        speed30,
        speed60,
        speed90
    }
}
