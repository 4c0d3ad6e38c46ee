using System;
using System.Collections;

// What a platform offers to keep the save data: SaveDataManager stores it through this as one byte block.
public interface SaveDataManagerImpl
{
	IEnumerator Initialize();
	void LoadDataBlock(Action<byte[]> completion);
	void SaveDataBlock(byte[] block, Action<bool> completion);
	void ShowInvalidDataBlockWarning(Action completion);
}
