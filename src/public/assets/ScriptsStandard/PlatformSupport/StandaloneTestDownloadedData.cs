/*
 * Reports no download at once, calling the completion with null bytes and zero length.
 */
using UnityEngine;
using System;

public class StandaloneTestDownloadedData : MonoBehaviour, DownloadedDataImpl {
    public void DownloadData(ulong timestamp, Action<byte[], ulong> completion) {
        completion(null, 0);
    }
}
