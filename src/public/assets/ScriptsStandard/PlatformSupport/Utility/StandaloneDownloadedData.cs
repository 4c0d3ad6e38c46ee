using System.Collections;
using System;
using UnityEngine;

public class StandaloneDownloadedData : MonoBehaviour, DownloadedDataImpl {
    private string url = "http://downloads.example/gametest/iswb_config/test_config.zip";
    private Action<byte[], ulong> onCompletionCallback; //  called when the Coroutine finished and config data has been loaded

    public void DownloadData(ulong timestamp, Action<byte[], ulong> completion) {
        onCompletionCallback = completion;

        Debug.Log("[DOWNLOAD] Start downloading config from [" + url + "]");
        StartCoroutine(DownloadDataFromWWW());
    }

    // handles downloading config.zip from the provied url
    IEnumerator DownloadDataFromWWW() {

            WWW www = new WWW(url);
				yield return www;

				//DLC is downloaded as the Zip archive
				if (string.IsNullOrEmpty(www.error))
				{
					Debug.Log ("[DOWNLOAD] Config download completed, length = "+ www.bytesDownloaded);  
      						
          onCompletionCallback(www.bytes, (ulong)www.bytesDownloaded);
				}
				else
				{
					Debug.Log ("[DOWNLOAD] Config download error: " + www.error);
					
					//Download is over, but there was an error during it
					onCompletionCallback(null, 0);
				}
    }

    
} // end of class StandaloneDownloadedData.
