namespace Schilderwald.Questions
{
    /// <summary>
    /// Kinds of questions asked after a run; each type is looked up to set its correct answer.
    /// </summary>
    enum QuestionType
    {
        isOvertakeAllowed, // Welche Schilder liegen vor MIT/OHNE ÜBERHOLEN?
        isPriority,        // Welche Schilder liegen vor MIT/OHNE VORFAHRT
        speedLimit,        // Wo ist die Geschwindigkeit 30/60/90?
        vehicleCount,      // Anzahl Fahrzeuge im Video
        whichVehicles,     // Welche Fahrzeuge wurden im Video gesehen?
        colorOfCar        // der rote Wagen
    }
}
