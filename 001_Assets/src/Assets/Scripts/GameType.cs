public static class GameType
{
    public const int XP_Booster = 0;
}
