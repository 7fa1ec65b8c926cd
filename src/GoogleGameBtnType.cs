/// <summary>
/// What a Google Play Games button does.
/// </summary>
public enum GoogleGameBtnType
{
	Login,
	LeaderBoard,
	Achievement
}
