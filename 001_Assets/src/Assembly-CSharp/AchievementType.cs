/// <summary>
/// Lists the two kinds of achievement, by what was won.
/// </summary>
public enum AchievementType
{
	SponsorWins,
	MysteryWins,
}
