/// <summary>
/// The avatar's animations, named after their Animator triggers; Idle is the state it starts in.
/// </summary>
public enum CharacterAnimation
{
    Idle,
    Walk
}
