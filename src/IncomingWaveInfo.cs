using System;
using UnityEngine;

/// <summary>
/// One line of the alerts list: its text and colour, the planet a click jumps to, and optionally
/// what a click or a mouseover does instead. Wave alerts also carry the images of the threatened
/// player and the single ship type of the wave, whose details a mouseover shows.
/// </summary>
public class IncomingWaveInfo
{
    public readonly string Message;
    public readonly Color MessageColor;
    public readonly FontType MessageFont = FontType.MediumInfo;
    public readonly Planet Planet;
    public readonly ZenmevelProcedureDelegate ClickDelegate;
    public readonly ZenmevelProcedureDelegate MouseoverDelegate;

    public readonly GameImage BackgroundImage;
    public readonly GameImage BorderImage;
    public readonly Color PlayerColor = ColorMath.White;
    public readonly GameImage PlayerImage;
    public readonly GameImage PlayerBorderImage;
    public readonly Color AlertColor;
    public readonly ForegroundObjectType WaveSingleFleetShipType = ForegroundObjectType.None;

    private int messageWidth = -1;

    public IncomingWaveInfo( string Message, Color MessageColor, Planet Planet )
    {
        this.Message = Message;
        this.MessageColor = MessageColor;
        this.AlertColor = MessageColor;
        this.Planet = Planet;
    }

    public IncomingWaveInfo( string Message, Color MessageColor, Planet Planet, ZenmevelProcedureDelegate MouseoverDelegate )
        : this( Message, MessageColor, Planet )
    {
        this.MouseoverDelegate = MouseoverDelegate;
    }

    /// <summary>
    /// An alert whose click runs the delegate rather than going to a planet. The optional mouseover
    /// also keeps a call with a null third argument on the planet overload.
    /// </summary>
    public IncomingWaveInfo( string Message, Color MessageColor, ZenmevelProcedureDelegate ClickDelegate, ZenmevelProcedureDelegate MouseoverDelegate = null )
        : this( Message, MessageColor, (Planet)null )
    {
        this.ClickDelegate = ClickDelegate;
        this.MouseoverDelegate = MouseoverDelegate;
    }

    public IncomingWaveInfo( string Message, GameImage BackgroundImage, GameImage BorderImage, Color PlayerColor, GameImage PlayerImage,
        GameImage PlayerBorderImage, Color MessageColor, Planet Planet, Color AlertColor )
        : this( Message, BackgroundImage, BorderImage, PlayerColor, PlayerImage, PlayerBorderImage, MessageColor, Planet, AlertColor, ForegroundObjectType.None )
    {
    }

    public IncomingWaveInfo( string Message, GameImage BackgroundImage, GameImage BorderImage, Color PlayerColor, GameImage PlayerImage,
        GameImage PlayerBorderImage, Color MessageColor, Planet Planet, Color AlertColor, ForegroundObjectType WaveSingleFleetShipType )
        : this( Message, MessageColor, Planet )
    {
        this.BackgroundImage = BackgroundImage;
        this.BorderImage = BorderImage;
        this.PlayerColor = PlayerColor;
        this.PlayerImage = PlayerImage;
        this.PlayerBorderImage = PlayerBorderImage;
        this.AlertColor = AlertColor;
        this.WaveSingleFleetShipType = WaveSingleFleetShipType;
    }

    /// <summary>
    /// The drawn width of the message in its font, measured on first use.
    /// </summary>
    public int MessageWidth
    {
        get
        {
            if ( this.messageWidth < 0 )
                this.messageWidth = Game.Instance.renderer.MeasureGUIText( this.Message, this.MessageFont ).Width;
            return this.messageWidth;
        }
    }
}
