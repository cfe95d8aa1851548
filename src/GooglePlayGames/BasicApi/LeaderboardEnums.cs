/*
 * Three leaderboard option enums, each starting at one, so a default zero matches no member.
 */
namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardStart
    {
        TopScores = 1,
        PlayerCentered = 2
    }

    public enum LeaderboardTimeSpan
    {
        Daily = 1,
        Weekly = 2,
        AllTime = 3
    }

    public enum LeaderboardCollection
    {
        Public = 1,
        Social = 2
    }
}
