using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The solo challenges, in order (Resources/SoloModeChallengeData). A challenge's rank and best time are kept in the save data.
/// </summary>
public class SoloModeChallengeData : ScriptableObject
{
	public enum ChallengeType
	{
		Accuracy,
		Attack,
		Defense,
		Maneuver,
		Technique
	}

	[Serializable]
	public class Challenge
	{
		public int index;
		public string fileName;
		// the challenge's config: ChallengeData/<config>.xml under DownloadedData (ChallengeDataLoader)
		public string config;
		public ChallengeType type;
		public Sprite image;
		public Vector2 scales = Vector2.one;
		public Structures.LocationEnum location;
		public Structures.SectorEnum sector = Structures.SectorEnum.Alpha;
		public Structures.MapSizeEnum mapSize = Structures.MapSizeEnum.Average;
		public Structures.ShipHulls hullType;
		public Structures.ShipCannons cannonType;
		public bool thrustAvailable = true;
		public bool turboAvailable = true;
		public bool shieldAvailable = true;
		public bool basicShotAvailable = true;
		public bool specialShotAvailable = true;
		// the time of rank S, in seconds
		public float bestTime;
		public Structures.ShipHulls shipUnlocked = Structures.ShipHulls.None;
		public Structures.ShipCannons weaponUnlocked = Structures.ShipCannons.None;

		public string IndexLabel
		{
			get { return index.ToString("00"); }
		}

		public RankEnum Rank
		{
			get { return RankOf(index); }
			set { SaveDataManager.Instance.CurrentSave.SetInt(RankKey(index), (int)value); }
		}

		// The best time in seconds, kept in hundredths; float.MaxValue until the challenge is completed.
		public float CompletionTime
		{
			get
			{
				int hundredths = SaveDataManager.Instance.CurrentSave.GetInt(string.Format("Challenge.{0}.CompletionTime", index), -1);
				return hundredths < 0 ? float.MaxValue : hundredths / 100f;
			}
			set
			{
				SaveDataManager.Instance.CurrentSave.SetInt(string.Format("Challenge.{0}.CompletionTime", index), Mathf.RoundToInt(value * 100));
			}
		}

		// The first challenge is always open, every other one once one of the two before it is passed (a rank better than F):
		// a result unlocks up to the next two challenges (SelectChallengePanelCtrl.ShowDebrief, DebriefPopup).
		public bool Available
		{
			get { return index == 0 || RankOf(index - 1) < RankEnum.F || (index > 1 && RankOf(index - 2) < RankEnum.F); }
		}

		static string RankKey(int challengeIndex)
		{
			return string.Format("Challenge.{0}.Rank", challengeIndex);
		}

		static RankEnum RankOf(int challengeIndex)
		{
			return (RankEnum)SaveDataManager.Instance.CurrentSave.GetInt(RankKey(challengeIndex), (int)RankEnum.None);
		}
	}

	public List<Challenge> challenges;
}
