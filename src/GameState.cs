/*
 * Lists the phases the program moves through, from start and loading through countdown, trial run,
 * game and question evaluation to the end.
 */
namespace Schilderwald
{
    enum GameState
    {
        Start,
        StartLoad,
        Load,
        Countdown,
        WaitForUserInput,
        Game,
        GameLoad,
        GameLoadScene,
        TrialRun,
        TrialRunLoad,
        TrialRunQuestion,
        EvaluateQuestionsLoad,
        EvaluateQuestions,
        AskInstru,
        Calculate,
        End
    }
}
