/*
 * Holds a named player's profile: preferred color, the best result kept per map seed, and
 * completed achievements with their dates. LogGameResult decides which result to keep for each
 * seed by comparing finished state and AdjustedScore. WriteStateToStringBuilder and
 * DeserializeFromString store the profile as '°'-separated fields, with map results and
 * achievements as '±'-separated lists of key and value pairs joined by '²'.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class PlayerProfile
{
	public string PlayerName = string.Empty;

	public Color PreferredColor = ColorMath.Blue;

	public Dictionary<int, PlayerGameResult> BestMapResults = new Dictionary<int, PlayerGameResult>();

	public Dictionary<AchievementType, System.DateTime> CompletedAchievements = new Dictionary<AchievementType, System.DateTime>();

	public Dictionary<AchievementType, bool> CompletedAchievementsSteam = new Dictionary<AchievementType, bool>();

	public bool HasSeenLobbyWelcomeMessage;

	private PlayerProfile()
	{
	}

	public PlayerProfile(string PlayerName, Color PreferredColor)
	{
		this.PlayerName = PlayerName;
		this.PreferredColor = PreferredColor;
	}

	public void LogGameResult(PlayerGameResult Result)
	{
		// A finished stored result is never replaced by an unfinished one, and a finished new
		// result replaces an unfinished stored one regardless of score. Otherwise the new result
		// wins unless the stored AdjustedScore is strictly higher, so ties take the newer result.
		if (BestMapResults.ContainsKey(Result.MapSeed))
		{
			PlayerGameResult playerGameResult = BestMapResults[Result.MapSeed];
			if (playerGameResult.IsGameOver && !Result.IsGameOver)
			{
				return;
			}
			if (playerGameResult.IsGameOver || !Result.IsGameOver)
			{
				if (playerGameResult.AdjustedScore > Result.AdjustedScore)
				{
					return;
				}
			}
		}
		BestMapResults[Result.MapSeed] = Result;
	}

	public override string ToString()
	{
		// The check is by reference against the current profile, which gets four spaces and the
		// localized Current label appended.
		return PlayerName + ((this == Game.Instance.GameSettings.CurrentProfile) ? ("    " + Language.Current.GetValue("Current")) : string.Empty);
	}

	public void WriteStateToStringBuilder(StringBuilder Builder)
	{
		// Field 0 is written as 0 and skipped when reading, which starts at field 1.
		Builder.Append(0).Append('°');
		// Sanitizing also replaces the stored PlayerName.
		PlayerName = Configuration.GetSanitizedStringForStringBasedSerialization(PlayerName);
		Builder.Append(PlayerName).Append('°');
		Builder.Append(ColorMath.SerializeToInt(PreferredColor).ToString()).Append('°');
		bool isFirstEntry = true;
		foreach (KeyValuePair<int, PlayerGameResult> bestMapResult in BestMapResults)
		{
			if (isFirstEntry)
			{
				isFirstEntry = false;
			}
			else
			{
				Builder.Append('±');
			}
			Builder.Append(bestMapResult.Key.ToString() + '²');
			bestMapResult.Value.WriteStateToStringBuilder(Builder);
		}
		Builder.Append('°');
		isFirstEntry = true;
		foreach (KeyValuePair<AchievementType, System.DateTime> completedAchievement in CompletedAchievements)
		{
			if (isFirstEntry)
			{
				isFirstEntry = false;
			}
			else
			{
				Builder.Append('±');
			}
			// Dates are written with DateTime.ToBinary so that DateTime.FromBinary in
			// DeserializeFromString restores them with their kind.
			Builder.Append(((int)completedAchievement.Key).ToString() + '²').Append(completedAchievement.Value.ToBinary().ToString());
		}
		Builder.Append('°');
		Builder.Append(Configuration.WriteBool(HasSeenLobbyWelcomeMessage));
	}

	public static PlayerProfile DeserializeFromString(string SerializedString)
	{
		PlayerProfile playerProfile = new PlayerProfile();
		string[] fields = SerializedString.Split(new char[]
		{
			'°'
		});
		playerProfile.PlayerName = fields[1];
		playerProfile.PreferredColor = ColorMath.DeserializeFromInt(System.Convert.ToInt32(fields[2]));
		// An empty or whitespace-only list field leaves the dictionary empty.
		if (fields[3].Trim().Length > 0)
		{
			string[] mapResultEntries = fields[3].Split(new char[]
			{
				'±'
			});
			string[] mapResultEntriesToRead = mapResultEntries;
			foreach (string mapResultEntry in mapResultEntriesToRead)
			{
				string[] mapResultParts = mapResultEntry.Split(new char[]
				{
					'²'
				});
				int mapSeed = System.Convert.ToInt32(mapResultParts[0]);
				PlayerGameResult mapResult = PlayerGameResult.DeserializeFromString(mapResultParts[1]);
				// Add throws if the same seed appears twice in the list.
				playerProfile.BestMapResults.Add(mapSeed, mapResult);
			}
		}
		if (fields[4].Trim().Length > 0)
		{
			string[] achievementEntries = fields[4].Split(new char[]
			{
				'±'
			});
			string[] achievementEntriesToRead = achievementEntries;
			foreach (string achievementEntry in achievementEntriesToRead)
			{
				string[] achievementParts = achievementEntry.Split(new char[]
				{
					'²'
				});
				AchievementType key = (AchievementType)System.Convert.ToInt32(achievementParts[0]);
				System.DateTime completedDate = System.DateTime.FromBinary(System.Convert.ToInt64(achievementParts[1]));
				playerProfile.CompletedAchievements.Add(key, completedDate);
			}
		}
		// A string with only five fields leaves HasSeenLobbyWelcomeMessage false.
		if (fields.Length > 5)
		{
			playerProfile.HasSeenLobbyWelcomeMessage = Configuration.ReadBool(fields[5]);
		}
		return playerProfile;
	}

	public bool GetShouldShowLobbyWelcomeMessage()
	{
		// Any logged result hides the message, whatever the flag says.
		if (BestMapResults.Count > 0)
		{
			return false;
		}
		return !HasSeenLobbyWelcomeMessage;
	}
}
