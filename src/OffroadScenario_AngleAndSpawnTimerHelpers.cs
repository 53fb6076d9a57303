/*
 * Sets the seconds between spawns from the highest unlocked mark and the champion count, and keeps
 * stepped angles within 0 to 360 degrees.
 */
using UnityEngine;

public partial class OffroadScenario
{
    private FInt Helper_RoamingEnclaveRescue_GetNumberOfSecondsPerSpawn()
    {
        FInt BaseSeconds = (FInt)10;

        switch (OffroadScenarioLogic.Instance.GetHighestChampionMarkUnlocked())
        {
            // Marks 1 and 2, and any unlisted value, keep the base of 10 seconds.
            case 1:
            case 2:
            default:
                break;
            case 3:
                BaseSeconds -= 2;
                break;
            case 4:
                BaseSeconds -= 4;
                break;
        }
        
        // Calculate the timer so that it works for multiple players
        int NumPlayers = OffroadScenarioLogic.Instance.GetNumberOfChampionsInGame();
        // Zero players skips the division and leaves the unscaled value.
        if (NumPlayers > 0)
        {
            BaseSeconds /= NumPlayers;
        }

        return BaseSeconds;
    }
        
    private FInt SafeAddAngle(FInt Angle,
        int AmountToAdd)
    {
        Angle += (FInt)AmountToAdd;
            
        // One wrap on each side is enough only when the step is under 360; for example, 350 + 20 =
        // 370 becomes 10.
        if (Angle >= (FInt)360)
        {
            Angle -= (FInt)360;
        }
        if (Angle < Mat.Zero)
        {
            Angle += (FInt)360;
        }

        return Angle;
    }
}
