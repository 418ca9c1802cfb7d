/*
 * Lists the sign-in modes: no prompt, prompt always, or prompt once.
 */
namespace GooglePlayGames.BasicApi
{
    public enum SignInInteractivity
    {
        NoPrompt,
        CanPromptAlways,
        CanPromptOnce
    }
}
