/*
 * Builds one read-only descriptor per campaign type, holding its localized name and description
 * plus timing and AI-progress figures. Initialize constructs entries for enum values 0 through 7,
 * registers each in both List and Dictionary, and makes value 0 the DefaultData. Only the Defender
 * variants get a time limit, wave and AIP numbers, so other types keep zeros and the default trial
 * cap. Language.Current must be loaded before Initialize runs.
 */
using System;
using System.Collections.Generic;

public class CampaignTypeData
{
	public CampaignTypeData(CampaignType Type)
	{
		this.Type = Type;
		this.Text = Language.Current.GetValueOnce("CT_" + this.Type);
		this.Description = Language.Current.GetValueOnce("CT_" + this.Type + "_Description");
		switch (this.Type)
		{
		case CampaignType.Defender15:
		case CampaignType.Defender30:
		case CampaignType.Defender45:
		case CampaignType.Defender60:
		case CampaignType.Defender90:
		case CampaignType.Defender120:
		case CampaignType.Defender240:
			this.AssociatedExpansion = Expansion.LightOfTheSpire;
			this.Description = Language.Current.GetValue("CT_Defender_Description") + this.Description;
			// The minute count is parsed from the enum name with "Defender" removed, so Defender45
			// gives 45; a new Defender case must follow that naming or Convert.ToInt32 throws.
			this.MaxGameMinute = Convert.ToInt32(this.Type.ToString().Replace("Defender", string.Empty));
			this.MaxGameSecond = this.MaxGameMinute * 60;
			this.IsDefender = true;
			this.IsSimpleMultiplanet = true;
			// Integer division: 15 or 30 minutes give 0, 45 or 60 give 1, 90 gives 2, 240 gives 6.
			this.WaveTimeMultiplier = this.MaxGameMinute / 36;
			if (this.WaveTimeMultiplier < 0)
			{
				this.WaveTimeMultiplier = 0;
			}
			this.AIPStartingDivisor = this.MaxGameMinute * 4;
			// Also integer division, so 15 minutes gives 73 and 45 minutes gives 24; shorter games
			// gain AIP faster per wave.
			this.AIPPerWave = 1100 / this.MaxGameMinute;
			break;
		}
		// The trial cap drops to a third of the game length when that is shorter, e.g. Defender60
		// gives 3600 / 3 = 1200 seconds; non-Defender types have MaxGameSecond 0, so they keep
		// 10800.
		int num = this.MaxGameSecond / 3;
		if (num > 0 && num < this.MaxTrialTime)
		{
			this.MaxTrialTime = num;
		}
	}

	public override string ToString()
	{
		return this.Text;
	}

	public static void Initialize()
	{
		// Dictionary.Add throws on a repeated key, so Initialize must run only once.
		for (CampaignType campaignType = CampaignType.Conquest; (int)campaignType < 8; campaignType++)
		{
			CampaignTypeData campaignTypeData = new CampaignTypeData(campaignType);
			CampaignTypeData.List.Add(campaignTypeData);
			CampaignTypeData.Dictionary.Add(campaignType, campaignTypeData);
			if ((int)campaignType == 0)
			{
				CampaignTypeData.DefaultData = campaignTypeData;
			}
		}
	}

	public readonly CampaignType Type;

	public readonly string Text;

	public readonly string Description;

	public Expansion AssociatedExpansion;

	public int MaxGameMinute;

	public int MaxGameSecond;

	public int WaveTimeMultiplier;

	public int AIPStartingDivisor;

	public int AIPPerWave;

	public bool IsSimpleMultiplanet;

	public bool IsDefender;

	public bool IsConstructor;

	public int MaxTrialTime = 10800;

	public static CampaignTypeData DefaultData = null;

	public static readonly Dictionary<CampaignType, CampaignTypeData> Dictionary = new Dictionary<CampaignType, CampaignTypeData>();

	public static readonly List<CampaignTypeData> List = new List<CampaignTypeData>();
}
