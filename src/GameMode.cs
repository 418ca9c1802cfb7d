public enum GameMode
{
    Normal,
    Classic,
    Career,
    // The endless mode is called Classic in some scripts and Endless in others.
    Endless = Classic
}
