/*
 * Packs save fields into a fixed binary layout for cloud storage: five 32-bit integers, then the
 * saveables characters with no length prefix.
 */
using UnityEngine;
using System.IO;

public class SteamCloudSaveData
{
	public const int SAVE_DATA_MAX_SIZE = 64 * 1024;//65536;
	
	public int levelProgress;
	public int lastLevel;
	public int lastCheckpoint;
	public int isLoop;
	public int language;
	public string saveables;
	
	public byte[] WriteToBuffer()
	{
		MemoryStream stream = new MemoryStream(SAVE_DATA_MAX_SIZE);
		BinaryWriter writer = new BinaryWriter(stream);
		
		writer.Write(levelProgress);
		writer.Write(lastLevel);
		writer.Write(lastCheckpoint);
		writer.Write(isLoop);
		writer.Write(language);
		writer.Write(saveables.ToCharArray(), 0, saveables.Length);
		
		writer.Close ();
		// GetBuffer returns the stream's whole backing array of at least 65536 bytes, not just the
		// written bytes, so the tail past the data is zero-filled.
		return stream.GetBuffer();
	}
  
	public void ReadFromBuffer(byte[] buffer)
	{
		MemoryStream stream = new MemoryStream(buffer);
		BinaryReader reader = new BinaryReader(stream);

		levelProgress = reader.ReadInt32();
		lastLevel = reader.ReadInt32();
		lastCheckpoint = reader.ReadInt32();
		isLoop = reader.ReadInt32();
		language = reader.ReadInt32();
			
		char[] buf = reader.ReadChars(SAVE_DATA_MAX_SIZE);
		// ReadChars stops at the end of the buffer, and the trailing zero padding from the writer
		// is stripped here.
		saveables = new string(buf).TrimEnd('\0');
			
		reader.Close();
	}
}
