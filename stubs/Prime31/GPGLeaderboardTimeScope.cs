// Stand-in for Prime31's GPGLeaderboardTimeScope: the span of scores a leaderboard shows.
public enum GPGLeaderboardTimeScope
{
	Today,
	ThisWeek,
	AllTime,
}
