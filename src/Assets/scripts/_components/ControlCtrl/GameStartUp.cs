using UnityEngine;

/// <summary>
/// What the game does once, before its first scene: save data and options, downloaded, tuning and localized data, trophies, controllers.
/// </summary>
public static class GameStartUp
{
	[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
	static void BeforeFirstScene()
	{
		SaveData saveData = SaveDataManager.Instance.CurrentSave;
		Registry.LoadOptions(saveData);
		SoundUtils.LoadVolumes(saveData);
		Registry.InitVoicePack();

		DownloadedData.Instance.PreLoad();
		DownloadedData.Instance.CheckDownloadedData();
		TuningDataLoader.LoadTuningData();
		LocalizationDataLoader.LoadLocalizationData();
		DownloadedData.Instance.Initialize();

		Trophies.Instance.Initialize();

		GameObject controllers = new GameObject("_ControllerCtrl");
		Object.DontDestroyOnLoad(controllers);
		Registry.controllerCtrl = controllers.AddComponent<ControllerCtrl>();
	}
}
