/*
 * Callback signature that receives the CompleteStates grade when a minigame ends.
 */
namespace ContactZoo.Minigames
{
    public delegate void OnGameEndsHandler(CompleteStates completeState);
}
