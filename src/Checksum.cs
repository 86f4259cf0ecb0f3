using System.Collections.Generic;
using System.IO;

/// <summary>
/// JPEG marker scanning: finds whole JPEG images (start-of-image to end-of-image marker) inside a
/// file, such as the previews embedded in camera raw files.
/// </summary>
internal static class Checksum
{
    /// <summary>
    /// The JPEG start-of-image marker.
    /// </summary>
    public static readonly byte[] Marker = { 0xFF, 0xD8 };

    /// <summary>
    /// The index of the first occurrence of <paramref name="marker"/> (two bytes) in the first
    /// <paramref name="length"/> bytes of <paramref name="buffer"/>, or -1.
    /// </summary>
    public static int Compute(byte[] buffer, int length, byte[] marker)
    {
        for (int i = 0; i < length - 1; i++)
        {
            if (buffer[i] == marker[0] && buffer[i + 1] == marker[1])
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Every complete JPEG image in the stream, from its position on. An image is taken from a
    /// start-of-image marker through its segments (skipped by their lengths, so embedded thumbnails
    /// do not end it) and its compressed data up to the end-of-image marker. Scanning goes on after
    /// each image.
    /// </summary>
    public static IList<FileSegment> FindSegments(Stream stream)
    {
        List<FileSegment> segments = new List<FileSegment>();
        byte[] buffer = new byte[65536];
        long position = stream.Position;
        while (true)
        {
            stream.Position = position;
            int count = StreamExtensions.ReadFully(stream, buffer, buffer.Length);
            int index = Compute(buffer, count, Marker);
            if (index < 0)
            {
                // The last byte may be the first half of a marker, so the next read starts on it.
                if (count < buffer.Length)
                {
                    break;
                }

                position += count - 1;
                continue;
            }

            long start = position + index;
            stream.Position = start + 2;
            long end = ReadImageEnd(stream);
            if (end > 0)
            {
                segments.Add(new FileSegment(start, end - start));
                position = end;
            }
            else
            {
                position = start + 1;
            }
        }

        return segments;
    }

    /// <summary>
    /// Walks the segments after a start-of-image marker and returns the position just after the
    /// end-of-image marker, or -1 when the data are not a valid JPEG.
    /// </summary>
    private static long ReadImageEnd(Stream stream)
    {
        while (true)
        {
            if (stream.ReadByte() != 0xFF)
            {
                return -1;
            }

            int marker;
            do
            {
                marker = stream.ReadByte();
            }
            while (marker == 0xFF);

            if (marker == 0xD9)
            {
                return stream.Position;
            }

            // The end of the data, a stuffed byte or a second start-of-image cannot follow here.
            if (marker < 0 || marker == 0 || marker == 0xD8)
            {
                return -1;
            }

            // Restart markers and TEM have no length.
            if ((marker >= 0xD0 && marker <= 0xD7) || marker == 0x01)
            {
                continue;
            }

            int high = stream.ReadByte();
            int low = stream.ReadByte();
            int length = (high << 8) | low;
            if (low < 0 || high < 0 || length < 2)
            {
                return -1;
            }

            stream.Position += length - 2;
            if (marker != 0xDA)
            {
                continue;
            }

            // Compressed data follow a start-of-scan segment. They end at the first 0xFF that is
            // followed by neither a stuffed 0x00, a restart marker nor fill.
            int previous = 0;
            while (true)
            {
                int current = stream.ReadByte();
                if (current < 0)
                {
                    return -1;
                }

                if (previous == 0xFF && current != 0x00 && current != 0xFF && (current < 0xD0 || current > 0xD7))
                {
                    stream.Position -= 2;
                    break;
                }

                previous = current;
            }
        }
    }
}
