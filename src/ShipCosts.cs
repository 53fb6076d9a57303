/*
 * Holds compile-time metal and crystal costs for turrets, starships and other ship types, one pair
 * of constants per type. Because they are const, their values are copied into any code compiled
 * against them, so another assembly sees a changed value only after it is rebuilt.
 */
using UnityEngine;

public class ShipCosts
{
    /// <summary>
    /// Values come in METAL and CRYSTAL pairs named after the same unit, so a full cost needs both
    /// constants of a pair.
    /// </summary>
    public const int BASIC_TURRET_METAL = 600;
    public const int BASIC_TURRET_CRYSTAL = 400;

    public const int HEAVYBEAM_TURRET_METAL = 6500;
    public const int HEAVYBEAM_TURRET_CRYSTAL = 11000;

    public const int GRAV_TURRET_METAL = 500;
    public const int GRAV_TURRET_CRYSTAL = 7000;

    public const int SCOUT_METAL = 500;
    public const int SCOUT_CRYSTAL = 0;

    public const int SCOUT_STARSHIP_METAL = 12000;
    public const int SCOUT_STARSHIP_CRYSTAL = 3000;
    public const int RAID_STARSHIP_METAL = 2000;
    public const int RAID_STARSHIP_CRYSTAL = 80000;
    public const int RIOT_STARSHIP_METAL = 30000;
    public const int RIOT_STARSHIP_CRYSTAL = 50000;
    public const int NEINZUL_DRONE_METAL = 5;
    public const int NEINZUL_DRONE_CRYSTAL = 5;
    public const int CLOAKER_STARSHIP_METAL = 30000;
    public const int CLOAKER_STARSHIP_CRYSTAL = 30000;
    public const int ENCLAVE_STARSHIP_METAL = 20000;
    public const int ENCLAVE_STARSHIP_CRYSTAL = 20000;

    /// <summary>
    /// Spire entries follow the same pairing, and several set one of the two resources to 0.
    /// </summary>
    public const int SPIRESHIELDBEARER_METAL = 16000;
    public const int SPIRESHIELDBEARER_CRYSTAL = 30000;
    public const int SPIRERAM_METAL = 60000;
    public const int SPIRERAM_CRYSTAL = 0;
    public const int SPIREMARTYR_METAL = 50000;
    public const int SPIREMARTYR_CRYSTAL = 50000;
    public const int SPIREATTRITIONER_METAL = 0;
    public const int SPIREATTRITIONER_CRYSTAL = 50000;
    public const int SPIRESCOUT_METAL = 20000;
    public const int SPIRESCOUT_CRYSTAL = 20000;
    public const int SPIREION_METAL = 90000;
    public const int SPIREION_CRYSTAL = 90000;
    public const int SPIREPENETRATOR_METAL = 90000;
    public const int SPIREPENETRATOR_CRYSTAL = 90000;
    public const int SPIREIMPLOSION_METAL = 30000;
    public const int SPIREIMPLOSION_CRYSTAL = 16000;
    public const int SPIRESIEGETOWER_METAL = 0;
    public const int SPIRESIEGETOWER_CRYSTAL = 90000;
    public const int SPIREJUMPSHIP_METAL = 60000;
    public const int SPIREJUMPSHIP_CRYSTAL = 60000;
}
