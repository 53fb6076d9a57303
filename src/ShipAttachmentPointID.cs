/// <summary>
/// An attachment point of a modular ship; the value indexes its module types.
/// </summary>
public enum ShipAttachmentPointID
{
    ResourceChargeBay = 0,
    PlumbingReturn = 1,
}
