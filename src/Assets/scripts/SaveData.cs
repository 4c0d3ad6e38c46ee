/*
 * Stores text values by key plus an optional downloaded byte array, and converts the whole save to
 * and from one binary block. The getters parse with the invariant culture and return the default
 * when a key is missing or its text does not parse. Booleans are stored as "1" or "0" and read
 * back through GetInt. ToDataBlock and FromDataBlock must keep the same field order: version,
 * value count, key and value pairs, then the data length and bytes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

/// <summary>
/// The saved values by key, and the downloaded data. As a byte block it is what the platform's SaveDataManagerImpl stores.
/// </summary>
public class SaveData
{
	/// <summary>
	/// Written first in every block, and FromDataBlock rejects any other number, so a change to the
	/// layout needs a new number.
	/// </summary>
	const int blockVersion = 1;

	public byte[] DownloadedData;

	Dictionary<string, string> values = new Dictionary<string, string>();

	public int GetInt(string key, int defaultValue)
	{
		string value;
		int result;
		if (values.TryGetValue(key, out value) && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
		{
			return result;
		}
		return defaultValue;
	}

	public void SetInt(string key, int value)
	{
		values[key] = value.ToString(CultureInfo.InvariantCulture);
	}

	public bool GetBool(string key, bool defaultValue)
	{
		// Any nonzero integer reads as true; text that is not an integer gives the default.
		return GetInt(key, defaultValue ? 1 : 0) != 0;
	}

	public void SetBool(string key, bool value)
	{
		values[key] = value ? "1" : "0";
	}

	public ulong GetLong(string key, ulong defaultValue)
	{
		string value;
		ulong result;
		if (values.TryGetValue(key, out value) && ulong.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
		{
			return result;
		}
		return defaultValue;
	}

	public void SetLong(string key, ulong value)
	{
		values[key] = value.ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// The whole save as a byte block: version, the values, the downloaded data.
	/// </summary>
	public byte[] ToDataBlock()
	{
		using (MemoryStream stream = new MemoryStream())
		{
			using (BinaryWriter writer = new BinaryWriter(stream))
			{
				writer.Write(blockVersion);
				writer.Write(values.Count);
				foreach (KeyValuePair<string, string> pair in values)
				{
					writer.Write(pair.Key);
					writer.Write(pair.Value);
				}
				// The length -1 marks null, so an empty array reads back as empty rather than
				// null.
				writer.Write(DownloadedData != null ? DownloadedData.Length : -1);
				if (DownloadedData != null)
				{
					writer.Write(DownloadedData);
				}
			}
			return stream.ToArray();
		}
	}

	/// <summary>
	/// The save of a byte block made by ToDataBlock; an invalid block throws InvalidDataException.
	/// </summary>
	public static SaveData FromDataBlock(byte[] block)
	{
		SaveData saveData = new SaveData();
		try
		{
			using (BinaryReader reader = new BinaryReader(new MemoryStream(block)))
			{
				if (reader.ReadInt32() != blockVersion)
				{
					throw new InvalidDataException("Unknown save data version");
				}
				int count = reader.ReadInt32();
				for (int i = 0; i < count; i++)
				{
					string key = reader.ReadString();
					// If a key repeats in a block, its later value wins.
					saveData.values[key] = reader.ReadString();
				}
				int length = reader.ReadInt32();
				if (length >= 0)
				{
					saveData.DownloadedData = reader.ReadBytes(length);
					// ReadBytes returns fewer bytes at the end of the stream instead of throwing,
					// so a short read is turned into the truncation error here.
					if (saveData.DownloadedData.Length != length)
					{
						throw new EndOfStreamException();
					}
				}
			}
		}
		catch (EndOfStreamException e)
		{
			// A short block makes ReadInt32 or ReadString throw EndOfStreamException; this
			// rethrows it so callers handle a single exception type.
			throw new InvalidDataException("Truncated save data", e);
		}
		return saveData;
	}
}
