/*
 * Captures the outcome of a game for the local player and their human teammates, folds it into one
 * comparable score, and turns it into text and back. The constructor reads the local player from
 * the players array, adds up the human teammates, records up to two AI opponents and their
 * difficulties, and snapshots the game options. AdjustedScore derives a ranking score from these
 * fields on each read. WriteStateToStringBuilder and DeserializeFromString share one '³'-separated
 * field order, ending with the options state string.
 */
using System.Text;

public class PlayerGameResult
{
	public int MapSeed;

	public CurrentOptions Options;

	public int TotalTeamScore;

	public int TotalPlayerScore;

	public int TotalPlayers;

	public int TotalGameTime;

	public bool IsVictory;

	public bool IsGameOver;

	public int PlayerKillToLossRatio;

	public int TeamKillToLossRatio;

	public int TotalPlayerKills;

	public ForegroundObjectType MostBuiltPlayerShip;

	public int MostBuiltPlayerShipCount;

	public string PlayerNames = string.Empty;

	public AIType AIType1 = AIType.Fortress_Baron;

	public AIType AIType2 = AIType.Fortress_Baron;

	public FInt AIDifficulty1 = Mat.One;

	public FInt AIDifficulty2 = Mat.One;

	public FInt HandicapDiff = Mat.Zero;

	private PlayerGameResult()
	{
		Options = new CurrentOptions();
	}

	public PlayerGameResult(int MapSeed, CurrentOptions InGameOptions, Player[] Players, int LocalPlayer, int GameSecond, bool IsGameOver)
	{
		this.MapSeed = MapSeed;
		// Options is copied by writing the in-game options to a state string and reading that
		// string into a new instance, so later changes to the in-game options do not alter this
		// result.
		Options = new CurrentOptions();
		StringBuilder stringBuilder = new StringBuilder(3000);
		InGameOptions.CreateStateString(stringBuilder);
		Options.ReadStateString(stringBuilder.ToString(), false);
		Player player = Players[LocalPlayer];
		PlayerNames = player.Name;
		TotalGameTime = GameSecond;
		TotalPlayerScore = player.Score;
		TotalTeamScore = player.Score;
		PlayerKillToLossRatio = player.Stats.KillToLossRatio;
		// The local player counts as defeated when it has no home command stations and, in a
		// campaign, no command stations at all; any human teammate still holding stations clears
		// this below.
		bool isDefeated = player.CommandStationsHome.Count == 0 && (InGameOptions.Campaign.Type == CampaignType.None || player.CommandStations.Count == 0);
		TotalPlayerKills = player.Stats.TotalShipsKilled;
		foreach (System.Collections.Generic.KeyValuePair<ForegroundObjectType, int> item in player.Stats.ShipsBuilt)
		{
			// Only ship types with a _Short entry in Language.CurrentShips are counted; the strict
			// comparison keeps the first type seen when counts tie.
			if (!Language.CurrentShips.Contains(item.Key + "_Short"))
			{
				continue;
			}
			if (item.Value > MostBuiltPlayerShipCount)
			{
				MostBuiltPlayerShipCount = item.Value;
				MostBuiltPlayerShip = item.Key;
			}
		}
		FInt humanHandicap = player.HandicapInteger;
		TotalPlayers = 1;
		FInt aiHandicap = Mat.Zero;
		int aiCount = 0;
		int teamShipsKilled = player.Stats.TotalShipsKilled;
		int teamShipsLost = player.Stats.TotalShipsLost;
		// The first AI fills AIType1 and AIDifficulty1, and every later AI overwrites AIType2 and
		// AIDifficulty2, so with one AI the second pair keeps its defaults.
		bool isFirstAI = true;
		foreach (Player otherPlayer in Players)
		{
			if (otherPlayer.Number == LocalPlayer)
			{
				continue;
			}
			if (otherPlayer.Type == PlayerType.Player)
			{
				humanHandicap += otherPlayer.HandicapInteger;
				TotalPlayers++;
				teamShipsKilled += otherPlayer.Stats.TotalShipsKilled;
				teamShipsLost += otherPlayer.Stats.TotalShipsLost;
				TotalTeamScore += otherPlayer.Score;
				PlayerNames = PlayerNames + ", " + otherPlayer.Name;
				if (otherPlayer.CommandStationsHome.Count > 0 || (InGameOptions.Campaign.Type != CampaignType.None && otherPlayer.CommandStations.Count > 0))
				{
					isDefeated = false;
				}
			}
			else if (otherPlayer.Type == PlayerType.AI)
			{
				aiHandicap += otherPlayer.HandicapInteger;
				aiCount++;
				if (isFirstAI)
				{
					isFirstAI = false;
					AIType1 = otherPlayer.AITypeData.AITypes[0];
					AIDifficulty1 = otherPlayer.AIDifficulty;
				}
				else
				{
					AIType2 = otherPlayer.AITypeData.AITypes[0];
					AIDifficulty2 = otherPlayer.AIDifficulty;
				}
			}
		}
		// TotalPlayers is at least 1, so the human average never divides by zero; the AI average
		// is only taken when an AI was seen and otherwise stays zero.
		humanHandicap /= TotalPlayers;
		if (aiCount > 0)
		{
			aiHandicap /= aiCount;
		}
		HandicapDiff = humanHandicap - aiHandicap;
		IsVictory = !isDefeated;
		this.IsGameOver = IsGameOver;
		// With no losses the ratio is set to 100; otherwise 30 kills and 20 losses, for example,
		// give 30/20*100 = 150.
		if (teamShipsLost == 0)
		{
			TeamKillToLossRatio = 100;
		}
		else
		{
			TeamKillToLossRatio = ((FInt)teamShipsKilled / (FInt)teamShipsLost * 100).IntValue;
		}
	}

	public int PScoreOverTime
	{
		get
		{
			// Returns the integer score per second, raised to at least 1: 9000 points over 3600
			// seconds gives 2, and 100 points gives 0, which becomes 1. With no elapsed time the
			// raw score is returned.
			if (TotalGameTime <= 0)
			{
				return TotalPlayerScore;
			}
			int scorePerSecond = TotalPlayerScore / TotalGameTime;
			if (scorePerSecond < 1)
			{
				scorePerSecond = 1;
			}
			return scorePerSecond;
		}
	}

	public int AdjustedScore
	{
		get
		{
			// The score is held in a long so the multiplications below can pass int range before
			// the final clamp.
			long score = PScoreOverTime * 10;
			if (PlayerKillToLossRatio > 0)
			{
				// The factor is ratio/50, capped at 400, and applied only above 10. A ratio of
				// 1500 gives 30 and turns 20 into 20*30/10 = 60, while ratios under 550 change
				// nothing.
				int killRatioFactor = PlayerKillToLossRatio / 50;
				if (killRatioFactor > 400)
				{
					killRatioFactor = 400;
				}
				if (killRatioFactor > 10)
				{
					score *= killRatioFactor;
					score /= 10;
				}
			}
			// Adds one point per whole five-minute period, but only when there are at least two:
			// 3600 seconds gives 12.
			int fiveMinutePeriods = TotalGameTime / 60 / 5;
			if (fiveMinutePeriods > 1)
			{
				score += fiveMinutePeriods;
			}
			if (!Options.HasUsedCheats && IsVictory)
			{
				score += 300;
			}
			// Without cheats the score is scaled up by 75. With cheats it is cut by 1000 but kept
			// at least 1 before the later multipliers.
			if (!Options.HasUsedCheats)
			{
				score *= 75;
			}
			else
			{
				score /= 1000;
				if (score < 1)
				{
					score = 1L;
				}
			}
			// Difficulties multiply by their integer parts, so a difficulty whose IntValue is 0
			// makes the score 0.
			score *= AIDifficulty1.IntValue;
			score *= AIDifficulty2.IntValue;
			// Fog types other than the three listed leave the score unchanged.
			switch (Options.FowType)
			{
			case FogOfWarType.None:
				score /= 4;
				break;
			case FogOfWarType.PlanetOwnershipAlwaysVisible:
				score /= 2;
				break;
			case FogOfWarType.Extra:
				score *= 2;
				break;
			}
			// Only the first set flag among these three AIMods checks takes effect, in the order
			// 5, 3, 2.
			if (Options.AIMods[5])
			{
				score /= 50;
			}
			else if (Options.AIMods[3])
			{
				score /= 25;
			}
			else if (Options.AIMods[2])
			{
				score *= 25;
			}
			// Each of these three minor-faction slots that is active halves the score, so all
			// three together divide it by 8.
			if (Options.AIMinorFactions[12] >= 1)
			{
				score /= 2;
			}
			if (Options.AIMinorFactions[18] >= 1)
			{
				score /= 2;
			}
			if (Options.AIMinorFactions[15] >= 1)
			{
				score /= 2;
			}
			if (Options.AIMods[4])
			{
				score = score * 3 / 2;
			}
			if (Options.AIMods[1])
			{
				score = score * 7 / 6;
			}
			// Each handicap point above the AI divides the score, so a difference of 2 gives
			// score*50. A negative difference multiplies by its size/100. A difference between 0
			// and 1 gives IntValue 0 and leaves the score as it is.
			if (HandicapDiff.IntValue > 0)
			{
				score = score * 100 / HandicapDiff.IntValue;
			}
			else if (HandicapDiff < 0)
			{
				score = score * -HandicapDiff.IntValue / 100;
			}
			// Games shorter than an hour are capped at 100000, and any score above int.MaxValue
			// returns int.MaxValue.
			if (TotalGameTime < 3600 && score > 100000)
			{
				score = 100000L;
			}
			if (score > 2147483647L)
			{
				return int.MaxValue;
			}
			return (int)score;
		}
	}

	/// <summary>
	/// Field order must match the indexes read in DeserializeFromString; the options state string
	/// is written last and read back from field 19.
	/// </summary>
	public void WriteStateToStringBuilder(StringBuilder Builder)
	{
		Builder.Append(Configuration.WriteBool(IsVictory)).Append('³');
		Builder.Append(Configuration.WriteBool(IsGameOver)).Append('³');
		Builder.Append(MapSeed.ToString()).Append('³');
		Builder.Append(TotalTeamScore.ToString()).Append('³');
		Builder.Append(TotalPlayerScore.ToString()).Append('³');
		Builder.Append(TotalPlayers.ToString()).Append('³');
		Builder.Append(TotalGameTime.ToString()).Append('³');
		Builder.Append(PlayerKillToLossRatio.ToString()).Append('³');
		Builder.Append(TeamKillToLossRatio.ToString()).Append('³');
		Builder.Append(TotalPlayerKills.ToString()).Append('³');
		Builder.Append(MostBuiltPlayerShipCount.ToString()).Append('³');
		Builder.Append(MapSeed.ToString()).Append('³');
		// The sanitized name is stored back into PlayerNames as well as written.
		PlayerNames = Configuration.GetSanitizedStringForStringBasedSerialization(PlayerNames);
		Builder.Append(PlayerNames).Append('³');
		Builder.Append(((int)AIType1).ToString()).Append('³');
		Builder.Append(((int)AIType2).ToString()).Append('³');
		Builder.Append(((int)MostBuiltPlayerShip).ToString()).Append('³');
		// FInt values are written as raw values and restored with FInt.Create(raw, false).
		Builder.Append(AIDifficulty1.RawValue.ToString()).Append('³');
		Builder.Append(AIDifficulty2.RawValue.ToString()).Append('³');
		Builder.Append(HandicapDiff.RawValue.ToString()).Append('³');
		Options.CreateStateString(Builder);
	}

	public static PlayerGameResult DeserializeFromString(string SerializedString)
	{
		PlayerGameResult playerGameResult = new PlayerGameResult();
		// Fields are read by position, so a string with fewer than 20 fields makes the indexing
		// below throw.
		string[] fields = SerializedString.Split(new char[]
		{
			'³'
		});
		playerGameResult.IsVictory = Configuration.ReadBool(fields[0]);
		playerGameResult.IsGameOver = Configuration.ReadBool(fields[1]);
		playerGameResult.MapSeed = System.Convert.ToInt32(fields[2]);
		playerGameResult.TotalTeamScore = System.Convert.ToInt32(fields[3]);
		playerGameResult.TotalPlayerScore = System.Convert.ToInt32(fields[4]);
		playerGameResult.TotalPlayers = System.Convert.ToInt32(fields[5]);
		playerGameResult.TotalGameTime = System.Convert.ToInt32(fields[6]);
		playerGameResult.PlayerKillToLossRatio = System.Convert.ToInt32(fields[7]);
		playerGameResult.TeamKillToLossRatio = System.Convert.ToInt32(fields[8]);
		playerGameResult.TotalPlayerKills = System.Convert.ToInt32(fields[9]);
		playerGameResult.MostBuiltPlayerShipCount = System.Convert.ToInt32(fields[10]);
		playerGameResult.MapSeed = System.Convert.ToInt32(fields[11]);
		playerGameResult.PlayerNames = fields[12];
		playerGameResult.AIType1 = (AIType)System.Convert.ToInt32(fields[13]);
		playerGameResult.AIType2 = (AIType)System.Convert.ToInt32(fields[14]);
		playerGameResult.MostBuiltPlayerShip = (ForegroundObjectType)System.Convert.ToInt32(fields[15]);
		playerGameResult.AIDifficulty1 = FInt.Create(System.Convert.ToInt64(fields[16]), false);
		playerGameResult.AIDifficulty2 = FInt.Create(System.Convert.ToInt64(fields[17]), false);
		playerGameResult.HandicapDiff = FInt.Create(System.Convert.ToInt64(fields[18]), false);
		playerGameResult.Options.ReadStateString(fields[19], false);
		return playerGameResult;
	}
}
