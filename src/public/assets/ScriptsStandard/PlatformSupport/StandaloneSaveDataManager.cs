using System.Collections;
using System.IO;
using System;
using UnityEngine;

public class StandaloneSaveDataManager : MonoBehaviour, SaveDataManagerImpl {

    private static string Path() {
        return GameUtils.GetPersistentDataPath() + "/saveData";
    }

    public IEnumerator Initialize() {
        yield return null;
    }

    public void LoadDataBlock(Action<byte[]> completion) {
        byte[] block = null;
        // A missing file passes null to completion. Other IO errors are not caught here.
        try {
            block = File.ReadAllBytes(Path());
        } catch (FileNotFoundException) {
            //File doesn't exists
        }
        completion(block);
    }

    public void SaveDataBlock(byte[] block, Action<bool> completion) {
        // This replaces the whole file. completion is reached only if the write did not throw.
        File.WriteAllBytes(Path(), block);
        completion(true);
    }

    // While this is suposedly used for win 10 compatibility,
    // we don't really need to do anything here for standalone case.
    public void ShowInvalidDataBlockWarning(Action completion) {
        completion();
    }
}
