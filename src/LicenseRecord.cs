// Part of the licence stand-in, which always refuses: a record here is never valid.
using System;

/// <summary>
/// A licence as read from a key file: its id, dates, expiry and the key file's SHA-1.
/// This stand-in knows no key format, so a record carries no licence: an empty id, no dates,
/// expired and not valid.
/// </summary>
internal sealed class LicenseRecord
{
    public Guid GetId() => Guid.Empty;

    public bool HasExpiration() => false;

    public DateTime GetIssueDate() => DateTime.MinValue;

    public DateTime GetExpirationDate() => DateTime.MinValue;

    public bool IsExpired() => true;

    /// <summary>SHA-1 of the key file as hex text.</summary>
    public string GetSha1() => string.Empty;

    /// <summary>Last change of the key file, UTC.</summary>
    public DateTime GetKeyFileDate() => DateTime.MinValue;

    /// <summary>Whether the licence is genuine and in force.</summary>
    public bool IsInForce() => false;

    public bool flz() => IsInForce();
}
