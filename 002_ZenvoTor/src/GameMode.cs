public enum GameMode
{
    Normal,
    Classic,
    Career,
    Endless
}
