using System;
using System.Collections.Generic;

public class GroupIdentifier {
	public const int UNKNOWN_CLOAKED_SHIP_GROUP_IDENTIFIER = 10;
	public const int NICHE_IMAGE_IDENTIFIERS = 100;
	public const int MAXIMUM_POSSIBLE_DISTINCT_GROUP_IDENTIFIERS = 3110;


	private readonly int PrimaryKey;

	private static int nextPrimaryKey;

	private string FarZoomImageName = string.Empty;

	//Must be the exact same Image object unless it's a unique niche image, that's why it's acceptable to just store a string
	private string NicheImageNameIfUnique = string.Empty;

	private string InvisiblePlanetarySummaryGroup = string.Empty;


	private static List<GroupIdentifier> Instances;


	private GroupIdentifier(ForegroundUnitTypeImmutable UnitImmutable) {
		PrimaryKey = nextPrimaryKey;
		nextPrimaryKey++;

		FarZoomImageName = UnitImmutable.Animator.FarZoomImageName;

		if (UnitImmutable.NicheImageIsUnique && (UnitImmutable.NicheImage != null)) {
			NicheImageNameIfUnique = UnitImmutable.NicheImage.Filename;
		}
		else {
			NicheImageNameIfUnique = string.Empty;
		}

		InvisiblePlanetarySummaryGroup = UnitImmutable.InvisiblePlanetarySummaryGroup;
	}

	/// <summary>
	/// The flag is never read. Only the static constructor may call this, right after the ten
	/// control groups, so the key lands on exactly 10.
	/// </summary>
	private GroupIdentifier(bool IsUnknownCloakedGroup) {
		//Do some extra checks
		if (nextPrimaryKey != UNKNOWN_CLOAKED_SHIP_GROUP_IDENTIFIER) {
			throw new Exception("Unknown Cloaked Ship Group initialized at wrong time");
		}


		PrimaryKey = UNKNOWN_CLOAKED_SHIP_GROUP_IDENTIFIER;
		nextPrimaryKey++;

		FarZoomImageName = string.Empty;
		NicheImageNameIfUnique = string.Empty;
		// Null, not empty, so a unit with an empty far-zoom name and an empty summary group can
		// never match this group by accident.
		InvisiblePlanetarySummaryGroup = null;
	}

	private GroupIdentifier(int ControlGroupNumber) {
		if (nextPrimaryKey > 9) {
			throw new Exception("Control group initialized at wrong time");
		}

		PrimaryKey = ControlGroupNumber;
		nextPrimaryKey++;

		FarZoomImageName = string.Empty;
		NicheImageNameIfUnique = string.Empty;
		// Null here for the same reason, keeping unit lookups out of the fixed control groups.
		InvisiblePlanetarySummaryGroup = null;
	}


	static GroupIdentifier() {
		nextPrimaryKey = 0;

		Instances = new List<GroupIdentifier>();

		//10 Control groups are the first 10, they do not vary
		for (int i = 0; i < GroupIdentifier.UNKNOWN_CLOAKED_SHIP_GROUP_IDENTIFIER; i++) {
			Instances.Add(new GroupIdentifier(i));
		}

		//The unknown cloaked ship group is the 11th (10th in zero-indexed array)
		Instances.Add(new GroupIdentifier(true));
	}


	//This could be made non-static. It returns what the planetary-summary group identifier should be.
	public static int GetGroupIdentifier(ForegroundUnitTypeImmutable UnitImmutable) {
		// The scan is linear and the first match wins, so keys are stable once assigned, and a new
		// combination gets the next number, starting at 11.
		for (int i = 0; i < Instances.Count; i++) {
			if (Instances[i].Matches(UnitImmutable)) {
				return Instances[i].PrimaryKey;
			}
		}

		//Wow, we passed through every Instance and did not find a match, this must be a new group

		Instances.Add(new GroupIdentifier(UnitImmutable));

		return Instances[Instances.Count - 1].PrimaryKey;
	}

	public static int HighestExistingIdentifier {
		get {
			// Keys are handed out densely from 0, so this is also Instances.Count - 1.
			return nextPrimaryKey - 1;
		}
	}


	private bool Matches(ForegroundUnitTypeImmutable UnitImmutable) {
		if (this.FarZoomImageName == UnitImmutable.Animator.FarZoomImageName) {
			// A group with no unique niche image matches only units whose niche image is not
			// unique or is null. Otherwise the filenames must be equal, so shared niche images
			// never split groups.
			if ((this.NicheImageNameIfUnique == string.Empty && (UnitImmutable.NicheImageIsUnique == false || UnitImmutable.NicheImage == null)) || (UnitImmutable.NicheImageIsUnique && UnitImmutable.NicheImage != null && this.NicheImageNameIfUnique == UnitImmutable.NicheImage.Filename)) {
				if (this.InvisiblePlanetarySummaryGroup == UnitImmutable.InvisiblePlanetarySummaryGroup) {
					return true;
				}
			}
		}

		return false;
	}


}
