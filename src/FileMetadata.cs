/*
 * Reads a file's media tags to locate the byte span of its real content and to build a text
 * summary of those tags, caching both on the object. GetLength resets the span to the whole file
 * and calls FetchContentIfApplicable, which opens the file with TagLib by path or, for archive
 * entries, through a size-capped stream, then passes it to ProcessMediaFile. That method narrows
 * the span only when the found content exceeds half the file. GetTagText and its two formatters
 * turn audio or image tags into labelled lines, and CopyFrom fills the same cache from another
 * MediaInfoBase.
 */
using System;
using System.Linq;
using System.Text;
using TagLib;
using TagLib.Image;
using File = TagLib.File;
using Tag = TagLib.Tag;

internal sealed partial class FileMetadata : MediaInfoBase
{
    /// <summary>
    /// Source entry; every pseudo-property below reads through it, and it is fixed at construction.
    /// </summary>
    private readonly IFileEntry fileInfo;

    public IFileEntry FileInfo => fileInfo;

    /// <summary>
    /// Length of the content span that StartOffset locates inside the file; both are set only
    /// within this class.
    /// </summary>
    public long Length
    {
        get => contentLength;
        private set => contentLength = value;
    }

    public long StartOffset
    {
        get => contentStart;
        private set => contentStart = value;
    }

    /// <summary>
    /// Holds the tag summary text produced by GetTagText; empty until tags are read.
    /// </summary>
    public string TagText
    {
        get => contentHash;
        private set => contentHash = value;
    }

    /// <summary>
    /// TagLib properties from the last processed file; null until a file is processed.
    /// </summary>
    public TagLib.Properties? MediaProperties { get; private set; }

    public string MimeType
    {
        get => mediaFileMimeType;
        private set => mediaFileMimeType = value;
    }

    public FileState Options { get; set; }

    public int ShaHash { get; set; }

    #region Pseudo-Properties

    public string FileName => FileInfo.Name;

    public string DisplayName => FileInfo.ToString();

    public DirectoryNode Folder => FileInfo.Folder;

    public FilePath FilePath => FileInfo.Path;

    public long Size => FileInfo.ContentLength;

    public bool IsInArchive => FileInfo.IsInArchive;

    #endregion Pseudo-Properties

    /// <summary>
    /// -1 marks the length as not yet computed; GetLength treats any negative value as a cache
    /// miss.
    /// </summary>
    private long contentLength = -1;
    private long contentStart;
    private string contentHash = string.Empty;
    private string mediaFileMimeType = string.Empty;

    public FileMetadata(IFileEntry fileInfo)
    {
        this.fileInfo = fileInfo;
    }

    /// <summary>
    /// Returns the cached length unless recalculate is set or nothing is cached yet. A recompute
    /// first resets the span to the whole file, so a file whose tags cannot be read keeps its
    /// whole size from offset 0.
    /// </summary>
    public long GetLength(bool recalculate = false)
    {
        if (!recalculate && Length >= 0)
            return Length;
        Length = FileInfo.ContentLength;
        StartOffset = 0;
        // Failures are caught inside, so this returns normally even when tag reading fails, with
        // Length either the whole size or a narrower span.
        FetchContentIfApplicable();
        return Length;
    }

    /// <summary>
    /// Opens the file directly by path, or, for an archive entry, only when it is a
    /// DelegatingFileInfo of at most 104,857,600 bytes (100 MB); other archive entries are left
    /// unread.
    /// </summary>
    private void FetchContentIfApplicable()
    {
        try
        {
            if (!FileInfo.IsInArchive)
            {
                using var mediaFile = FileFactory.GetTagLibFile(FilePath.ToText(FileInfo.Path), true);
                try
                {
                    ProcessMediaFile(mediaFile);
                }
                finally
                {
                    // Disposes the TagLib abstraction's read stream after processing, even when
                    // ProcessMediaFile throws.
                    mediaFile.FileAbstraction.ReadStream?.Dispose();
                }
            }
            else if (FileInfo is DelegatingFileInfo delegatingFile && Size <= 100 * 1024 * 1024)
            {
                #pragma warning disable CA2000

                // The read is capped at the same 100 MB limit; a null result skips processing.
                using var stream = delegatingFile.OpenRead(100 * 1024 * 1024);
                #pragma warning restore CA2000

                if (stream != null)
                    try
                    {
                        using var mediaFile = FileFactory.GetTagLibFile(stream, FileName, true);
                        ProcessMediaFile(mediaFile);
                    }
                    finally
                    {
                        // Closed in finally and also disposed by using, so it is released even if
                        // TagLib throws.
                        stream.Close();
                    }
            }
        }
        catch (CorruptFileException cex)
        {
            // Damaged media is only traced; the span keeps the whole-file values set by GetLength.
            AppLog.TraceFormat(ResourceLookup.GetString(1371), FileInfo, cex.Message);
        }
        catch (Exception ex)
        {
            // Any other failure is logged as an error and swallowed, leaving the whole-file span
            // in place.
            AppLog.LogError(ex, string.Format(ResourceLookup.GetString(1372), FileInfo));
        }
    }

    /// <summary>
    /// There are two paths: files for which TagLib reports a valid content range, and files of one
    /// MIME type whose span is found by scanning segments; other files keep their whole-file span
    /// and get no tag text.
    /// </summary>
    private void ProcessMediaFile(File mediaFile)
    {
        if (mediaFile is {
                InvariantStartPosition: >= 0,
                InvariantEndPosition: > 0
            })
        {
            // Example: a 10,000-byte file with content from 600 to 9,800 gives 9,200 > 5,000, so
            // the span becomes offset 600, length 9,200; a length of 4,000 would be ignored.
            long contentLength = mediaFile.InvariantEndPosition - mediaFile.InvariantStartPosition;
            long halfFileSize = FileInfo.ContentLength / 2;
            if (contentLength > halfFileSize)
            {
                this.contentStart = mediaFile.InvariantStartPosition;
                this.contentLength = contentLength;
            }

            // Tag text, properties and MIME type are stored whether or not the span was narrowed.
            contentHash = GetTagText(mediaFile.Tag);

            MediaProperties = mediaFile.Properties;
            MimeType = mediaFile.MimeType;
            if (mediaFile is TagLib.Mpeg4.File mpeg4)
            {
            }
        }
        else if (mediaFile.MimeType == ResourceLookup.GetString(1353))
        {
            contentHash = GetTagText(mediaFile.Tag);

            MediaProperties = mediaFile.Properties;
            MimeType = mediaFile.MimeType;
            if (mediaFile.FileAbstraction is { ReadStream: { CanRead: true } stream })
            {
                // Rewinds so the segment scan starts at byte 0, wherever tag reading left the
                // position.
                stream.Position = 0;
                var segments = Checksum.FindSegments(stream);
                if (segments.Count > 0)
                {
                    // The longest segment wins; e.g. segments of 7.5 MB and 0.2 MB in an 8 MB file
                    // select the 7.5 MB one, which then passes the 4 MB half-size test.
                    var mainJpeg = segments.OrderByDescending(segment => segment.Length)
                        .First();
                    if (mainJpeg.Length > FileInfo.ContentLength / 2)
                    {
                        contentStart = mainJpeg.StartPos;
                        contentLength = mainJpeg.Length;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds the summary recursively: a combined tag expands into its parts, a combined image tag
    /// goes to the image formatter, and any other tag goes to the audio-style formatter.
    /// </summary>
    public static string GetTagText(Tag? mediaFileTag)
    {
        if (mediaFileTag is null)
            return string.Empty;

        if (mediaFileTag is CombinedTag combinedTag)
        {
            if (combinedTag.Tags.Length == 0)
                return string.Empty;

            // A single inner tag is formatted directly, with no separator handling.
            if (combinedTag.Tags is [var singleTag])
                return GetTagText(singleTag);
            var sb = new StringBuilder();
            foreach (Tag tag in combinedTag.Tags)
            {
                string tagData = GetTagText(tag);
                if (tagData.HasValue())
                {
                    // Parts are separated by a blank line, so non-empty parts a and b give a, an
                    // empty line, then b; empty parts are skipped and add no extra blank lines.
                    if (sb.Length > 0)
                        sb.AppendLine();
                    sb.AppendLine(tagData);
                }
            }

            // TrimEnd with an empty array trims trailing whitespace, which drops the final
            // newline.
            return sb.ToString().TrimEnd([]);
        }

        if (mediaFileTag is CombinedImageTag combinedImageTag)
        {
            return GetMediaFileColumnData(combinedImageTag, new StringBuilder()).ToString().TrimEnd([]);
        }

        // Overload resolution uses the static type Tag, so an ImageTag that is not a
        // CombinedImageTag still gets the audio-style fields.
        return GetMediaFileColumnData(mediaFileTag);
    }

    /// <summary>
    /// Emits one localized label-value line per non-empty field, then prefixes a header naming the
    /// tag types, but only if at least one line was written.
    /// </summary>
    private static string GetMediaFileColumnData(Tag mediaFileTag)
    {
        var ci = System.Globalization.CultureInfo.CurrentCulture;
        var sb = new StringBuilder();

        // Artist falls back to album artists when the artist list joins to nothing.
        var value = mediaFileTag.JoinedArtists;
        if (value.HasNoLength())
            value = mediaFileTag.JoinedAlbumArtists;
        if (value.HasValue())
            sb.AppendFormatLineWithProvider(ci, ResourceLookup.GetString(1214), new object[] { StringTable.Message134, value });

        var albumArtists = mediaFileTag.AlbumArtists.JoinWith(ResourceLookup.GetString(334));
        // Album artists get their own line only when their joined text differs from the artist
        // value already written.
        if (albumArtists.HasValue() && albumArtists != value)
            sb.AppendFormatLineWithProvider(ci, ResourceLookup.GetString(1214), new object[] { StringTable.Message134, albumArtists });

        if (mediaFileTag.Title.HasValue())
            sb.AppendFormatLineWithProvider(ci, ResourceLookup.GetString(1214), new object[] { StringTable.Message135, mediaFileTag.Title });

        if (mediaFileTag.Album.HasValue())
            sb.AppendFormatLineWithProvider(ci, ResourceLookup.GetString(1214), new object[] { StringTable.Message136, mediaFileTag.Album });

        // Years of 1900 or below, including an unset 0, are omitted.
        if (mediaFileTag.Year > 1900)
            sb.AppendFormatLineWithProvider(ci, ResourceLookup.GetString(1214), new object[] { StringTable.Message137, mediaFileTag.Year });

        if (mediaFileTag.Comment.HasValue())
            sb.AppendFormatLineWithProvider(ci, ResourceLookup.GetString(1214), new object[] { StringTable.Message138, mediaFileTag.Comment });

        value = mediaFileTag.JoinedGenres;
        if (value.HasValue())
            sb.AppendFormatLineWithProvider(ci, ResourceLookup.GetString(1214), new object[] { StringTable.Message139, value });

        if (mediaFileTag.Track > 0)
        {
            // The track format gains a second part only when TrackCount is positive; both numbers
            // are always passed as arguments.
            string trackFormat = StringTable.Message140 + ResourceLookup.GetString(1373);
            if (mediaFileTag.TrackCount > 0)
                trackFormat += ResourceLookup.GetString(1374);

            sb.AppendFormatLineWithProvider(ci, trackFormat, new object[] { mediaFileTag.Track, mediaFileTag.TrackCount });
        }

        if (mediaFileTag.Copyright.HasValue())
            sb.AppendFormatLineWithProvider(ci, ResourceLookup.GetString(1214), new object[] { StringTable.Message164, mediaFileTag.Copyright });

        if (sb.Length > 0)
        {
            var mediaFileTagInfo = mediaFileTag.TagTypes.ToString();
            // Exact equality, so only a tag set that is Apple alone gets the prefix.
            if (mediaFileTag.TagTypes == TagTypes.Apple)
                mediaFileTagInfo = ResourceLookup.GetString(1375) + mediaFileTagInfo;
            sb.Insert(0, StringTable.Message141 + " " + mediaFileTagInfo + Environment.NewLine);
        }

        return sb.ToString().TrimEnd([]);
    }


    /// <summary>
    /// Appends image fields to the caller's builder and returns it; unlike the audio formatter, it
    /// adds no header line.
    /// </summary>
    private static StringBuilder GetMediaFileColumnData(ImageTag mediaFileTag, StringBuilder sb)
    {
        var ci = System.Globalization.CultureInfo.CurrentCulture;

        if (mediaFileTag.Title.HasValue())
            sb.AppendFormatLineWithProvider(ci, ResourceLookup.GetString(1214), new object[] { StringTable.Message135, mediaFileTag.Title });

        if (mediaFileTag.Make.HasValue())
            sb.AppendFormatLineWithProvider(ci, ResourceLookup.GetString(1214), new object[] { StringTable.Message153, mediaFileTag.Make });

        if (mediaFileTag.Model.HasValue())
            sb.AppendFormatLineWithProvider(ci, ResourceLookup.GetString(1214), new object[] { StringTable.Message154, mediaFileTag.Model });

        if (mediaFileTag.Software.HasValue())
            sb.AppendFormatLineWithProvider(ci, ResourceLookup.GetString(1214), new object[] { StringTable.Message155, mediaFileTag.Software });

        if (mediaFileTag.DateTime != null)
            sb.AppendFormatLineWithProvider(ci, ResourceLookup.GetString(1214), new object[] { StringTable.Message163, mediaFileTag.DateTime.Value });

        if (mediaFileTag.Creator.HasValue())
            sb.AppendFormatLineWithProvider(ci, ResourceLookup.GetString(1214), new object[] { StringTable.Message160, mediaFileTag.Creator });

        if (mediaFileTag.FocalLength != null)
            sb.AppendFormatLineWithProvider(ci, ResourceLookup.GetString(1214), new object[] { StringTable.Message156, mediaFileTag.FocalLength.Value });

        if (mediaFileTag.FNumber != null)
            sb.AppendFormatLineWithProvider(ci, ResourceLookup.GetString(1214), new object[] { StringTable.Message157, mediaFileTag.FNumber.Value });

        // Shows exposure as its reciprocal, so 0.004 s becomes 250; the pattern skips null and
        // non-positive values, which avoids division by zero.
        if (mediaFileTag.ExposureTime is > 0d)
        {
            const double floatOne = 1.0d;
            double imageExposureTimeFraction = floatOne / (double)mediaFileTag.ExposureTime;
            sb.AppendFormatLineWithProvider(ci, ResourceLookup.GetString(1376), new object[] { StringTable.Message158, imageExposureTimeFraction });
        }

        if (mediaFileTag.ISOSpeedRatings != null)
        {
            // The ISO label is appended bare, and the value line completes it.
            sb.Append(StringTable.Message159);
            sb.AppendFormatLineWithProvider(ci, ResourceLookup.GetString(1373), new object[] { mediaFileTag.ISOSpeedRatings.Value });
        }

        // The null-conditional length check skips both a null and an empty keyword array.
        if (mediaFileTag.Keywords?.Length > 0)
            sb.AppendFormatLineWithProvider(ci, ResourceLookup.GetString(1214), new object[] { StringTable.Message162, mediaFileTag.Keywords.JoinWith(",") });

        if (mediaFileTag.Rating != null)
            sb.AppendFormatLineWithProvider(ci, ResourceLookup.GetString(1214), new object[] { StringTable.Message161, mediaFileTag.Rating.Value });

        if (mediaFileTag.Copyright.HasValue())
            sb.AppendFormatLineWithProvider(ci, ResourceLookup.GetString(1214), new object[] { StringTable.Message164, mediaFileTag.Copyright });

        if (mediaFileTag.Comment.HasValue())
            sb.AppendFormatLineWithProvider(ci, ResourceLookup.GetString(1214), new object[] { StringTable.Message138, mediaFileTag.Comment });

        return sb;
    }

    /// <summary>
    /// Takes all seven cached values from another MediaInfoBase without reading the file; a copied
    /// non-negative length makes later GetLength calls return it without recalculating.
    /// </summary>
    public void CopyFrom(MediaInfoBase source)
    {
        Length = source.ContentLength;
        StartOffset = source.ContentStart;
        TagText = source.ContentText;
        MediaProperties = source.ContentProperties;
        MimeType = source.ContentMimeType;
        Options = source.ContentOptions;
        ShaHash = source.ShaHash;
    }
}
