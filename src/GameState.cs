/// <summary>
/// Game phase values, numbered 0 (Trial) to 14 (EndGame) by declaration order.
/// </summary>
public enum GameState
{
	Trial,
	Voting,
	MakingAction,
	ConversionToDay,
	ConversionToNight,
	Lynching,
	ConversionToMakingActions,
	ConversionToConversionToDay,
	ConversionToTrial,
	GuiltyVoting,
	ShowResultsOfVotes,
	SendVotes,
	Execution,
	BeforeShowResults,
	EndGame
}
