// Games of a garage with a special meaning (GamePropertyV0.Game is the game's index in its garage).
public static class GameType
{
    // The first game of the first garage gives extra XP; its AI cars are painted to show it.
    public const int XP_Booster = 0;
}
