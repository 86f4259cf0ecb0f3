using System;

#nullable enable

/// <summary>
/// Methods and properties, several per target. A single name is wrapped in a one-element array. The
/// params overload keeps the caller's array itself without copying it.
/// </summary>
[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, Inherited = false, AllowMultiple = true)]
internal sealed class MemberNamesAttribute : Attribute
{
    /// <summary>Initializes the attribute with a field or property member.</summary>
    /// <param name="member">The field or property member.</param>
    public MemberNamesAttribute(string member)
    {
        this.MemberNames = new[] { member };
    }

    /// <summary>Initializes the attribute with the list of field and property members.</summary>
    /// <param name="members">The list of field and property members.</param>
    public MemberNamesAttribute(params string[] members)
    {
        this.MemberNames = members;
    }

    /// <summary>Gets field or property member names.</summary>
    public string[] MemberNames { get; }
}
