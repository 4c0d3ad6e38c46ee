/*
 * Turns game enum values into menu text through extension methods, so callers write value.Name(),
 * value.Description() or value.UnlockText(). Most of them switch on the value and return
 * LocalizationDataLoader.GetLocalizatedKey for a fixed key, and the hull and cannon names and
 * descriptions also pass that text through Capitalize(). The two UnlockText methods return fixed
 * English strings instead. Values with no case fall to a default that returns the enum identifier
 * or an empty string, logging a Debug warning for actors, locations, hulls, cannons and voice
 * packs. The methods share no state and need no call order.
 */
using System;
using UnityEngine;
using Rewired;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Every method is a static extension on an enum, so a new enum member gets its own text only once
/// a case is added here; until then it takes the default branch of each method.
/// </summary>
public static class StructuresExtensions
{
    /// <summary>
    /// Maps the five challenge types to CHALLENGMENU keys; for example ChallengeType.Defense
    /// returns whatever GetLocalizatedKey gives for "CHALLENGMENU_DEFENSE".
    /// </summary>
    public static string Name(this SoloModeChallengeData.ChallengeType challengeType)
    {
        // The switch compares the enum value directly, so an integer cast to the enum that matches
        // no named member also lands in the default branch, here and in every other method.
        switch (challengeType)
        {
            case SoloModeChallengeData.ChallengeType.Accuracy:
                return LocalizationDataLoader.GetLocalizatedKey("CHALLENGMENU_ACCURACY");
            case SoloModeChallengeData.ChallengeType.Attack:
                return LocalizationDataLoader.GetLocalizatedKey("CHALLENGMENU_ATTACK");
            case SoloModeChallengeData.ChallengeType.Defense:
                return LocalizationDataLoader.GetLocalizatedKey("CHALLENGMENU_DEFENSE");
            case SoloModeChallengeData.ChallengeType.Maneuver:
                return LocalizationDataLoader.GetLocalizatedKey("CHALLENGMENU_MANEUVER");
            case SoloModeChallengeData.ChallengeType.Technique:
                return LocalizationDataLoader.GetLocalizatedKey("CHALLENGMENU_TECHNIQUE");
            // An unmapped challenge type returns its raw enum identifier from ToString(), with no
            // warning logged, so the gap shows only as untranslated text in the menu.
            default:
                {
                    return challengeType.ToString();
                }
        }
    }

    /// <summary>
    /// Maps the Alpha, Beta and Gamma sectors to MAPMENU keys; any other sector shows its enum
    /// identifier, again without a warning.
    /// </summary>
    public static string Name(this Structures.SectorEnum sector)
    {
        switch (sector)
        {
            case Structures.SectorEnum.Alpha:
                return LocalizationDataLoader.GetLocalizatedKey("MAPMENU_ALPHA");
            case Structures.SectorEnum.Beta:
                return LocalizationDataLoader.GetLocalizatedKey("MAPMENU_BETA");
            case Structures.SectorEnum.Gamma:
                return LocalizationDataLoader.GetLocalizatedKey("MAPMENU_GAMMA");
            default:
                {
                    return sector.ToString();
                }
        }
    }

    /// <summary>
    /// Map sizes Tiny, Average and Huge read MAPMENU keys; other sizes fall back to ToString()
    /// silently.
    /// </summary>
    public static string Name(this Structures.MapSizeEnum size)
    {
        switch (size)
        {
            case Structures.MapSizeEnum.Tiny:
                return LocalizationDataLoader.GetLocalizatedKey("MAPMENU_TINY");
            case Structures.MapSizeEnum.Average:
                return LocalizationDataLoader.GetLocalizatedKey("MAPMENU_AVERAGE");
            case Structures.MapSizeEnum.Huge:
                return LocalizationDataLoader.GetLocalizatedKey("MAPMENU_HUGE");
            default:
                {
                    return size.ToString();
                }
        }
    }

    /// <summary>
    /// Five difficulty values map to only three keys: Easy and Medium have their own text, while
    /// Hard, Pro and Hardcore all return the MAPMENU_HARD text, so the returned string alone cannot
    /// tell those three apart.
    /// </summary>
    public static string Name(this Structures.DifficultyEnum difficult)
    {
        switch (difficult)
        {
            case Structures.DifficultyEnum.Easy:
                return LocalizationDataLoader.GetLocalizatedKey("MAPMENU_EASY");
            case Structures.DifficultyEnum.Medium:
                return LocalizationDataLoader.GetLocalizatedKey("MAPMENU_MEDIUM");
            case Structures.DifficultyEnum.Hard:
                return LocalizationDataLoader.GetLocalizatedKey("MAPMENU_HARD");
            //Pro Hardcore will be shown the same as hard in the singleplayer section
            case Structures.DifficultyEnum.Pro:
                return LocalizationDataLoader.GetLocalizatedKey("MAPMENU_HARD");
            case Structures.DifficultyEnum.Hardcore:
                return LocalizationDataLoader.GetLocalizatedKey("MAPMENU_HARD");
            // Any other difficulty returns its enum identifier without logging.
            default:
                {
                    return difficult.ToString();
                }
        }
    }

    /// <summary>
    /// Hazard keys do not always repeat the enum name: IndestructableAsteroids reads
    /// MAPMENU_MINERALASTEROIDS, ExplodingAsteroids reads MAPMENU_EXPLOSIVEASTEROIDS and Nest reads
    /// MAPMENU_ALIENNESTS, so search by key, not by member name, when editing the texts.
    /// </summary>
    public static string Name(this Structures.HazardEnum hazard)
    {
        switch (hazard)
        {
            case Structures.HazardEnum.Aliens:
                return LocalizationDataLoader.GetLocalizatedKey("MAPMENU_ALIENS");
            case Structures.HazardEnum.Asteroids:
                return LocalizationDataLoader.GetLocalizatedKey("MAPMENU_ASTEROIDS");
            case Structures.HazardEnum.BlackHole:
                return LocalizationDataLoader.GetLocalizatedKey("MAPMENU_BLACKHOLE");
            case Structures.HazardEnum.ExplodingAsteroids:
                return LocalizationDataLoader.GetLocalizatedKey("MAPMENU_EXPLOSIVEASTEROIDS");
            case Structures.HazardEnum.IndestructableAsteroids:
                return LocalizationDataLoader.GetLocalizatedKey("MAPMENU_MINERALASTEROIDS");
            case Structures.HazardEnum.Nest:
                return LocalizationDataLoader.GetLocalizatedKey("MAPMENU_ALIENNESTS");
            case Structures.HazardEnum.ShipWreck:
                return LocalizationDataLoader.GetLocalizatedKey("MAPMENU_SHIPWRECK");
            case Structures.HazardEnum.SolarWind:
                return LocalizationDataLoader.GetLocalizatedKey("MAPMENU_SOLARWIND");
            default:
                {
                    return hazard.ToString();
                }
        }
    }

    /// <summary>
    /// Uses the same base keys as the hazard Name method with a _DESCRIPTION suffix, so a hazard
    /// added there needs a matching case here and a key with that suffix.
    /// </summary>
    public static string Description(this Structures.HazardEnum hazard)
    {
        switch (hazard)
        {
            case Structures.HazardEnum.Aliens:
                return LocalizationDataLoader.GetLocalizatedKey("MAPMENU_ALIENS_DESCRIPTION");
            case Structures.HazardEnum.Asteroids:
                return LocalizationDataLoader.GetLocalizatedKey("MAPMENU_ASTEROIDS_DESCRIPTION");
            case Structures.HazardEnum.BlackHole:
                return LocalizationDataLoader.GetLocalizatedKey("MAPMENU_BLACKHOLE_DESCRIPTION");
            case Structures.HazardEnum.ExplodingAsteroids:
                return LocalizationDataLoader.GetLocalizatedKey("MAPMENU_EXPLOSIVEASTEROIDS_DESCRIPTION");
            case Structures.HazardEnum.IndestructableAsteroids:
                return LocalizationDataLoader.GetLocalizatedKey("MAPMENU_MINERALASTEROIDS_DESCRIPTION");
            case Structures.HazardEnum.Nest:
                return LocalizationDataLoader.GetLocalizatedKey("MAPMENU_ALIENNESTS_DESCRIPTION");
            case Structures.HazardEnum.ShipWreck:
                return LocalizationDataLoader.GetLocalizatedKey("MAPMENU_SHIPWRECK_DESCRIPTION");
            case Structures.HazardEnum.SolarWind:
                return LocalizationDataLoader.GetLocalizatedKey("MAPMENU_SOLARWIND_DESCRIPTION");
            // Unlike the hull and cannon descriptions, an unmapped hazard returns its identifier
            // rather than an empty string, so its name and description show the same text.
            default:
                {
                    return hazard.ToString();
                }
        }
    }

    /// <summary>
    /// Maps the four actors JD, Brogi, Lord and Umbi to CHALLENGMENU keys, e.g. Lord returns the
    /// text for "CHALLENGMENU_GENERAL".
    /// </summary>
    public static string Name(this ActorEnum actor)
    {
        switch (actor)
        {
            case ActorEnum.JD:
                return LocalizationDataLoader.GetLocalizatedKey("CHALLENGMENU_ADMIRAL");
            case ActorEnum.Brogi:
                return LocalizationDataLoader.GetLocalizatedKey("CHALLENGMENU_COMMODORE");
            case ActorEnum.Lord:
                return LocalizationDataLoader.GetLocalizatedKey("CHALLENGMENU_GENERAL");
            case ActorEnum.Umbi:
                return LocalizationDataLoader.GetLocalizatedKey("CHALLENGMENU_MARSHAL");

            // Other actor values log a warning and return the enum identifier, so a missing case
            // shows in the console as well as on screen.
            default:
                Debug.LogWarning("Called Name() for invalid ActorEnum");
                return actor.ToString();
        }
    }

    /// <summary>
    /// Nine locations are mapped; all use MAPMENU keys except TrainingArea, which reads
    /// CHALLENGMENU_TRAININGAREA.
    /// </summary>
    public static string Name(this Structures.LocationEnum location)
    {
        switch (location)
        {
            case Structures.LocationEnum.GalaxyCore:
                return LocalizationDataLoader.GetLocalizatedKey("MAPMENU_GALAXYCORE");
            case Structures.LocationEnum.LeonisPrime:
                return LocalizationDataLoader.GetLocalizatedKey("MAPMENU_LEONISPRIME");
            // Several location keys are spelled differently from their enum members, e.g.
            // LuthienVII reads MAPMENU_LUTHINVII and VishakaSystem reads MAPMENU_VHISAKA, so copy
            // keys exactly rather than deriving them from the member name.
            case Structures.LocationEnum.LuthienVII:
                return LocalizationDataLoader.GetLocalizatedKey("MAPMENU_LUTHINVII");
            case Structures.LocationEnum.NebulaChimerea:
                return LocalizationDataLoader.GetLocalizatedKey("MAPMENU_NEBULACHIMEREA");
            case Structures.LocationEnum.StectorG62:
                return LocalizationDataLoader.GetLocalizatedKey("MAPMENU_SECTORG62");
            case Structures.LocationEnum.TrainingArea:
                return LocalizationDataLoader.GetLocalizatedKey("CHALLENGMENU_TRAININGAREA");
            case Structures.LocationEnum.UrobosSerpentis:
                return LocalizationDataLoader.GetLocalizatedKey("MAPMENU_UROBOROS");
            case Structures.LocationEnum.UrukBelt:
                return LocalizationDataLoader.GetLocalizatedKey("MAPMENU_URUKBELT");
            case Structures.LocationEnum.VishakaSystem:
                return LocalizationDataLoader.GetLocalizatedKey("MAPMENU_VHISAKA");
            
            // Unmapped locations log a warning and fall back to the enum identifier.
            default:
                Debug.LogWarning("Called Name() for invalid location");
			    return location.ToString();
        }
    }


    /* Ships-related Stuff */
	public static string Name(this Structures.ShipHulls shipHull)
	{
		// Thirteen hulls are mapped, and several key names differ from the enum member, e.g. Mage
		// reads GAMEMENU_SHIP_CYPHER and Tank reads GAMEMENU_SHIP_JUGGERNAUT.
		switch(shipHull){
			case Structures.ShipHulls.Mage:
                // The localized text goes through Capitalize() before it is returned, a step the
                // map, challenge, actor and voice-pack lookups do not take.
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_SHIP_CYPHER").Capitalize();
			case Structures.ShipHulls.Paladin:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_SHIP_MONOLITH").Capitalize();
			case Structures.ShipHulls.Runner:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_SHIP_PULSAR").Capitalize();
			case Structures.ShipHulls.Tank:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_SHIP_JUGGERNAUT").Capitalize();
			case Structures.ShipHulls.Thief:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_SHIP_STRIKER").Capitalize();
            case Structures.ShipHulls.Grinder:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_SHIP_GRINDER").Capitalize();
            case Structures.ShipHulls.Lancer:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_SHIP_VIGILANT").Capitalize();
            case Structures.ShipHulls.Leviathan:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_SHIP_LEVIATHAN").Capitalize();
            case Structures.ShipHulls.Bio:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_SHIP_NARGOON").Capitalize();
            case Structures.ShipHulls.Proto:
                // The Proto key contains a hyphen, GAMEMENU_SHIP_PROTO-C, and is looked up with
                // that exact spelling.
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_SHIP_PROTO-C").Capitalize();
            case Structures.ShipHulls.Goliath:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_SHIP_GOLIATH").Capitalize();
            case Structures.ShipHulls.Monarch:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_SHIP_MONARCH").Capitalize();
            case Structures.ShipHulls.Omnilith:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_SHIP_OMNILITH").Capitalize();
			// An unmapped hull logs a warning and shows its enum identifier.
			default:
				Debug.LogWarning("Called Name() for invalid shipHull");
				return shipHull.ToString();
		}
	}


	/// <summary>
	/// Uses the same thirteen base keys as the hull Name method plus _DESCRIPTION, also
	/// capitalized.
	/// </summary>
	public static string Description(this Structures.ShipHulls shipHull)
	{
		switch(shipHull){
			case Structures.ShipHulls.Mage:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_SHIP_CYPHER_DESCRIPTION").Capitalize();
			case Structures.ShipHulls.Paladin:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_SHIP_MONOLITH_DESCRIPTION").Capitalize();
			case Structures.ShipHulls.Runner:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_SHIP_PULSAR_DESCRIPTION").Capitalize();
			case Structures.ShipHulls.Tank:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_SHIP_JUGGERNAUT_DESCRIPTION").Capitalize();
			case Structures.ShipHulls.Thief:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_SHIP_STRIKER_DESCRIPTION").Capitalize();
            case Structures.ShipHulls.Grinder:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_SHIP_GRINDER_DESCRIPTION").Capitalize();
            case Structures.ShipHulls.Lancer:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_SHIP_VIGILANT_DESCRIPTION").Capitalize();
            case Structures.ShipHulls.Leviathan:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_SHIP_LEVIATHAN_DESCRIPTION").Capitalize();
            case Structures.ShipHulls.Bio:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_SHIP_NARGOON_DESCRIPTION").Capitalize();
            case Structures.ShipHulls.Proto:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_SHIP_PROTO-C_DESCRIPTION").Capitalize();
            case Structures.ShipHulls.Goliath:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_SHIP_GOLIATH_DESCRIPTION").Capitalize();
            case Structures.ShipHulls.Monarch:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_SHIP_MONARCH_DESCRIPTION").Capitalize();
            case Structures.ShipHulls.Omnilith:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_SHIP_OMNILITH_DESCRIPTION").Capitalize();
			
			// Here the fallback is String.Empty rather than the identifier, so a caller gets a
			// blank description plus a console warning for an unmapped hull.
			default:
				Debug.LogWarning("Called Description() for invalid shipHull");
				return String.Empty;
		}
	}
    

    /// <summary>
    /// Returns fixed English text, not a localized key, naming the challenge that unlocks a hull;
    /// only Grinder, Lancer, Leviathan, Bio, Proto and Goliath have a message.
    /// </summary>
    public static string UnlockText(this Structures.ShipHulls shipHull)
    {
        switch (shipHull)
        {
            case Structures.ShipHulls.Grinder:
                // The challenge number exists only inside this text; nothing in this method reads
                // it from challenge data.
                return "Complete challenge 20 to unlock";
            case Structures.ShipHulls.Lancer:
                return "Complete challenge 12 to unlock";
            case Structures.ShipHulls.Leviathan:
                return "Complete challenge 10 to unlock";
            case Structures.ShipHulls.Bio:
                return "Complete challenge 21 to unlock";
            case Structures.ShipHulls.Proto:
                return "Complete challenge 18 to unlock";
            case Structures.ShipHulls.Goliath:
                return "Complete challenge 13 to unlock";
            // Mage, Paladin, Runner, Tank, Thief, Monarch, Omnilith and any other hull reach this
            // branch, logging a warning and returning an empty string.
            default:
                {
                    Debug.LogWarning("Called UnlockText() for invalid shipHull");
                    return String.Empty;
                }
        }
    }
    
    /// <summary>
    /// Six cannons name an unlocking challenge in fixed English text, and PeaGun gets its own
    /// placeholder answer.
    /// </summary>
    public static string UnlockText(this Structures.ShipCannons cannon)
    {

        switch(cannon)
        {
            case Structures.ShipCannons.GravityGun:
                return "Complete challenge 19 to unlock";
            case Structures.ShipCannons.LightSaber:
                return "Complete challenge 16 to unlock";
            case Structures.ShipCannons.Tesla:
                return "Complete challenge 14 to unlock";
            case Structures.ShipCannons.Swarm:
                return "Complete challenge 11 to unlock";
            case Structures.ShipCannons.Flamer:
                // Challenge numbers under ten carry a leading zero here, as 08 and 06.
                return "Complete challenge 08 to unlock";
            case Structures.ShipCannons.Hydra:
                return "Complete challenge 06 to unlock";
            case Structures.ShipCannons.PeaGun:
                // PeaGun returns the literal "???" instead of a challenge message, without a
                // warning.
                return "???";
            // Other cannons log a warning and, unlike the hull version, return the enum identifier
            // rather than an empty string.
            default:
                Debug.LogWarning("Called UnlockText() for invalid shipCannon");
                return cannon.ToString();
        }
    }

    /// <summary>
    /// Sixteen cannon values are mapped, including None, which reads CHALLENGMENU_NOWEAPON rather
    /// than a GAMEMENU_WEAPON key; as with hull names, the result is capitalized.
    /// </summary>
    public static string Name(this Structures.ShipCannons cannon)
    {

        switch(cannon){			
			case Structures.ShipCannons.GravityGun:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_WEAPON_QUANTICSLINGER").Capitalize();
			case Structures.ShipCannons.GuidedMissile:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_WEAPON_CRUISER").Capitalize();
			case Structures.ShipCannons.LightSaber:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_WEAPON_PLASMASWORD").Capitalize();
			case Structures.ShipCannons.Shotgun:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_WEAPON_DUSTER").Capitalize();
			case Structures.ShipCannons.Sniper:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_WEAPON_MASSDRIVER").Capitalize();
			case Structures.ShipCannons.Vulcan:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_WEAPON_IONVULCAN").Capitalize();
            case Structures.ShipCannons.Tesla:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_WEAPON_TESLASPIKE").Capitalize();
            case Structures.ShipCannons.Laser:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_WEAPON_PHOTONFLUX").Capitalize();
            case Structures.ShipCannons.Swarm:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_WEAPON_STINGERSWARM").Capitalize();
            case Structures.ShipCannons.Flamer:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_WEAPON_COSMICSPREADER").Capitalize();
            case Structures.ShipCannons.Hydra:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_WEAPON_HYDRACANNON").Capitalize();
            case Structures.ShipCannons.PeaGun:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_WEAPON_PEAGUN").Capitalize();
            // Only GravityGun, LightSaber, Tesla, Swarm, Flamer, Hydra and PeaGun appear in
            // UnlockText, so the other cannons mapped here reach its warning branch.
            case Structures.ShipCannons.Deployer:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_WEAPON_MAGNUSDEPLOYER").Capitalize();
            case Structures.ShipCannons.HarmRifle:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_WEAPON_HARMRIFLE").Capitalize();
            case Structures.ShipCannons.Javelin:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_WEAPON_DELTAJAVELIN").Capitalize();
            case Structures.ShipCannons.None:
                return LocalizationDataLoader.GetLocalizatedKey("CHALLENGMENU_NOWEAPON").Capitalize();
			// Unmapped cannons log a warning and return the enum identifier.
			default:
				Debug.LogWarning("Called Name() for invalid shipCannon");
				return cannon.ToString();
		}
	}

	/// <summary>
	/// Covers the same fifteen weapons as Name with a _DESCRIPTION suffix, but has no case for
	/// None.
	/// </summary>
	public static string Description(this Structures.ShipCannons cannon)
	{
		switch(cannon){
			
			case Structures.ShipCannons.GravityGun:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_WEAPON_QUANTICSLINGER_DESCRIPTION").Capitalize();
			case Structures.ShipCannons.GuidedMissile:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_WEAPON_CRUISER_DESCRIPTION").Capitalize();
			case Structures.ShipCannons.LightSaber:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_WEAPON_PLASMASWORD_DESCRIPTION").Capitalize();
			case Structures.ShipCannons.Shotgun:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_WEAPON_DUSTER_DESCRIPTION").Capitalize();
			case Structures.ShipCannons.Sniper:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_WEAPON_MASSDRIVER_DESCRIPTION").Capitalize();
			case Structures.ShipCannons.Vulcan:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_WEAPON_IONVULCAN_DESCRIPTION").Capitalize();
            case Structures.ShipCannons.Tesla:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_WEAPON_TESLASPIKE_DESCRIPTION").Capitalize();
            case Structures.ShipCannons.Laser:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_WEAPON_PHOTONFLUX_DESCRIPTION").Capitalize();
            case Structures.ShipCannons.Swarm:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_WEAPON_STINGERSWARM_DESCRIPTION").Capitalize();
            case Structures.ShipCannons.Flamer:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_WEAPON_COSMICSPREADER_DESCRIPTION").Capitalize();
            case Structures.ShipCannons.Hydra:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_WEAPON_HYDRACANNON_DESCRIPTION").Capitalize();
            case Structures.ShipCannons.PeaGun:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_WEAPON_PEAGUN_DESCRIPTION").Capitalize();
            case Structures.ShipCannons.Deployer:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_WEAPON_MAGNUSDEPLOYER_DESCRIPTION").Capitalize();
            case Structures.ShipCannons.HarmRifle:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_WEAPON_HARMRIFLE_DESCRIPTION").Capitalize();
            case Structures.ShipCannons.Javelin:
                return LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_WEAPON_DELTAJAVELIN_DESCRIPTION").Capitalize();
            
			// ShipCannons.None, like any unmapped cannon, therefore logs a warning here and
			// returns an empty string.
			default:
				Debug.LogWarning("Called Description() for invalid shipCannon");
				return String.Empty;
		}
	}


	/// <summary>
	/// Maps eight voice packs to numbered OPTIONSMENU_VOICEPACK_OPTION keys from 2 to 9, and the
	/// case order does not follow the numbers, e.g. IronWoman reads option 2 and Deamon option 9;
	/// the text is not capitalized.
	/// </summary>
	public static string Name(this Structures.VoicePack voice)
	{
		switch(voice){
			case Structures.VoicePack.Chinese:
                return LocalizationDataLoader.GetLocalizatedKey("OPTIONSMENU_VOICEPACK_OPTION_8");
			case Structures.VoicePack.Deamon:
                return LocalizationDataLoader.GetLocalizatedKey("OPTIONSMENU_VOICEPACK_OPTION_9");
			case Structures.VoicePack.EnglishLord:
                return LocalizationDataLoader.GetLocalizatedKey("OPTIONSMENU_VOICEPACK_OPTION_7");
			case Structures.VoicePack.Indian:
                return LocalizationDataLoader.GetLocalizatedKey("OPTIONSMENU_VOICEPACK_OPTION_6");
			case Structures.VoicePack.IronWoman:
                return LocalizationDataLoader.GetLocalizatedKey("OPTIONSMENU_VOICEPACK_OPTION_2");
			case Structures.VoicePack.Pirates:
                return LocalizationDataLoader.GetLocalizatedKey("OPTIONSMENU_VOICEPACK_OPTION_5");
			case Structures.VoicePack.Samurai:
                return LocalizationDataLoader.GetLocalizatedKey("OPTIONSMENU_VOICEPACK_OPTION_3");
			case Structures.VoicePack.Scientist:
                return LocalizationDataLoader.GetLocalizatedKey("OPTIONSMENU_VOICEPACK_OPTION_4");

            // An unmapped voice pack logs a warning and returns its enum identifier.
            default:
				Debug.LogWarning("Called Name() for invalid VoicePack");
				return voice.ToString();
		}
	}
}
