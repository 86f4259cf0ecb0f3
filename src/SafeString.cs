/*
 * Wraps a string in a value type whose Value is never null, so an instance from default, the
 * parameterless constructor or a null string reads as empty text. Nearly all members forward to
 * the same string operation on Value and return plain strings, arrays or numbers, not new
 * wrappers. Only the emptiness checks and SplitByChar read the stored field directly. Equality and
 * hashing go by text, while the ordering helpers use string.CompareTo.
 */
using System;
using System.Collections.Generic;

public readonly struct SafeString
{
    /// <summary>
    /// Null in default(SafeString) and in array elements, which bypass every constructor; readers
    /// go through Value or a null-tolerant check.
    /// </summary>
    private readonly string? text;

    public string Value => text ?? string.Empty;

    /// <summary>
    /// Runs only for an explicit new SafeString(); default(SafeString) still leaves the field null.
    /// </summary>
    public SafeString()
    {
        text = string.Empty;
    }

    public SafeString(string value) : this()
    {
        // A null argument is stored as empty text.
        text = value ?? string.Empty;
    }

    public SafeString(char[] value)
    {
        // A null array yields an empty string here, so this path never stores null either.
        text = new string(value);
    }

    public SafeString(char c, int count)
    {
        // A negative count throws ArgumentOutOfRangeException; zero gives empty text.
        text = new string(c, count);
    }

    public SafeString(char[] value, int startIndex, int length)
    {
        // Throws ArgumentOutOfRangeException when startIndex and length reach past the array.
        text = new string(value, startIndex, length);
    }

    public static SafeString FromString(string value) => new(value);

    public static string ToPlainString(SafeString value) => value.Value;

    /// <summary>
    /// These checks read the field, so a default instance counts as empty just like one holding "".
    /// </summary>
    public bool IsEmpty() => string.IsNullOrEmpty(text);

    public bool IsNotEmpty() => !string.IsNullOrEmpty(text);

    public bool IsBlank() => string.IsNullOrWhiteSpace(text);

    /// <summary>
    /// One single-character separator array per thread, reused instead of allocating per call;
    /// ThreadStatic fields take no initializer, so each thread creates its own on first use.
    /// </summary>
    [ThreadStatic]
    private static char[]? separatorBuffer;

    /// <summary>
    /// Unlike string.Split, empty text gives zero elements: "" split on ',' yields one empty string
    /// from string.Split but none here. Other text splits normally, e.g. "a,,b" with None gives
    /// "a", "", "b".
    /// </summary>
    public string[] SplitByChar(char separator, StringSplitOptions options)
    {
        if (string.IsNullOrEmpty(text))
        {
            return Array.Empty<string>();
        }

        // The array is only read during Split, so overwriting it on a later call on the same
        // thread leaves earlier results intact.
        char[] chars = separatorBuffer ?? (separatorBuffer = new char[1]);
        chars[0] = separator;

        return text.Split(chars, options);
    }

    /// <summary>
    /// CompareTo and the string overloads of StartsWith, EndsWith, IndexOf and LastIndexOf without
    /// a comparison argument use the current culture; the char overloads, Contains, Replace and the
    /// equality members compare ordinally.
    /// </summary>
    public int CompareWithText(string other) => Value.CompareTo(other);
    public bool ContainsText(string other) => Value.Contains(other);
    public void CopyToBuffer(int sourceIndex, char[] destination, int destinationIndex, int count) => Value.CopyTo(sourceIndex, destination, destinationIndex, count);
    public bool EndsWithText(string other) => Value.EndsWith(other);
    public bool EndsWithTextComparison(string other, StringComparison comparison) => Value.EndsWith(other, comparison);
    /// <summary>
    /// Matches another SafeString by text and, through string.Equals(object), a plain string with
    /// the same text; anything else is unequal. Default and empty instances are equal and hash
    /// alike.
    /// </summary>
    public override bool Equals(object? obj) => obj is SafeString other ? Value.Equals(other.Value) : Value.Equals(obj);
    public bool IsSameText(string other) => Value.Equals(other);
    public bool IsSameTextComparedWith(string other, StringComparison comparison) => Value.Equals(other, comparison);
    public override int GetHashCode() => Value.GetHashCode();
    public int IndexOfChar(char value) => Value.IndexOf(value);
    public int IndexOfText(string value) => Value.IndexOf(value);
    public int IndexOfCharFrom(char value, int startIndex) => Value.IndexOf(value, startIndex);
    public int IndexOfTextFrom(string value, int startIndex) => Value.IndexOf(value, startIndex);
    public int IndexOfTextComparison(string value, StringComparison comparison) => Value.IndexOf(value, comparison);
    public int IndexOfCharInRange(char value, int startIndex, int count) => Value.IndexOf(value, startIndex, count);
    public int IndexOfTextInRange(string value, int startIndex, int count) => Value.IndexOf(value, startIndex, count);
    public int IndexOfTextFromComparison(string value, int startIndex, StringComparison comparison) => Value.IndexOf(value, startIndex, comparison);
    public int IndexOfTextInRangeComparison(string value, int startIndex, int count, StringComparison comparison) => Value.IndexOf(value, startIndex, count, comparison);
    public int IndexOfAnyChar(char[] anyOf) => Value.IndexOfAny(anyOf);
    public int IndexOfAnyCharFrom(char[] anyOf, int startIndex) => Value.IndexOfAny(anyOf, startIndex);
    public int IndexOfAnyCharInRange(char[] anyOf, int startIndex, int count) => Value.IndexOfAny(anyOf, startIndex, count);
    public string InsertText(int startIndex, string value) => Value.Insert(startIndex, value);
    public int LastIndexOfChar(char value) => Value.LastIndexOf(value);
    public int LastIndexOfText(string value) => Value.LastIndexOf(value);
    public int LastIndexOfCharFrom(char value, int startIndex) => Value.LastIndexOf(value, startIndex);
    public int LastIndexOfTextFrom(string value, int startIndex) => Value.LastIndexOf(value, startIndex);
    public int LastIndexOfTextComparison(string value, StringComparison comparison) => Value.LastIndexOf(value, comparison);
    public int LastIndexOfCharInRange(char value, int startIndex, int count) => Value.LastIndexOf(value, startIndex, count);
    public int LastIndexOfTextInRange(string value, int startIndex, int count) => Value.LastIndexOf(value, startIndex, count);
    public int LastIndexOfTextFromComparison(string value, int startIndex, StringComparison comparison) => Value.LastIndexOf(value, startIndex, comparison);
    public int LastIndexOfTextInRangeComparison(string value, int startIndex, int count, StringComparison comparison) => Value.LastIndexOf(value, startIndex, count, comparison);
    public int LastIndexOfAnyChar(char[] anyOf) => Value.LastIndexOfAny(anyOf);
    public int LastIndexOfAnyCharFrom(char[] anyOf, int startIndex) => Value.LastIndexOfAny(anyOf, startIndex);
    public int LastIndexOfAnyCharInRange(char[] anyOf, int startIndex, int count) => Value.LastIndexOfAny(anyOf, startIndex, count);
    public int Length => Value.Length;
    public string PadLeftTo(int totalWidth) => Value.PadLeft(totalWidth);
    public string PadLeftWith(int totalWidth, char paddingChar) => Value.PadLeft(totalWidth, paddingChar);
    public string PadRightTo(int totalWidth) => Value.PadRight(totalWidth);
    public string PadRightWith(int totalWidth, char paddingChar) => Value.PadRight(totalWidth, paddingChar);
    public string RemoveFrom(int startIndex) => Value.Remove(startIndex);
    public string RemoveRange(int startIndex, int count) => Value.Remove(startIndex, count);
    public string ReplaceChar(char oldChar, char newChar) => Value.Replace(oldChar, newChar);
    /// <summary>
    /// An empty oldValue throws ArgumentException; a null newValue removes every occurrence.
    /// </summary>
    public string ReplaceText(string oldValue, string? newValue) => Value.Replace(oldValue, newValue);
    public string[] SplitByChars(params char[] separator) => Value.Split(separator);
    public string[] SplitByCharsOptions(char[] separator, StringSplitOptions options) => Value.Split(separator, options);
    public string[] SplitByTexts(string[] separator, StringSplitOptions options) => Value.Split(separator, options);
    public bool StartsWithText(string value) => Value.StartsWith(value);
    public bool StartsWithTextComparison(string value, StringComparison comparison) => Value.StartsWith(value, comparison);
    public string SubstringFrom(int startIndex) => Value.Substring(startIndex);
    public string SubstringRange(int startIndex, int length) => Value.Substring(startIndex, length);
    public char[] ToCharBuffer() => Value.ToCharArray();
    public string ToLowerCase() => Value.ToLower();
    public string ToLowerInvariantCase() => Value.ToLowerInvariant();
    public override string ToString() => Value.ToString();
    public string ToUpperCase() => Value.ToUpper();
    public string ToUpperInvariantCase() => Value.ToUpperInvariant();
    public string TrimText() => Value.Trim();
    public string TrimChars(params char[] trimChars) => Value.Trim(trimChars);
    public string TrimEndChars(params char[] trimChars) => Value.TrimEnd(trimChars);
    public string TrimStartChars(params char[] trimChars) => Value.TrimStart(trimChars);
    /// <summary>
    /// Ordinal ==, while CompareWithValue and the ordering helpers use culture-sensitive CompareTo,
    /// so two texts can compare as 0 yet be unequal here.
    /// </summary>
    public bool IsEqualTo(SafeString other) => Value == other.Value;
    public int CompareWithValue(SafeString other) => Value.CompareTo(other.Value);
    public IEnumerator<char> GetCharEnumerator() => Value.GetEnumerator();

    public static bool AreEqual(SafeString left, SafeString right) => left.IsEqualTo(right);

    public static bool AreNotEqual(SafeString left, SafeString right) => !AreEqual(left, right);

    public static bool IsLessThan(SafeString left, SafeString right) => left.CompareWithValue(right) < 0;

    public static bool IsLessThanOrEqual(SafeString left, SafeString right) => left.CompareWithValue(right) <= 0;

    public static bool IsGreaterThan(SafeString left, SafeString right) => left.CompareWithValue(right) > 0;

    public static bool IsGreaterThanOrEqual(SafeString left, SafeString right) => left.CompareWithValue(right) >= 0;

    /// <summary>
    /// Creates a new empty instance on each access; it equals default(SafeString).
    /// </summary>
    public static SafeString Empty => FromString(string.Empty);
}
