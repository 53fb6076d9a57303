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

	/// <summary>
	/// A finished game always wins over an unfinished one on the same map seed. Otherwise the
	/// higher AdjustedScore wins, and a tie goes to the newer result.
	/// </summary>
	public void LogGameResult(PlayerGameResult Result)
	{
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
		return PlayerName + ((this == Game.Instance.GameSettings.CurrentProfile) ? ("    " + Language.Current.GetValue("Current")) : string.Empty);
	}

	public void WriteStateToStringBuilder(StringBuilder Builder)
	{
		// Field 0 is written as 0 and is skipped on read. The fields after it are name, color, map
		// results, achievements and the welcome flag, joined by '°'.
		Builder.Append(0).Append('°');
		// This sanitizes the stored name in place too, not only the copy that gets written.
		PlayerName = Configuration.GetSanitizedStringForStringBasedSerialization(PlayerName);
		Builder.Append(PlayerName).Append('°');
		Builder.Append(ColorMath.SerializeToInt(PreferredColor).ToString()).Append('°');
		bool flag = true;
		foreach (KeyValuePair<int, PlayerGameResult> bestMapResult in BestMapResults)
		{
			if (flag)
			{
				flag = false;
			}
			else
			{
				Builder.Append('±');
			}
			// Each entry is the seed and '²', then the result. A result uses '³' inside, so it
			// never clashes with '±' or '²'.
			Builder.Append(bestMapResult.Key.ToString() + '²');
			bestMapResult.Value.WriteStateToStringBuilder(Builder);
		}
		Builder.Append('°');
		flag = true;
		foreach (KeyValuePair<AchievementType, System.DateTime> completedAchievement in CompletedAchievements)
		{
			if (flag)
			{
				flag = false;
			}
			else
			{
				Builder.Append('±');
			}
			// Dates go through ToBinary, so DateTime.FromBinary restores them along with their
			// Kind.
			Builder.Append(((int)completedAchievement.Key).ToString() + '²').Append(completedAchievement.Value.ToBinary().ToString());
		}
		Builder.Append('°');
		Builder.Append(Configuration.WriteBool(HasSeenLobbyWelcomeMessage));
	}

	public static PlayerProfile DeserializeFromString(string SerializedString)
	{
		PlayerProfile playerProfile = new PlayerProfile();
		string[] array = SerializedString.Split(new char[]
		{
			'°'
		});
		playerProfile.PlayerName = array[1];
		playerProfile.PreferredColor = ColorMath.DeserializeFromInt(System.Convert.ToInt32(array[2]));
		// An empty section means no entries. Splitting it anyway would hand ToInt32 an empty
		// string.
		if (array[3].Trim().Length > 0)
		{
			string[] array2 = array[3].Split(new char[]
			{
				'±'
			});
			string[] array3 = array2;
			foreach (string text in array3)
			{
				string[] array4 = text.Split(new char[]
				{
					'²'
				});
				int @int = System.Convert.ToInt32(array4[0]);
				PlayerGameResult value = PlayerGameResult.DeserializeFromString(array4[1]);
				playerProfile.BestMapResults.Add(@int, value);
			}
		}
		if (array[4].Trim().Length > 0)
		{
			string[] array5 = array[4].Split(new char[]
			{
				'±'
			});
			string[] array6 = array5;
			foreach (string text2 in array6)
			{
				string[] array7 = text2.Split(new char[]
				{
					'²'
				});
				AchievementType key = (AchievementType)System.Convert.ToInt32(array7[0]);
				System.DateTime value2 = System.DateTime.FromBinary(System.Convert.ToInt64(array7[1]));
				playerProfile.CompletedAchievements.Add(key, value2);
			}
		}
		// Older saves may stop after the achievements; then the welcome flag stays false.
		if (array.Length > 5)
		{
			playerProfile.HasSeenLobbyWelcomeMessage = Configuration.ReadBool(array[5]);
		}
		return playerProfile;
	}

	public bool GetShouldShowLobbyWelcomeMessage()
	{
		// Someone with any recorded game is never shown the welcome again.
		if (BestMapResults.Count > 0)
		{
			return false;
		}
		return !HasSeenLobbyWelcomeMessage;
	}
}
