/*
 * Keeps the current save for the whole game. The first read of Instance builds a persistent
 * object, and its Awake adds the standalone storage and loads the stored block into CurrentSave.
 * When no block is stored, or it fails to decode, CurrentSave is a new SaveData instead.
 * CommitUnsavedChanges encodes CurrentSave and hands it back to the same storage.
 */
using UnityEngine;
using System.IO;

/// <summary>
/// Holds the current save, loaded from and written through the platform's SaveDataManagerImpl (StandaloneSaveDataManager).
/// </summary>
public class SaveDataManager : MonoBehaviour
{
	private static SaveDataManager instance;

	private SaveDataManagerImpl impl;

	public SaveData CurrentSave;

	public static SaveDataManager Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject singleton = new GameObject("_SaveDataManager");
				instance = singleton.AddComponent<SaveDataManager>();
				DontDestroyOnLoad(singleton);
			}
			return instance;
		}
	}

	void Awake()
	{
		impl = gameObject.AddComponent<StandaloneSaveDataManager>();
		// StartCoroutine runs Initialize only up to its first yield, so the load below can start
		// before Initialize has finished.
		StartCoroutine(impl.Initialize());
		impl.LoadDataBlock(block =>
		{
			if (block == null)
			{
				CurrentSave = new SaveData();
				return;
			}
			try
			{
				CurrentSave = SaveData.FromDataBlock(block);
			}
			catch (InvalidDataException e)
			{
				Debug.LogWarning("Save data not valid, starting a new one: " + e.Message);
				// For invalid data, CurrentSave is replaced only once the warning calls its
				// completion.
				impl.ShowInvalidDataBlockWarning(() => { CurrentSave = new SaveData(); });
			}
		});
	}

	/// <summary>
	/// Writes the current save.
	/// </summary>
	public void CommitUnsavedChanges()
	{
		impl.SaveDataBlock(CurrentSave.ToDataBlock(), saved =>
		{
			if (!saved)
			{
				Debug.LogError("Save data not written");
			}
		});
	}
}
