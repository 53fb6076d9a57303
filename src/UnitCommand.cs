/*
 * Represents one queued order for a unit and moves it through fixed stages. Fill stores a type and
 * a raw data array. Parse checks the order against the command queued before it and against the
 * game state, then decodes the data into typed fields. Execute applies the order to the unit once,
 * and CheckCompletion marks it for removal when its goal is reached or its target is gone. Every
 * stage signals failure or completion by setting ToBeRemoved rather than throwing. Instances are
 * pooled through a static list, and only the type and data can be written to and read from a '*'-
 * and '@'-delimited string.
 */
using System;
using System.Text;
using System.Collections.Generic;

public class UnitCommand
{
    /// <summary>
    /// Picks the branch that Parse, Execute and CheckCompletion take. Clear resets it to None,
    /// which Parse sends to its default case and marks for removal.
    /// </summary>
    public UnitCommandType Type;
    /// <summary>
    /// Holds the raw arguments given to Fill, or strings when rebuilt by CreateFromStateString.
    /// GetInt converts through Convert.ToInt32, so a boxed 42 and the string "42" decode the same
    /// way.
    /// </summary>
    public object[] Data;
    /// <summary>
    /// Execute and CheckCompletion return at once when this is set. Parse sets it instead of
    /// throwing whenever it rejects a command.
    /// </summary>
    public bool ToBeRemoved;
    public bool HasBeenParsed;
    public bool HasBeenExecuted;
    /// <summary>
    /// Only Move sets this, from Data[0] and Data[1]. CheckCompletion compares the unit's
    /// LocationCenter against it.
    /// </summary>
    public ZenmevelPoint TargetPoint;
    public ForegroundObject TargetObject;
	public Planet TargetPlanet;

    /// <summary>
    /// These come from an attack-move code. A code of 1 sets Bool1, which Execute copies to
    /// IsAttackMoving, and 2 sets Bool2, which goes to SetIsFreeRoaming. Any other value leaves
    /// both false. Only Attack sets Bool3; when it is true, Execute skips the preferred-target and
    /// incoming-shot reset.
    /// </summary>
    public bool Bool1;
    public bool Bool2;
    public bool Bool3;
    /// <summary>
    /// Execute copies these to the unit's SlowestBoostableGroupMoveSpeed and
    /// SlowestNonBoostableGroupMoveSpeed. Int2 stays 0 when the optional last data element is
    /// absent.
    /// </summary>
    public int Int1;
    public int Int2;
    
    /// <summary>
    /// With a private constructor, instances can only come from Create, which draws on the pool
    /// first.
    /// </summary>
    private UnitCommand() {}
    /// <summary>
    /// Acts as a last-in, first-out pool. DiscardAndReuse pushes onto the end and Create pops from
    /// the end.
    /// </summary>
    public static List<UnitCommand> ReusableUnitCommands = new List<UnitCommand>();
    /// <summary>
    /// Takes the last pooled command, so RemoveAt never has to shift elements, and allocates only
    /// when the pool is empty. Pooled commands come back already cleared by DiscardAndReuse. The
    /// caller still has to Fill the command before Parse.
    /// </summary>
    public static UnitCommand Create()
    {
        UnitCommand command = null;
        if ( ReusableUnitCommands.Count > 0 )
        {
            command = ReusableUnitCommands[ ReusableUnitCommands.Count - 1 ];
            ReusableUnitCommands.RemoveAt( ReusableUnitCommands.Count - 1 );
        }
        else
        {
            command = new UnitCommand();
        }
        return command;
    }

    /// <summary>
    /// Clears the command first so that a pooled entry keeps no references to units, planets or
    /// data. The pool is capped at 1000 entries, and any extra command is simply not kept. The
    /// caller must stop using uc afterwards, because Create may hand the same instance out again.
    /// </summary>
    public static void DiscardAndReuse( UnitCommand uc )
    {
        uc.Clear();
        if ( ReusableUnitCommands.Count < 1000 )
        {
            ReusableUnitCommands.Add( uc );
        }
    }

    /// <summary>
    /// Resets every field, including HasBeenParsed and HasBeenExecuted, so that a reused instance
    /// passes through Parse and Execute again as if it were new.
    /// </summary>
    public void Clear()
    {
        this.Type = UnitCommandType.None;
        this.Data = null;
        this.ToBeRemoved = false;
        this.HasBeenParsed = false;
        this.HasBeenExecuted = false;
        this.TargetPoint = ZenmevelPoint.Create( 0, 0 );
        this.Bool1 = false;
        this.Bool2 = false;
        this.Bool3 = false;
        this.TargetObject = null;
        this.TargetPlanet = null;
        this.Int1 = 0;
        this.Int2 = 0;
    }
    /// <summary>
    /// Called with the command queued just before this one (null when none) and the unit that owns
    /// it. Parse only decodes and validates; it changes no unit state. Any rejection sets
    /// ToBeRemoved, and a rejected command never reaches the body of Execute.
    /// </summary>
    public void Parse( UnitCommand PriorCommand, ForegroundObject Object )
    {
        // Debug output is written only for the unit whose FGObjectNumber matches
        // AILoop.Debug_LogAILogicConcerningUnitID.
        bool logLine = AILoop.Debug_LogAILogicConcerningUnitID == Object.FGObjectNumber;
        if ( logLine )
            Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("***UnitCommand.Parse (").Add(Type.ToString()).Add(") on FGObjectNumber ").Add(Object.FGObjectNumber).Add(Environment.NewLine);
        // Makes Parse run at most once per command, even if the queue calls it again.
        if (HasBeenParsed)
        {
            if (logLine)
                Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("parse terminating because HasBeenParsed already set ").Add(Environment.NewLine);
            return;
        }
        // The flag is set before any checks. A rejected command therefore ends with HasBeenParsed
        // and ToBeRemoved both true, and it is not parsed again.
        this.HasBeenParsed = true;
        if (PriorCommand != null)
        {
            // Applies the queue rules. No command may follow GetInTransport, and after Wormhole
            // only another Wormhole may follow. A prior command of any other type places no limit
            // here.
            switch (PriorCommand.Type)
            {
                case UnitCommandType.GetInTransport:
                    if (logLine)
                        Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("parse rejecting because prior command is GetInTransport, which does not permit queued orders after it").Add(Environment.NewLine);
                    ToBeRemoved = true;
                    return;
                case UnitCommandType.Wormhole:
                    if ( this.Type != UnitCommandType.Wormhole )
                    {
                        if (logLine)
                            Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("parse rejecting because prior command is Wormhole and this command is not Wormhole, and non-Wormhole orders can't be stacked here").Add(Environment.NewLine);
                        ToBeRemoved = true;
                        return;
                    }
                    break;
            }
        }
        switch (Type)
        {
            case UnitCommandType.Assist:
                // Assist data is [0] target object number, [1] attack-move code, [2] Int1 and an
                // optional [3] Int2. GetInt throws if [1] or [2] is missing. For example, {42, 1,
                // 300} targets object 42 with Bool1 true, Int1 300 and Int2 0.
                int targetNumber = GetInt( 0 );
                ForegroundObject potentialTarget = Game.Instance.TryGetFgObject( targetNumber );
                if ( potentialTarget != null )
                {
                    this.TargetObject = potentialTarget;
                    // The target is already known to be non-null. This check rejects a target that
                    // is dead or already pending removal.
                    if ( this.TargetObject == null || this.TargetObject.Health <= 0 || this.TargetObject.ToBeRemoved )
                        this.ToBeRemoved = true;
                    else
                    {

                        int attackMove = GetInt(1);
                        this.Bool1 = ( attackMove == 1 );
                        this.Bool2 = ( attackMove == 2 );

                        Int1 = GetInt( 2 );

                        // The guard is needed because GetInt throws on an index past the end of
                        // Data.
                        if (Data.Length > 3)
                            Int2 = GetInt(3);
                    }
                }
                else
                    ToBeRemoved = true;
                break;
            case UnitCommandType.Attack:
                // Only Attack's [0] target number is required. [1] attack-move code, [2] Int1, [3]
                // Bool3 (true only when the value is 1) and [4] Int2 are each read only when
                // present.
                int targetNumber2 = GetInt( 0 );
                ForegroundObject potentialTarget2 = Game.Instance.TryGetFgObject( targetNumber2 );
                if ( potentialTarget2 != null )
                {
                    this.TargetObject = potentialTarget2;
                    if ( this.TargetObject == null || this.TargetObject.Health <= 0 || this.TargetObject.ToBeRemoved )
                    {
                        ToBeRemoved = true;
                    }
                    else
                    {
                        if ( Data.Length > 1 )
                        {
                            int attackMove = GetInt(1);
                            this.Bool1 = ( attackMove == 1 );
                            this.Bool2 = (attackMove == 2);
                        }
                        if (Data.Length > 2)
                            Int1 = GetInt(2);
                        if ( Data.Length > 3 )
                            Bool3 = ( GetInt(3) == 1 );
                        if (Data.Length > 4)
                            Int2 = GetInt(4);
                    }
                }
                else
                    ToBeRemoved = true;
                break;
            case UnitCommandType.GetInTransport:
                // Unlike Assist and Attack, a dead or removed target here marks the command for
                // removal but does not stop decoding the optional fields. Execute still skips the
                // command because ToBeRemoved is set.
                int targetNumber3 = GetInt( 0 );
                ForegroundObject potentialTarget3 = Game.Instance.TryGetFgObject( targetNumber3 );
                if ( potentialTarget3 != null )
                {
                    this.TargetObject = potentialTarget3;
                    if ( this.TargetObject == null || this.TargetObject.Health <= 0 || this.TargetObject.ToBeRemoved )
                        this.ToBeRemoved = true;

                    if (Data.Length > 1)
                    {
                        int attackMove = GetInt(1);
                        this.Bool1 = (attackMove == 1);
                        this.Bool2 = (attackMove == 2);
                    }
                    if ( Data.Length > 2 )
                        Int1 = GetInt(2);
                    if (Data.Length > 3)
                        Int2 = GetInt(3);
                }
                else
                    ToBeRemoved = true;
                break;
            case UnitCommandType.Move:
                // Move data requires [0] x, [1] y, [2] attack-move code and [3] Int1; [4] Int2 is
                // optional. Move does no target or adjacency check.
                this.TargetPoint = ZenmevelPoint.Create( GetInt( 0 ), GetInt( 1 ) );
                int attackMove2 = GetInt(2);
                Bool1 = ( attackMove2 == 1 );
                Bool2 = ( attackMove2 == 2 );

                Int1 = GetInt(3);
                if ( Data.Length > 4 )
                    Int2 = GetInt( 4 );
                break;
            case UnitCommandType.Wormhole:
				// A unit whose behavior type is part of a coherent fleet, whose PlayerNumber is 8
				// or more, and which already holds an Attack command refuses wormhole orders.
				// SpecialForces units are exempt unless their current planet's orbital command
				// station belongs to an AI player. Execute repeats the same test.
				if ( Object.AIBehaviorType.GetIsPartOfCoherentFleet() && Object.UnitData.PlayerNumber >= 8 && Object.GetHasCommandOfType( UnitCommandType.Attack ) )
                {
					if ( Object.AIBehaviorType != AIBehaviorType.SpecialForces || ( Object.CurrentPlanet != null && Object.CurrentPlanet.OrbitalCommandStation != null && Object.CurrentPlanet.OrbitalCommandStation.UnitData.Player.Type == PlayerType.AI ) )
                    {
						if (logLine)
							Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("parse rejecting because this unit is part of a coherent fleet (").Add(Object.AIBehaviorType.ToString()).Add("), and has an attack order, and thus won't accept a wormhole order to go somewhere else.").Add(Environment.NewLine);
						ToBeRemoved = true;
						return;
					}
				}
                // Wormhole data is [0] an index into Game.Instance.planets, [1] attack-move code,
                // [2] Int1 and an optional [3] Int2. An index outside 0..Count-1 marks the command
                // for removal.
                int targetPlanetNumber = GetInt(0);
                if ( targetPlanetNumber >= 0 && targetPlanetNumber < Game.Instance.planets.Count )
                {
                    this.TargetPlanet = Game.Instance.planets[targetPlanetNumber];
                    if ( this.TargetPlanet == null || this.TargetPlanet.IsObstacle )
                    {
						if (logLine)
							Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("parse rejecting because target planet could not be found or is an obstacle.").Add(Environment.NewLine);
						ToBeRemoved = true;
                        return;
                    }
                    // Only hero ships may target an offroad planet.
                    if ( this.TargetPlanet.IsOffroad && !Object.UnitData.Immutable.IsHeroShip )
                    {
						if (logLine)
							Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("parse rejecting because target planet is offroad and this is not a champion.").Add(Environment.NewLine);
						ToBeRemoved = true;
                        return;
                    }
                    // A queued hop must start from the previous hop's destination, so a chain of
                    // Wormhole commands forms a path of linked planets. For example, A→B followed
                    // by C is accepted only if C is in B's LinkedPlanets.
                    if ( PriorCommand != null && PriorCommand.Type == UnitCommandType.Wormhole && PriorCommand.TargetPlanet != null )
                    {
                        bool foundIt = false;
                        foreach ( Planet otherPlanet in PriorCommand.TargetPlanet.LinkedPlanets )
                        {
                            if ( otherPlanet == this.TargetPlanet )
                            {
                                foundIt = true;
                                break;
                            }
                        }
                        if ( !foundIt )
                        {
							if (logLine)
								Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("parse rejecting because this is a queued order and the last order does not put the unit on a planet that links to the target.").Add(Environment.NewLine);
							ToBeRemoved = true;
                            return;
                        }
                    }
                    else //no prior command, or at least no planet for a prior command
                    {
                        // A first hop must link from the unit's current planet, so a unit with no
                        // current planet cannot take one.
                        if (Object.CurrentPlanet == null)
                        {
							if (logLine)
								Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("parse rejecting because current planet is null").Add(Environment.NewLine);
							ToBeRemoved = true;
                            return;
                        }
                        bool foundIt = false;
                        foreach ( Planet otherPlanet in Object.CurrentPlanet.LinkedPlanets )
                        {
                            if ( otherPlanet == this.TargetPlanet )
                            {
                                foundIt = true;
                                break;
                            }
                        }
                        if ( !foundIt )
                        {
							if (logLine)
								Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("parse rejecting because current planet does not link to target planet (and this is not a queued order)").Add(Environment.NewLine);
							ToBeRemoved = true;
                            return;
                        }
                    }

                    int attackMove3 = GetInt(1);
                    Bool1 = (attackMove3 == 1);
                    Bool2 = (attackMove3 == 2);
                    Int1 = GetInt(2);
                    if (Data.Length > 3)
                        Int2 = GetInt(3);
                }
                else
                    ToBeRemoved = true;
                break;
            // None, and any type without its own case, is rejected here. Execute has no branch for
            // such types and CheckCompletion ignores them.
            default:
				ToBeRemoved = true;
                break;
        }
    }

    /// <summary>
    /// Applies a parsed, accepted command to the unit exactly once. The target checks run again
    /// because units may have died or changed planet since Parse.
    /// </summary>
    public void Execute( ForegroundObject Object )
    {
        bool logLine = AILoop.Debug_LogAILogicConcerningUnitID == Object.FGObjectNumber;
        if ( logLine )
            Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("***UnitCommand.Execute (").Add(Type.ToString()).Add(") on FGObjectNumber ").Add(Object.FGObjectNumber).Add(Environment.NewLine);
        if (!HasBeenParsed || ToBeRemoved || HasBeenExecuted)
        {
            if (logLine) 
                Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("skipping because !HasBeenParsed, or ToBeRemoved, or HasBeenExecuted").Add(Environment.NewLine);
            return;
        }
        // This is set before the switch, so a command that fails or completes inside Execute still
        // counts as executed and is never applied twice.
        this.HasBeenExecuted = true;
        switch (Type)
        {
            case UnitCommandType.Assist:
                // The target must still be alive and on the same planet as the unit.
                if ( this.TargetObject == null || this.TargetObject.Health <= 0 || this.TargetObject.ToBeRemoved
                    || this.TargetObject.CurrentPlanet != Object.CurrentPlanet)
                {
                    ToBeRemoved = true;
                    return;
                }
                // Resets the unit's existing orders before applying this one. The flag pattern
                // passed to ClearCommands differs between command types.
                Object.ClearCommands( false, false, false, true );
                // The command stays active while the unit follows and assists the target. That
                // happens when the target is damaged, has engine damage, is self-building, has
                // zero EngineeringRange, or has buy categories along with a build queue. Otherwise
                // the unit only moves to the target and the command ends.
                if ( TargetObject.Health < TargetObject.UnitData.MaxHealth || TargetObject.EngineDamage > 0 || TargetObject.IsSelfBuilding || TargetObject.UnitData.Immutable.EngineeringRange == 0
                    || ( TargetObject.UnitData.Immutable.BuyCategories.Length > 0 && TargetObject.UnitData.Immutable.HasBuildQueue ) )
                {
                    Object.SetDestination( TargetObject.LocationCenter, false, true );
                    Object.SetObjectToAssist( TargetObject, "uc", true );
                    Object.IsDestinationSetByPlayer = false;
                }
                else
                {
                    Object.SetDestination( TargetObject.LocationCenter, false, true );
                    ToBeRemoved = true;
                }

                // When the attack-move or free-roam mode changes, the working target list is reset
                // to the in-range list and the all-targets list is emptied. Targeting is then
                // worked out again under the new mode. Every case in Execute repeats this block.
                if (Object.IsAttackMoving != Bool1 || Object.IsFreeRoaming != Bool2)
                {
                    Object.BestObjectsToKillWorking = Object.BestObjectsToKillInRange;
                    if (Object.BestObjectsToKillAll != null)
                        Object.BestObjectsToKillAll.Clear();
                }
                Object.IsAttackMoving = Bool1;
                Object.SetIsFreeRoaming( Bool2 );
                // A unit already waiting at a focal point keeps that point. Otherwise the focal
                // point moves to the new destination.
                if ( Object.IsAttackMoving || Object.IsFreeRoaming )
                {
                    if ( !Object.IsWaitingAtFocalPoint )
                        Object.FocalPoint = Object.DestinationPoint;
                    Object.IsDestinationSetByPlayer = false;
                }
                Object.SlowestBoostableGroupMoveSpeed = this.Int1;
                Object.SlowestNonBoostableGroupMoveSpeed = this.Int2;
                break;
            case UnitCommandType.Attack:
                if ( this.TargetObject == null || this.TargetObject.Health <= 0 || this.TargetObject.ToBeRemoved
                    || this.TargetObject.CurrentPlanet != Object.CurrentPlanet )
                {
                    ToBeRemoved = true;
                    return;
                }
                Object.ClearCommands( false, false, false, true );

                // The kill target is always set, but the unit is sent toward the target only when
                // it is not already in attack range.
                Object.SetObjectToKill( TargetObject, true, "atk", true);
                if (!TargetObject.GetEffectiveIsInAttackRange( Object ))
                    Object.SetDestination( this.TargetObject.LocationCenter, false, false );


                // Unless Bool3 is set, the unit prefers targets of this type. The target's sniper
                // and non-sniper incoming-shot damage tallies and its targeted-by-shots list are
                // also reset before RecalculateHealthAfter runs on it.
                if ( Object.ObjectToKill != null && !Bool3 )
                {
                    Object.SetPreferredTargetType( Object.ObjectToKill.UnitData.Immutable.Type );
                    Object.ObjectToKill.SniperIncomingShotDamage = 0;
                    Object.ObjectToKill.NonSniperIncomingShotDamage = 0;
                    if (Object.ObjectToKill.TargetedByShots != null)
                        Object.ObjectToKill.TargetedByShots.Clear();
                    Object.ObjectToKill.RecalculateHealthAfter();
                }
                // An AI-owned attacker facing a target that is neither a minor faction nor a
                // scout-for-listings unit may revert to Normal behavior, and it drops every queued
                // Wormhole command.
                if ( Object.UnitData.Player.Type == PlayerType.AI && TargetObject.ActionStatus != ActionStatus.MinorFaction && !TargetObject.UnitData.Immutable.IsScoutForListings )
                {
                    if ( Object.AIBehaviorType.GetMayRevertToNormalWhenAttacking() )
                        Object.AIBehaviorType = AIBehaviorType.Normal;
                    Object.ClearCommandsOfType( UnitCommandType.Wormhole );
                }

				if (Object.IsAttackMoving != Bool1 || Object.IsFreeRoaming != Bool2)
                {
                    Object.BestObjectsToKillWorking = Object.BestObjectsToKillInRange;
                    if (Object.BestObjectsToKillAll != null)
                        Object.BestObjectsToKillAll.Clear();
                }

				Object.IsAttackMoving = Bool1;
                Object.SetIsFreeRoaming( Bool2 );
                Object.IsDestinationSetByPlayer = false;
                // For Attack, the focal point follows the kill target rather than the destination.
                if ( Object.ObjectToKill != null )
                {
                    if ( Object.IsAttackMoving || Object.IsFreeRoaming )
                    {
                        if ( !Object.IsWaitingAtFocalPoint )
                            Object.FocalPoint = Object.ObjectToKill.LocationCenter;
                    }
                }
                Object.SlowestBoostableGroupMoveSpeed = this.Int1;
                Object.SlowestNonBoostableGroupMoveSpeed = this.Int2;
                break;
            case UnitCommandType.GetInTransport:
                if ( this.TargetObject == null || this.TargetObject.Health <= 0 || this.TargetObject.ToBeRemoved
                    || this.TargetObject.CurrentPlanet != Object.CurrentPlanet )
                {
                    ToBeRemoved = true;
                    return;
                }
                // Every other queued command is removed, which matches the Parse rule that nothing
                // may be queued after GetInTransport.
                Object.ClearCommands( false, false, false, true );
                Object.ClearCommandsExcept( this );
                Object.SetDestination( TargetObject.LocationCenter, false, true );
                Object.ObjectToTransport = TargetObject;

                if (Object.IsAttackMoving != Bool1 || Object.IsFreeRoaming != Bool2)
                {
                    Object.BestObjectsToKillWorking = Object.BestObjectsToKillInRange;
                    if (Object.BestObjectsToKillAll != null)
                        Object.BestObjectsToKillAll.Clear();
                }
                Object.IsAttackMoving = Bool1;
                Object.SetIsFreeRoaming( Bool2 );
                Object.IsDestinationSetByPlayer = false;
                // This uses any kill target the unit already had, since this case sets none.
                if ( Object.ObjectToKill != null )
                {
                    if ( Object.IsAttackMoving || Object.IsFreeRoaming )
                    {
                        if ( !Object.IsWaitingAtFocalPoint )
                            Object.FocalPoint = Object.ObjectToKill.LocationCenter;
                    }
                }
                Object.SlowestBoostableGroupMoveSpeed = this.Int1;
                Object.SlowestNonBoostableGroupMoveSpeed = this.Int2;
                break;
            case UnitCommandType.Move:
                Object.ClearCommands( false, false, false, false );
                Object.SetDestination( this.TargetPoint, false, true );

                if (Object.IsAttackMoving != Bool1 || Object.IsFreeRoaming != Bool2)
                {
                    Object.BestObjectsToKillWorking = Object.BestObjectsToKillInRange;
                    if (Object.BestObjectsToKillAll != null)
                        Object.BestObjectsToKillAll.Clear();
                }
                Object.IsAttackMoving = Bool1;
                Object.SetIsFreeRoaming( Bool2 );
                if ( Object.IsAttackMoving || Object.IsFreeRoaming )
                {
                    if ( !Object.IsWaitingAtFocalPoint )
                        Object.FocalPoint = Object.DestinationPoint;
                    Object.IsDestinationSetByPlayer = false;

                    //AI Moveout and similarly-ordered units should not have a targetseek range
                    if (Object.UnitData.Immutable.TargetSeekRange > 0)
                    {
                        // Ends the command right after it has been applied. The destination, modes
                        // and focal point set above remain on the unit.
                        this.ToBeRemoved = true;
                    }
                }
                Object.SlowestBoostableGroupMoveSpeed = this.Int1;
                Object.SlowestNonBoostableGroupMoveSpeed = this.Int2;
                break;
            case UnitCommandType.Wormhole:
                // This repeats the coherent-fleet test from Parse against the unit's current
                // commands.
                if ( Object.AIBehaviorType.GetIsPartOfCoherentFleet() && Object.UnitData.PlayerNumber >= 8 && Object.GetHasCommandOfType( UnitCommandType.Attack ) )
                {
                    if ( Object.AIBehaviorType != AIBehaviorType.SpecialForces || ( Object.CurrentPlanet != null && Object.CurrentPlanet.OrbitalCommandStation != null && Object.CurrentPlanet.OrbitalCommandStation.UnitData.Player.Type == PlayerType.AI ) )
                    {
                        if (logLine)
                            Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("execute rejecting because this unit is part of a coherent fleet (").Add(Object.AIBehaviorType.ToString()).Add("), and has an attack order, and thus won't accept a wormhole order to go somewhere else.").Add(Environment.NewLine);
                        ToBeRemoved = true;
                        return;
                    }
                }
                // When the planet is missing, the unit's commands are cleared with the first flag
                // set. The case breaks instead of returning, and HasBeenExecuted is already true.
                if (TargetPlanet == null)
                {
                    if (logLine)
                        Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("execute rejecting because the target planet is null").Add(Environment.NewLine);
                    Object.ClearCommands( true, false, false, false );
                    break;
                }
                // The unit is sent to the wormhole object's center, not to the planet itself.
                OtherObject wormhole = Object.GetWormholeToPlanet( TargetPlanet );

                if ( wormhole == null )
                {
                    if (logLine)
                        Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("execute rejecting because cannot find a wormhole to the target planet").Add(Environment.NewLine);
                    Object.ClearCommands( true, false, false, false );
                    break;
                }

                Object.ClearCommands( false, false, false, false );
                Object.SetDestination( wormhole.LocationCenter, false, true );

                if (Object.IsAttackMoving != Bool1 || Object.IsFreeRoaming != Bool2)
                {
                    Object.BestObjectsToKillWorking = Object.BestObjectsToKillInRange;
                    if (Object.BestObjectsToKillAll != null)
                        Object.BestObjectsToKillAll.Clear();
                }

				Object.IsAttackMoving = Bool1;
                Object.SetIsFreeRoaming( Bool2 );
                if ( Object.IsAttackMoving || Object.IsFreeRoaming )
                {
                    // Unlike the other cases, this overwrites the focal point even while the unit
                    // is waiting at one. The wait block below may replace it again.
                    Object.FocalPoint = Object.DestinationPoint;
                    Object.IsDestinationSetByPlayer = false;
                }
                Object.SlowestBoostableGroupMoveSpeed = this.Int1;
                Object.SlowestNonBoostableGroupMoveSpeed = this.Int2;
                // Shifting right by one halves the human strength. With
                // LastHumanMilitaryStrengthSim at 1000, an AI strength of 499 triggers waiting and
                // 500 does not. The other conditions require an AI owner, Normal status, an
                // AIWaitsForOtherShips unit type, no coordinating ship, no subroutine, no
                // galaxy-wide chase and a behavior other than SpecialForces.
                if ( Object.UnitData.Player.Type == PlayerType.AI && Object.ActionStatus == ActionStatus.Normal && TargetPlanet.LastAIMilitaryStrengthSim < ( TargetPlanet.LastHumanMilitaryStrengthSim >> 1 ) &&
                    Object.UnitData.Immutable.AIWaitsForOtherShips && Object.CoordinatingShip == null && Object.SubroutineType == AISubroutineType.None && Object.TargetOfGalaxyWideChase == null && Object.AIBehaviorType != AIBehaviorType.SpecialForces )
                { //scaredycats have to sit on the other side of a wormhole and wait for all the rest of their friends before they'll move
                    if (logLine)
                        Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("execute including a wait point because we're a scaredeycat").Add(Environment.NewLine);
                    Object.IsWaitingAtFocalPoint = true;
                    // The wait point is computed on the wormhole's own planet, relative to the
                    // wormhole. Free roaming is forced on and an AI refresh is requested.
                    Object.FocalPoint = wormhole.CurrentPlanet.GetStandardWaitPoint( wormhole );
                    Object.SetIsFreeRoaming( true );
                    Object.IsAIRefreshNeededNonSim = true;
                }
                break;
        }
    }

    /// <summary>
    /// Polled against commands in the queue. It only sets ToBeRemoved and never applies or removes
    /// anything itself. IsFirstInLine tells whether this command is at the front of the unit's
    /// queue.
    /// </summary>
    public void CheckCompletion( ForegroundObject Object, bool IsFirstInLine )
    {
        if (ToBeRemoved)
            return;
        switch ( Type )
        {
            case UnitCommandType.Assist:
                // Assist ends when the target is dead, removed, on another planet, or fully
                // repaired, meaning Health is at least MaxHealth and there is no engine damage.
                if ( this.TargetObject == null || this.TargetObject.Health <= 0 || this.TargetObject.ToBeRemoved ||
                    ( this.TargetObject.Health >= this.TargetObject.UnitData.MaxHealth && this.TargetObject.EngineDamage <= 0 ) ||
                    this.TargetObject.CurrentPlanet != Object.CurrentPlanet)
                {
                    ToBeRemoved = true;
                }
                break;
            case UnitCommandType.Attack:
                // Attack also ends once it has been executed and the unit's kill target is no
                // longer this command's target.
                if ( this.TargetObject == null || this.TargetObject.Health <= 0 || this.TargetObject.ToBeRemoved ||
                    this.TargetObject.CurrentPlanet != Object.CurrentPlanet || ( ( HasBeenExecuted ) && Object.ObjectToKill != TargetObject ) )
                {
                    ToBeRemoved = true;
                }
                break;
            case UnitCommandType.GetInTransport:
                if ( this.TargetObject == null || this.TargetObject.Health <= 0 || this.TargetObject.ToBeRemoved ||
                    this.TargetObject.CurrentPlanet != Object.CurrentPlanet )
                {
                    ToBeRemoved = true;
                }
                break;
            case UnitCommandType.Move:
                // This is an exact equality test, so the command ends only when the unit's center
                // lands exactly on the point.
                if ( Object.LocationCenter == TargetPoint )
                {
                    ToBeRemoved = true;
                }
                break;
            case UnitCommandType.Wormhole:
                // Only the front command treats arrival as completion, so a later queued hop back
                // to the current planet is not cancelled while earlier hops are still pending.
                if ( TargetPlanet == null || ( IsFirstInLine && TargetPlanet == Object.CurrentPlanet ) ) // could've been blown up!
                {
                    ToBeRemoved = true;
                }
                break;
        }
    }

    //Setter
    public void Fill( UnitCommandType Type, params object[] FillData )
    {
        // Sets only the type and data and leaves the flags untouched, so it belongs on a freshly
        // created or cleared command. Because the parameter uses params, callers pass the values
        // directly.
        this.Type = Type;
        this.Data = FillData;
    }
    //Getter (I'm adding these only because be hope it'll be more efficient, instead of always creating another instance of a command)
    public bool GetBool( int index )
    {
        // Unlike GetInt, this does no bounds check. Convert.ToBoolean also accepts the strings
        // "True" and "False", which covers Data rebuilt from a state string.
        return Convert.ToBoolean( Data[ index ] );
    }
    //Getter (I'm adding these only because be hope it'll be more efficient, instead of always creating another instance of a command)
    public int GetInt( int index )
    {
        // Throws with the command type and data length in the message when the index is past the
        // end. Parse depends on this for its required fields.
        if ( Data.Length <= index )
            throw new Exception( "Index " + index + " too large for " + this.Type + "(" + this.Data.Length + ")" );
        return Convert.ToInt32( Data[ index ] );
    }
    

    public string GetString( int index )
    {
        return Data[ index ].ToString();
    }

    /// <summary>
    /// Writes "&lt;type as int&gt;*&lt;d0&gt;@&lt;d1&gt;@...", with the optional prefix first. For
    /// example, type 3 with data {42, 1, 300} gives "3*42@1@300". A null Data writes nothing, not
    /// even the prefix. Parsed fields and flags are not written, and values must not contain '*' or
    /// '@' if CreateFromStateString is to split them back.
    /// </summary>
    public void CreateStateString( StringBuilder Builder, String ToAppendAtFirst )
    {
        if ( Data == null )
            return;

        if ( ToAppendAtFirst.Length > 0 )
            Builder.Append( ToAppendAtFirst );

        Builder.Append( ( (int)Type ).ToString() ) ;
        Builder.Append( "*" ) ;
        bool first = true;
        foreach ( Object CommandData in Data )
        {
            if ( first )
                first = false;
            else
                Builder.Append( "@" );

            Builder.Append( CommandData.ToString() );
        }
    }

    public static UnitCommand CreateFromStateString( String StateString )
    {
        // An empty string gives null. Otherwise parts[0] is the type and parts[1] is split into
        // string data. "3*42@1@300" gives type 3 with Data {"42","1","300"}. The result has not
        // been parsed, so Parse must run before Execute.
        if ( StateString == String.Empty )
            return null;

        string[] parts = StateString.Split( '*' );

        UnitCommand result = UnitCommand.Create();
        result.Type = (UnitCommandType)Convert.ToInt32( parts[ 0 ] );
        result.Data = parts[ 1 ].Split( '@' );

        return result;
    }

    public UnitCommand CreateCopy()
    {
        // The copy gets a new data array holding the same element references. Parsed fields,
        // targets and flags are not copied, so the copy needs its own Parse.
        UnitCommand NewCommand = UnitCommand.Create();
        NewCommand.Type = Type;
        NewCommand.Data = new object[ Data.Length ];
        for ( int i = 0; i < Data.Length; i++ )
            NewCommand.Data[ i ] = Data[ i ];

        return NewCommand;
    }
}
