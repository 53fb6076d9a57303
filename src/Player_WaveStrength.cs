using System;
using System.Collections.Generic;

/// <summary>
/// The strength budget of an AI player's waves. The base strength grows with AI progression and
/// difficulty; a normal wave scales it by the human entry points found after the last wave and by
/// the waiting multiplier; a salvage reprisal needs 1.5 normal waves. When LogTarget is not null,
/// each step is appended to it.
/// </summary>
public partial class Player
{
    public FInt GetBaseWaveStrength( ZenmevelCharacterBuffer LogTarget )
    {
        FInt result = (FInt)this.AIProgressionLevelEffective;
        if ( LogTarget != null )
            LogTarget.Add( Environment.NewLine ).Add( "baseWaveStrength = AIProgressionLevelEffective = " ).Add( result.ReadableString );

        // The same difficulty factor the CPA size uses: 7 / 6 at difficulty 7 with no handicap.
        FInt difficultyFactor = ( this.AIDifficulty * this.GetHandicapMultiplier( false ) ) / ( 13 - this.AIDifficulty );
        result *= difficultyFactor;
        if ( LogTarget != null )
            LogTarget.Add( Environment.NewLine ).Add( "baseWaveStrength *= ( AIDifficulty * handicap ) / ( 13 - AIDifficulty ) = " ).Add( result.ReadableString );

        result *= this.GetDifficultySpecificWaveSizeMultiplier();
        if ( LogTarget != null )
            LogTarget.Add( Environment.NewLine ).Add( "baseWaveStrength *= GetDifficultySpecificWaveSizeMultiplier() = " ).Add( result.ReadableString );

        if ( this.AITypeData.WaveSizeMultiplier != Mat.One )
        {
            result *= this.AITypeData.WaveSizeMultiplier;
            if ( LogTarget != null )
                LogTarget.Add( Environment.NewLine ).Add( "baseWaveStrength *= AITypeData.WaveSizeMultiplier = " ).Add( result.ReadableString );
        }
        return result;
    }

    public FInt GetNormalWaveStrength( ZenmevelCharacterBuffer LogTarget )
    {
        FInt result = this.GetBaseWaveStrength( LogTarget );

        // Each human planet a wave may enter beyond the first adds a tenth.
        int entryPoints = this.NumberOfEntryPointsDetectedAfterAnnouncingLastWave;
        if ( entryPoints > 1 )
        {
            result *= Mat.One + FInt.FromParts( 0, 100 ) * ( entryPoints - 1 );
            if ( LogTarget != null )
                LogTarget.Add( Environment.NewLine ).Add( "normalWaveStrength *= 1 + 0.1 * ( entry points - 1 ) = " ).Add( result.ReadableString );
        }

        result *= this.WaitingBasedMultiplierForNextNormalWave;
        if ( LogTarget != null )
            LogTarget.Add( Environment.NewLine ).Add( "normalWaveStrength *= WaitingBasedMultiplierForNextNormalWave = " ).Add( result.ReadableString );
        return result;
    }

    public FInt GetReprisalWaveMinimumStrength( ZenmevelCharacterBuffer LogTarget )
    {
        FInt result = this.GetNormalWaveStrength( LogTarget ) * FInt.FromParts( 1, 500 );
        if ( LogTarget != null )
            LogTarget.Add( Environment.NewLine ).Add( "requiredSalvageStrength = normalWaveStrength * 1.5 = " ).Add( result.ReadableString ).Add( Environment.NewLine );
        return result;
    }
}
