/*
 * Vehicle kinds for Car entities; EntityList draws one by random index 0 to 4.
 */
using Schilderwald.Questions;

namespace Schilderwald.Entities
{
    enum CarType
    {
        blackCar,
        blueCar,
        redCar,
        whiteCar,
        motorcycle
    }
}
