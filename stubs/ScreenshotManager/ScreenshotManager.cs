// Stand-in for the ScreenshotManager plugin: nothing is rendered, so a "screenshot" is a blank (white 1x1) PNG
// written at the end of the frame under persistentDataPath/<album>/.
using System;
using System.Buffers.Binary;
using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using UnityEngine;

public static class ScreenshotManager
{
    public static event Action<string> ScreenshotFinishedSaving;

    public static IEnumerator Save(string fileName, string albumName = "MyScreenshots", bool callback = false)
    {
        yield return new WaitForEndOfFrame();
        string dir = Path.Combine(Application.persistentDataPath, albumName);
        Directory.CreateDirectory(dir);
        string path = Path.Combine(dir, fileName + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmssfff") + ".png");
        File.WriteAllBytes(path, BlankPng(1, 1));
        if (callback && ScreenshotFinishedSaving != null)
            ScreenshotFinishedSaving(path);
    }

    static byte[] BlankPng(int width, int height)
    {
        var rows = new byte[(1 + 3 * width) * height];
        for (int i = 0; i < rows.Length; i++)
            rows[i] = (byte)(i % (1 + 3 * width) == 0 ? 0 : 255);
        var header = new byte[13];
        BinaryPrimitives.WriteInt32BigEndian(header, width);
        BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
        header[8] = 8;
        header[9] = 2;
        var zipped = new MemoryStream();
        using (var z = new ZLibStream(zipped, CompressionLevel.Optimal, true))
            z.Write(rows, 0, rows.Length);
        var png = new MemoryStream();
        png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
        Chunk(png, "IHDR", header);
        Chunk(png, "IDAT", zipped.ToArray());
        Chunk(png, "IEND", new byte[0]);
        return png.ToArray();
    }

    static void Chunk(Stream s, string type, byte[] data)
    {
        var typed = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
        var number = new byte[4];
        BinaryPrimitives.WriteInt32BigEndian(number, data.Length);
        s.Write(number);
        s.Write(typed);
        uint crc = 0xFFFFFFFF;
        foreach (byte b in typed)
        {
            crc ^= b;
            for (int k = 0; k < 8; k++)
                crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
        }
        BinaryPrimitives.WriteUInt32BigEndian(number, ~crc);
        s.Write(number);
    }
}
