/*
 * Packs five integers and a text blob into a byte array and reads them back; both methods must
 * keep the same field order.
 */
using UnityEngine;
using System.IO;

class PS4GameData
{
    public const int SAVE_DATA_MAX_SIZE = 64 * 1024;

    public int levelProgress;
    public int lastLevel;
    public int lastCheckpoint;
    public int isLoop;
    public int language;

    public string saveables;

    public byte[] WriteToBuffer()
    {
        var ms = new MemoryStream(SAVE_DATA_MAX_SIZE);
        var writer = new BinaryWriter(ms);

        writer.Write(levelProgress);
        writer.Write(lastLevel);
        writer.Write(lastCheckpoint);
        writer.Write(isLoop);
        writer.Write(language);

        // ps4 write the string differently        
        writer.Write(saveables.ToCharArray(), 0, saveables.Length);

        writer.Close();
        // GetBuffer returns the stream's whole internal array rather than only the written bytes,
        // so zero padding follows the text up to at least 64 KB.
        return ms.GetBuffer();
    }

    public void ReadFromBuffer(byte[] buffer)
    {
        var ms = new MemoryStream(buffer);
        var reader = new BinaryReader(ms);

        levelProgress = reader.ReadInt32();
        lastLevel = reader.ReadInt32();
        lastCheckpoint = reader.ReadInt32();
        isLoop = reader.ReadInt32();
        language = reader.ReadInt32();

        var chars = reader.ReadChars(SAVE_DATA_MAX_SIZE);
        // The text is written with no length prefix, so up to 64 KB of chars are read and the zero
        // padding left by WriteToBuffer is trimmed off.
        saveables = new string(chars).TrimEnd('\0');
        reader.Close();
    }
}
