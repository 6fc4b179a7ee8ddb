namespace Structs
{
    public enum GameState
    {
        Menu,
        Setup,
        Game,
        Reveal
    }

    public enum CardType
    {
        Death,
        Judgement,
        Justice,
        Temperance,
        Tower,
        Madman,
        WheelOfFortune
    }

    /// <summary>
    /// Where a dragged card is over: the table (Game) or nowhere it can be played.
    /// </summary>
    public enum DropArea
    {
        None,
        Game
    }
}
