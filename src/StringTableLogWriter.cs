/*
 * Collects key/text pairs into a string table, keeping the first text for each key, and when built
 * with a path also writes each newly accepted pair as one line to that file.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal class StringTableLogWriter : IDisposable
{
    private StreamWriter? writer;
    private readonly Dictionary<string, string> stringTable;

    public StringTableLogWriter(Dictionary<string, string> stringTable)
    {
        this.stringTable = stringTable;
    }

    /// <summary>Writes the entries to a new UTF-8 file at path (a language template).</summary>
    public StringTableLogWriter(string path) : this(new Dictionary<string, string>()) => writer = new StreamWriter(path);

    /// <summary>
    /// Empty keys, keys containing '|' and keys already present are ignored; null text is stored as
    /// empty.
    /// </summary>
    public void WriteEntry(string key, string? text)
    {
        if (StringExtensions.IsNullOrEmpty(key)) { return; }
        if (key.Contains("|")) { return; }
        text ??= string.Empty;
        if (stringTable.ContainsKey(key)) { return; }

        if (this.writer != null)
        {
            // Line breaks become '¦' so each entry stays on one line; the table keeps the
            // unescaped text.
            var escaped = text.Replace(Environment.NewLine, "¦");
            if (Environment.NewLine != "\n")
            {
                escaped = escaped.Replace("\n", "¦");
            }
            writer.WriteLine(ResourceLookup.GetString(49), key, escaped);
        }
        stringTable[key] = text;
    }

    private void CloseWriter()
    {
        if (writer != null)
        {
            writer.Close();
            writer = null;
        }
    }

    public void Dispose()
    {
        this.CloseWriter();
        GC.SuppressFinalize(this);
    }
}
