using System;

// Fetches the downloadable data (a zip) newer than timestamp, for DownloadedData; completion gets null when there is none.
public interface DownloadedDataImpl
{
	void DownloadData(ulong timestamp, Action<byte[], ulong> completion);
}
