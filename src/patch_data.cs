/*
 * Serializable records for patch data: one entry per file with its path, name, CRC and size, plus
 * a total size and the list of those entries.
 */
using UnityEngine;
using System.Collections.Generic;



[System.Serializable]
public class file_data
{
    public string path;
    public string file;
    public long crc;
    public long size;

    public file_data(string path, string file, long crc, long size)
    {
        this.path = path;
        this.file = file;
        this.crc = crc;
        this.size = size;
    }
}

[System.Serializable]
public class patch_data
{
    public long size;
    public List<file_data> crcs = new List<file_data>();
}
