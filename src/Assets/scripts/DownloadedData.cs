/*
 * Holds a zip archive of data files, taken from the save cache or from a download implementation,
 * and serves files from it. A loaded archive waits as incoming until CheckDownloadedData makes it
 * active and reloads tuning data. GetFile falls back to streaming assets.
 */
using UnityEngine;
using System;
using System.IO;
using System.Security.Cryptography;
using Ionic.Zip;

public class DownloadedData : MonoBehaviour {

	private DownloadedDataImpl impl;
	
	private ZipFile downloadedData;
	private ZipFile incomingDownloadedData;
	private static DownloadedData instance;
	/// <summary>
	/// Created on first access and kept across scene loads.
	/// </summary>
	public static DownloadedData Instance
	{
		get
		{
			if(instance == null) {
				GameObject singleton = new GameObject("_DownloadedData");
				instance = singleton.AddComponent<DownloadedData>();
				DontDestroyOnLoad(singleton);
			}
			return instance;
		}
	}

	void Awake()
	{
		impl = gameObject.AddComponent<StandaloneDownloadedData>();
	}

	void LoadBytes(byte[] bytes, string source)
	{
		try {
			// Compute md5 checksum
			MD5 md5 = new MD5CryptoServiceProvider();
			byte[] md5bytes = md5.ComputeHash(bytes);

			// If parsing throws, the bytes are never stored in the save, so only readable archives
			// get cached.
			incomingDownloadedData = ZipFile.Read(new MemoryStream(bytes));
			SaveDataManager.Instance.CurrentSave.DownloadedData = bytes;
		} catch(Exception e) {
			Debug.LogException(e);
		}
	}

	public void PreLoad()
	{
		SaveData saveData = SaveDataManager.Instance.CurrentSave;
		if(saveData.DownloadedData != null) {
			LoadBytes(saveData.DownloadedData, "cached data");
		}
	}

	public void Initialize()
	{
		if(impl != null) {
			SaveData sd = SaveDataManager.Instance.CurrentSave;
			ulong since = sd.GetLong("DownloadedData.TimeStamp", 0);
			impl.DownloadData(since, (bytes, newTimestamp) => {
				if(bytes != null) {
					LoadBytes(bytes, "downloaded data");
					// The timestamp advances only when the save now holds these bytes, which
					// LoadBytes stores only after the zip parses.
					if(sd.DownloadedData == bytes)
						sd.SetLong("DownloadedData.TimeStamp", newTimestamp);
				}
			});
		}
	}

	public void CheckDownloadedData()
	{
		if(incomingDownloadedData != null) {
			downloadedData = incomingDownloadedData;
			incomingDownloadedData = null;
			TuningDataLoader.LoadTuningData();
		}
	}

	public StreamReader GetFile(string path)
	{
		if(downloadedData != null) {
			ZipEntry ze = downloadedData[path];
			if(ze != null) {
				return new StreamReader(ze.OpenReader());
			}
		}
		
		// Used when no archive is active or the archive lacks this entry.
		return new StreamReader(Application.streamingAssetsPath + "/DownloadedData/" + path);
	}
}
