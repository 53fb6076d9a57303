/*
 * Holds the timing profile of each performance mode: simulation cycle length in milliseconds,
 * fixed and maximum frame delta, cycles per turn and target frame rate. The constructor derives
 * per-second and per-frame scaling values from the cycle length using FInt fixed-point math, plus
 * a speed lookup table. Initialize builds seven entries indexed by enum value and sets DefaultData
 * from the static Default. UpdateTimesPerFrame, called once per frame, measures how fast cycles
 * actually run, using a stopwatch and counter shared by all instances.
 */
using System.Collections.Generic;
using System.Diagnostics;

public class PerformanceModeData
{
	public PerformanceModeData(PerformanceMode Mode)
	{
		this.Mode = Mode;
		this.Text = Language.Current.GetValueOnce("PM_" + this.Mode);
		this.Description = Language.Current.GetValueOnce("PM_" + this.Mode + "_Description");
		switch (this.Mode)
		{
		case PerformanceMode.Insane:
			this.CycleTime = 17;
			this.FixedDeltaTime = 0.017f;
			// The two fastest modes let a frame's delta reach 1.8 times the fixed step; the slower
			// modes allow only 1.2 times.
			this.MaxDeltaTime = this.FixedDeltaTime * 1.8f;
			this.BaseCyclesPerTurn = 10;
			this.TargetFramerate = 100;
			break;
		case PerformanceMode.VeryHigh:
			this.CycleTime = 33;
			this.FixedDeltaTime = 0.033f;
			this.MaxDeltaTime = this.FixedDeltaTime * 1.8f;
			this.BaseCyclesPerTurn = 6;
			this.BaseCyclesPerTurn = 6;
			this.TargetFramerate = 60;
			break;
		case PerformanceMode.High:
			this.CycleTime = 50;
			this.FixedDeltaTime = 0.05f;
			this.MaxDeltaTime = this.FixedDeltaTime * 1.2f;
			this.BaseCyclesPerTurn = 4;
			this.TargetFramerate = 40;
			break;
		case PerformanceMode.Average:
			this.CycleTime = 66;
			this.FixedDeltaTime = 0.066f;
			this.MaxDeltaTime = this.FixedDeltaTime * 1.2f;
			this.BaseCyclesPerTurn = 3;
			this.TargetFramerate = 30;
			break;
		case PerformanceMode.Low:
			this.CycleTime = 83;
			this.FixedDeltaTime = 0.083f;
			this.MaxDeltaTime = this.FixedDeltaTime * 1.2f;
			this.BaseCyclesPerTurn = 3;
			this.TargetFramerate = 25;
			break;
		case PerformanceMode.VeryLow:
			this.CycleTime = 111;
			this.FixedDeltaTime = 0.111f;
			this.MaxDeltaTime = this.FixedDeltaTime * 1.2f;
			this.BaseCyclesPerTurn = 2;
			this.TargetFramerate = 22;
			break;
		case PerformanceMode.ExtremelyLow:
			this.CycleTime = 166;
			this.FixedDeltaTime = 0.166f;
			this.MaxDeltaTime = this.FixedDeltaTime * 1.2f;
			this.BaseCyclesPerTurn = 2;
			this.TargetFramerate = 18;
			break;
		}
		// Cycles per second is 1000 ms divided by the cycle length, e.g. High: 1000 / 50 = 20,
		// giving a quarter of 5 and a tenth of 2.
		this.CyclesPerSecond = (1000 / (FInt)this.CycleTime).IntValue;
		this.CyclesPerSecondQuarter = this.CyclesPerSecond / 4;
		this.CyclesPerSecondTenth = this.CyclesPerSecond / 10;
		// The share of a second one cycle covers, 1 / 20 = 0.05 in High mode, raised to a minimum
		// of FInt.FromParts(0, 10).
		this.PercentOfSecondPerFrame = (FInt)1 / (FInt)this.CyclesPerSecond;
		if (this.PercentOfSecondPerFrame < FInt.FromParts(0, 10))
		{
			this.PercentOfSecondPerFrame = FInt.FromParts(0, 10);
		}
		// Scales movement relative to a 20-cycle rate: High gives 20 / 20 = 1, while VeryHigh at
		// 30 cycles gives about 0.67, so each cycle moves less.
		this.ComparisonToFPS20 = (FInt)20 / (FInt)this.CyclesPerSecond;
		this.FadeInSpeedPerFrame = (255 * (FInt.FromParts(1, 300) / (FInt)this.CyclesPerSecond)).IntValue;
		// A floor of 2 keeps fades from stalling at fast cycle rates, where the computed step
		// rounds down.
		if (this.FadeInSpeedPerFrame < 2)
		{
			this.FadeInSpeedPerFrame = 2;
		}
		// High mode: (0.05 - 0.002) / 10 = 0.0048.
		this.GameSpeedIncreaseMultiplier = (this.FixedDeltaTime - 0.002f) / 10f;
		int num = 0;
		// Entry i is speed i scaled by ComparisonToFPS20, so in High mode entry i equals i; any
		// positive speed is kept at 1 or more so slow movers never round to a standstill, while
		// index 0 stays 0.
		for (int i = 0; i < this.MoveSpeedTable.Length; i++)
		{
			num = (i * this.ComparisonToFPS20).IntValue;
			if (i > 0 && num < 1)
			{
				num = 1;
			}
			this.MoveSpeedTable[i] = num;
		}
	}

	/// <summary>
	/// The first call only starts the stopwatch. Later calls count frames until a full second's
	/// worth of cycles has passed, then store 1000 / elapsed ms * 100 as a percentage of intended
	/// speed and restart the count: 20 cycles in 1000 ms give 100, in 2000 ms give 50.
	/// </summary>
	public void UpdateTimesPerFrame()
	{
		if (!PerformanceModeData.swFrameTime.IsRunning)
		{
			PerformanceModeData.swFrameTime.Start();
			PerformanceModeData.frameCount = 0;
			return;
		}
		PerformanceModeData.frameCount++;
		if (PerformanceModeData.frameCount >= this.CyclesPerSecond)
		{
			this.currentRunScale = 1000f / (float)PerformanceModeData.swFrameTime.ElapsedMilliseconds;
			this.currentRunScale *= 100f;
			PerformanceModeData.frameCount = 0;
			PerformanceModeData.swFrameTime.Reset();
			PerformanceModeData.swFrameTime.Start();
		}
	}

	public static void Initialize()
	{
		for (PerformanceMode performanceMode = PerformanceMode.Insane; (int)performanceMode <= 6; performanceMode++)
		{
			PerformanceModeData performanceModeData = new PerformanceModeData(performanceMode);
			PerformanceModeData.List.Add(performanceModeData);
			PerformanceModeData.Dictionary[(int)performanceMode] = performanceModeData;
		}
		// DefaultData is read from the array once here, so changing Default later does not update
		// it.
		PerformanceModeData.DefaultData = PerformanceModeData.Dictionary[(int)PerformanceModeData.Default];
	}

	public readonly PerformanceMode Mode;

	public readonly string Text;

	public readonly string Description;

	public int[] MoveSpeedTable = new int[1800];

	public int CycleTime;

	public int CyclesPerSecond;

	public int CyclesPerSecondQuarter;

	public int CyclesPerSecondTenth;

	public float FixedDeltaTime;

	public float MaxDeltaTime;

	public int BaseCyclesPerTurn;

	public int TargetFramerate;

	public FInt PercentOfSecondPerFrame;

	public FInt ComparisonToFPS20;

	public double PercentOfSecondPerFrameDoubleNonSim;

	public float PercentOfSecondPerFrameFloatNonSim;

	public int FadeInSpeedPerFrame;

	public float GameSpeedIncreaseMultiplier;

	private static Stopwatch swFrameTime = new Stopwatch();

	private static int frameCount = 0;

	public static PerformanceMode Default = PerformanceMode.High;

	public static PerformanceModeData DefaultData = null;

	public static readonly PerformanceModeData[] Dictionary = new PerformanceModeData[7];

	public static readonly List<PerformanceModeData> List = new List<PerformanceModeData>();

	public float currentRunScale;
}
