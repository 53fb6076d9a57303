/// <summary>
/// The progress of the fallen spire campaign; later stages compare greater.
/// </summary>
public enum FallenSpireStage
{
    ExoGalacticAttack,
}
