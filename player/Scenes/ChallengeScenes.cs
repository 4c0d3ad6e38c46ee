// Solo challenges: SelectChallenge and the challenge objects of the Game scene.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the SelectChallenge scene in code and the challenge objects that the Game scene gets; the
/// clips are registered with their lengths and with the events they raise at their end.
/// </summary>
public static class ChallengeScenes
{
	/// <summary>
	/// Same order as RankEnum (S = 0 to F = 6), so (int)rank indexes the rank sprite arrays loaded
	/// with these names.
	/// </summary>
	static readonly string[] Ranks = { "S", "A", "B", "C", "D", "E", "F" };

	public static void Register()
	{
		// The panel's intro clip plays on load (Unity's playAutomatically) and raises its three events at its end.
		Host.RegisterClip("SelectChallengeIntro", 1f, "IntroSoundList", "IntroSoundPanel", "IntroAnimationDidFinish");
		// The debrief clips raise the events that mark the end of the popup's intro and outro.
		Host.RegisterClip("DebriefIntro", 1f, "IntroAnimationDidFinish");
		Host.RegisterClip("DebriefOutro", 0.5f, "OutroAnimationDidFinish");
		// Short clips that raise no events.
		foreach (string clip in new string[] { "EntrySelect", "EntryDeselect", "EntryAppear", "EntryDisappear", "CircleStop", "RankDisappear", "RankAppearBig" })
			Host.RegisterClip(clip, 0.3f);
		Host.RegisterClip("CircleIdle", 1f);

		// SelectChallenge runs when a scene of that name is loaded, building its objects into it.
		Host.RegisterScene("SelectChallenge", SelectChallenge);

		Build.Prefab("Challenge/Beacon", () =>
		{
			GameObject b = Build.Go("Beacon");
			Build.Sprite("beacon", b, art: "Challenge/beacon");
			b.With<Rigidbody2D>();
			return b;
		});
		// A bare sprite at the root, with its art loaded from "summonFx".
		Build.Prefab("UI/summonFx", () => Build.Sprite("summonFx", null).gameObject);
	}

	static void SelectChallenge()
	{
		// SceneBasics comes first, so the input manager, camera and ratio fit exist before the
		// panel.
		Build.SceneBasics();
		GameObject panel = Build.Go("SelectChallengePanel");
		Animation intro = panel.With<Animation>();
		intro.Play("SelectChallengeIntro");

		GameObject list = Build.Go("entries", panel, -6f, 0f);
		// Seven entries, 1.2 apart downward from y 3.6: entry 1 at 3.6, entry 7 at 3.6 − 6 × 1.2 =
		// −3.6, all under the list at x −6.
		SelectChallengeEntry[] entries = new SelectChallengeEntry[7];
		for (int i = 0; i < entries.Length; i++)
			entries[i] = Entry("SelectChallengeEntry" + (i + 1), list, 3.6f - i * 1.2f);

		// The popup is built at the scene root before the panel's setup runs, so the lambda can
		// hand it to debriefPopup.
		DebriefPopup debrief = Debrief();
		panel.With<SelectChallengePanelCtrl>(p =>
		{
			p.entries = new List<SelectChallengeEntry>(entries);
			// The template entry is built through Host.BuildOutsideScene rather than under the
			// list, so the field holds it as an inspector would hold a prefab.
			p.challengeEntryPrefab = Host.BuildOutsideScene(() => Entry("SelectChallengeEntry", null, 0f).gameObject).GetComponent<SelectChallengeEntry>();
			// thumbnail (y 4) and thumbnailMax (y −4) both sit under the list at x −2.
			p.thumbnail = Build.Sprite("thumbnail", list, -2f, 4f).transform;
			p.thumbnailMax = Build.Go("thumbnailMax", list, -2f, -4f).transform;
			p.shipCircle = Build.Sprite("shipCircle", panel, 5f, 2f).gameObject;
			p.shipCircle.With<Animation>();
			p.shipRespawnPoint = Build.Go("shipRespawnPoint", p.shipCircle);
			p.shipUnknown = Build.Sprite("shipUnknown", p.shipCircle).gameObject;
			p.imageLocker = Build.Sprite("imageLocker", panel, 2f, -2f).gameObject;
			p.typeSlot = Build.Sprite("typeSlot", panel, 1f, 4f);
			p.typeIcon = Build.Sprite("typeIcon", panel, 1f, 4f);
			p.typeText = Build.Text("typeText", panel, "", 2f, 4f);
			p.challengeIndex = Build.Text("challengeIndex", panel, "", 1f, 3f);
			p.challengeTitle = Build.Text("challengeTitle", panel, "", 3f, 3f);
			p.shipConfiguration = Build.Text("shipConfiguration", panel, "", 2f, 0f);
			p.location = Build.Text("location", panel, "", 2f, -1f);
			p.rankIcon = Build.Sprite("rankIcon", panel, 7f, -1f);
			p.rankIcon.gameObject.With<Animation>();
			p.completionTime = Build.Text("completionTime", panel, "", 7f, -2f);
			p.completionTime.gameObject.With<Animation>();
			p.challengeBrief = Build.Go("challengeBrief", panel, 2f, -3f).With<TextMeshWrap>();
			p.challengeIcon = Build.Sprite("challengeIcon", panel, 2f, -2f);
			p.grid = Build.Sprite("grid", panel, 2f, -2f).gameObject;
			// One sprite per ChallengeType name, in the order Enum.GetNames returns them.
			p.typeSprites = Sprites("challenges/type_", Enum.GetNames(typeof(SoloModeChallengeData.ChallengeType)));
			p.bigRankSprites = Sprites("challenges/rankBig_", Ranks);
			p.smallRankSprites = Sprites("challenges/rankSmall_", Ranks);
			p.debriefPopup = debrief;
		});
	}

	static Sprite[] Sprites(string path, string[] names)
	{
		// Resources.Load gives null for a path with no asset, so that slot of the array stays
		// null.
		return Array.ConvertAll(names, n => Resources.Load<Sprite>(path + n));
	}

	// The entry of the challenge list (the scene's entries and the prefab SelectChallengeEntry).
	static SelectChallengeEntry Entry(string name, GameObject parent, float y)
	{
		// Shared by the seven scene entries and the template; its norm, selected and disabled
		// sprites sit on top of each other at the entry's origin.
		GameObject e = Build.Go(name, parent, 0f, y);
		e.With<Animation>();
		return e.With<SelectChallengeEntry>(s =>
		{
			s.norm = Build.Sprite("norm", e).gameObject;
			s.selected = Build.Sprite("selected", e).gameObject;
			s.disabled = Build.Sprite("disabled", e).gameObject;
			s.locker = Build.Sprite("locker", e, 3f, 0f).gameObject;
			s.indexLabel = Build.Text("indexLabel", e, "", -2f, 0f);
			s.titleLabel = Build.Text("titleLabel", e, "", 0f, 0f);
			s.type = Build.Sprite("type", e, 2f, 0f);
			s.rankIcon = Build.Sprite("rankIcon", e, 3f, 0f);
		});
	}

	static DebriefPopup Debrief()
	{
		// A root object of its own, not a child of the panel.
		GameObject d = Build.Go("DebriefPopup", (Transform)null, 0f, 0f);
		d.With<Animation>();
		return d.With<DebriefPopup>(p =>
		{
			p.typeSlot = Build.Sprite("typeSlot", d, -4f, 4f);
			p.typeIcon = Build.Sprite("typeIcon", d, -4f, 4f);
			p.indexLabel = Build.Text("indexLabel", d, "", -3f, 4f);
			p.title = Build.Text("title", d, "", 0f, 4f);
			p.rankIcon = Build.Sprite("rankIcon", d, -3f, 2f);
			p.newRank = Build.Text("newRank", d, "NEW RANK", -3f, 1f).gameObject;
			p.time = Build.Text("time", d, "", 0f, 2f);
			p.newTime = Build.Text("newTime", d, "NEW TIME", 0f, 1f).gameObject;
			p.shipCircle = Build.Sprite("shipCircle", d, 4f, 2f).gameObject;
			p.shipRespawn = Build.Go("shipRespawn", p.shipCircle).transform;
			p.cannonRespawn = Build.Go("cannonRespawn", p.shipCircle).transform;
			p.unlockedTech = Build.Text("unlockedTech", d, "", 4f, 0f);
			p.rankSprites = Sprites("challenges/rankBig_", Ranks);
			p.unlockedChallenge = new DebriefUnlockedChallenge[2];
			for (int i = 0; i < 2; i++)
			{
				// Two unlocked-challenge slots, at y −1 and −2.5.
				GameObject u = Build.Go("unlockedChallenge" + (i + 1), d, -2f, -1f - i * 1.5f);
				p.unlockedChallenge[i] = u.With<DebriefUnlockedChallenge>(c =>
				{
					c.indexLabel = Build.Text("indexLabel", u, "", -1f, 0f);
					c.titleLabel = Build.Text("titleLabel", u, "", 1f, 0f);
					c.typeIcon = Build.Sprite("typeIcon", u, -2f, 0f);
				});
			}
		});
	}

	// The challenge objects of the Game scene: ChallengeSetup on the GameSetup object, "ComWin" and the rest.
	public static void AddToGame(GameObject gameSetup)
	{
		gameSetup.With<ChallengeSetup>();
		GameObject com = Build.Go("ComWin", (Transform)null, 0f, 4f);
		com.With<ComWinCtrl>(c =>
		{
			// The labels are children of window, so deactivating the window hides them too.
			c.window = Build.Sprite("window", com).gameObject;
			c.actorLabel = Build.Text("actor", c.window, "", -6f, 0f);
			c.textLabel = Build.Text("text", c.window, "", 0f, 0f);
		});
	}
}
