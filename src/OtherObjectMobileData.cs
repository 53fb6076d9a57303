/*
 * Holds the per-object runtime state of an OtherObject: shot targeting and blocking, wormhole
 * endpoint and activation, and movement, drawing and cursor-hover data. OtherObjectMobileData owns
 * optional ShotData and WormholeData instances. Its Reset cascades into theirs only when they are
 * non-null, so an object lacking either part still resets. Each Reset takes the owning OtherObject
 * because clearing can reach back into it: the shot reset asks the object to drop its kill target,
 * and the wormhole reset swaps the object's animator.
 */
using System;
using System.IO;
using Zenmevel.Universal;
using UnityEngine;
using Zenmevel;


public class OtherObjectShotData //REMINDER: This also applies to some OtherObject CounterShot type items
{
    public ForegroundObject FGObjectToKill;
    public OtherObject OtherObjectToKill;
    public int ShotDamage;
    public int ShotEngineDamage;
    public ZenmevelPoint ShotFrom;
    public ForegroundObject ShotBy;
    public int ShotAttackRange;
    public int LastShotObjectToKillSetGameSecond;

    public bool IsShotBlocked;
    public bool IsCounterShot;
    public bool IsShotBeingCountered;
    public ZenmevelPoint ShotBlockedCenter;
    public int ShotBlockedRadius;
    public ForegroundObject ShotBlockedForceField;

    public FInt RemainingEmissionDelayInPartsOfASecond = Mat.Zero; //0 countdown means there is no delay, and it will go to the next damage spike

    public bool IsInstaKilling = false;

    public OtherObjectShotData()
    {
    }
    /// <summary>
    /// Calls Obj.SetShotObjectToKill only when a target is currently set, so resetting an object
    /// with no target never calls back into it. The two target fields are not assigned directly
    /// here.
    /// </summary>
    public void Reset(OtherObject Obj)
    {
        this.IsInstaKilling = false;
        this.ShotFrom = ZenmevelPoint.Create(0, 0);
        this.ShotBy = null;
        this.RemainingEmissionDelayInPartsOfASecond = Mat.Zero;
        if (this.FGObjectToKill != null || this.OtherObjectToKill != null)
            Obj.SetShotObjectToKill(null, null, false, 0, 0, null);
        this.IsShotBlocked = false;
        this.IsCounterShot = false;
        this.IsShotBeingCountered = false;
        this.ShotBlockedCenter = ZenmevelPoint.Create(0, 0);
        this.ShotBlockedRadius = 0;
        this.ShotBlockedForceField = null;
        this.ShotDamage = 0;
        this.LastShotObjectToKillSetGameSecond = 0;
    }
}

public class OtherObjectWormholeData
{
    public Planet WormholeEndpoint;
    public int NextWormholeExitOffsetIndex;
    public int LastGameSecondReset_NextWormholeExitOffsetIndex;
    private bool isWormholeActive;
    public bool IsWormholeActive
    {
        get
        {
            return this.isWormholeActive;
        }
    }
    /// <summary>
    /// Ignores a request that would not change the flag, and ignores any object whose type is not
    /// Wormhole, so the flag can only become true on wormholes. On a change, the object's animator
    /// switches between the WormholeActive and Wormhole animators, which keeps the drawn image in
    /// step with the flag.
    /// </summary>
    public void SetIsWormholeActive(OtherObject Obj, bool value)
    {
        if (this.isWormholeActive == value)
            return; //Pointless no-op

        if (Obj.TypeData.Type != ForegroundObjectType.Wormhole)
            return; //wrong type of object to do something like this

        this.isWormholeActive = value;
        if (this.isWormholeActive)
            Obj.Animator = ForegroundObject.TypeAnimators[ForegroundObjectType.WormholeActive];
        else
            Obj.Animator = ForegroundObject.TypeAnimators[ForegroundObjectType.Wormhole];
    }
    public void Reset(OtherObject Obj)
    {
        this.WormholeEndpoint = null;
        this.SetIsWormholeActive(Obj, false); //We reset to the standard wormhole item on a reset.
        this.NextWormholeExitOffsetIndex = 0;
        this.LastGameSecondReset_NextWormholeExitOffsetIndex = 0;
    }
}

public class OtherObjectMobileData
{
    public int LastMovedX;
    public int LastMovedY;
    public bool IsMoving;

    public float DrawScale = 1f;
    public float RemainingSecondsNonSim = -1;
    public int ExistedSinceGameSecond;
    public int WorkingDistance;
    public int VisibilityDelay;

    public OtherObjectShotData ShotData;
    public OtherObjectWormholeData WormholeData;
    public int CheckSkipCount;

    public bool CursorIsOver;
    private int lastCursorIsOverTurn;

    public ZenmevelPoint DestinationPoint = ZenmevelPoint.Create(0, 0);

    public OtherObjectMobileData()
    {
    }
    public void Reset(OtherObject Obj)
    {
        this.RemainingSecondsNonSim = -1;
        this.VisibilityDelay = 0;
        this.DrawScale = 1f;
        if (this.ShotData != null)
            this.ShotData.Reset(Obj);
        if (this.WormholeData != null)
            this.WormholeData.Reset(Obj);
        this.LastMovedX = 0;
        this.LastMovedY = 0;
        this.IsMoving = false;
        this.CheckSkipCount = 0;
        this.DestinationPoint.X = 0;
        this.DestinationPoint.Y = 0;
    }
    public void ClearCursorIsOver()
    {
        this.CursorIsOver = false;
        this.lastCursorIsOverTurn = 0;
    }
    /// <summary>
    /// The turn stamp is checked and updated only while the game is not waiting on the next turn;
    /// while it is waiting, every call recomputes. While running, a second call in the same turn
    /// returns early and keeps the earlier result unless OverrideLastTurn is set. Only
    /// EnergyCapsule and Wormhole objects are hit-tested; for any other type CursorIsOver is left
    /// as it was.
    /// </summary>
    public void SetCursorIsOver(OtherObject Obj, bool IsFarZoom, bool OverrideLastTurn)
    {
        if (!Game.Instance.WaitingOnNextTurn)
        {
            if (this.lastCursorIsOverTurn >= Game.Instance.Turn &&
                Game.Instance.RunStatus == RunStatus.Running &&
                !OverrideLastTurn &&
                Game.Instance.RunStatus != RunStatus.Paused)
                return;

            this.lastCursorIsOverTurn = Game.Instance.Turn;
        }

        if (IsFarZoom)
        {
            switch (Obj.TypeData.Type)
            {
                case ForegroundObjectType.EnergyCapsule:
                case ForegroundObjectType.Wormhole:
                    // At far zoom the test works in screen space. The object's center is mapped to
                    // cursor coordinates and compared with the screen cursor, using half the
                    // far-zoom sprite width as the hit radius.
                    ZenmevelPoint pointToCenter = Game.Instance.PointToCursor(Obj.LocationCenter);
                    int halfWith = Obj.Animator.FarZoomImage.SpriteHalfWidth;
                    int distance = Mat.ApproxDistanceBetweenPointsFast(ZenmevelMouseInput.NonGUIInstance.ScreenPoint, pointToCenter, halfWith);
                    this.CursorIsOver = distance <= halfWith;
                    break;
            }
        }
        else
        {
            switch (Obj.TypeData.Type)
            {
                case ForegroundObjectType.Wormhole:
                    const int WORMHOLE_RANGE = 120;
                    // Close up, the test uses world coordinates with fixed radii: 120 for
                    // wormholes and 30 for energy capsules. For example, a cursor about 100 world
                    // units from the center counts as over a wormhole but not over a capsule.
                    int wormholeDistance = Mat.ApproxDistanceBetweenPointsFast(ZenmevelMouseInput.NonGUIInstance.WorldPoint, Obj.LocationCenter, WORMHOLE_RANGE);
                    this.CursorIsOver = wormholeDistance <= WORMHOLE_RANGE;
                    break;

                case ForegroundObjectType.EnergyCapsule:
                    const int ENERGY_RANGE = 30;
                    int energyDistance = Mat.ApproxDistanceBetweenPointsFast(ZenmevelMouseInput.NonGUIInstance.WorldPoint, Obj.LocationCenter, ENERGY_RANGE);
                    this.CursorIsOver = energyDistance <= ENERGY_RANGE;
                    break;
            }
        }
    }
}
