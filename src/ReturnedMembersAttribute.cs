using System;

#nullable enable

[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, Inherited = false, AllowMultiple = true)]
internal sealed class ReturnedMembersAttribute : Attribute
{
    /// <summary>Initializes the attribute with a field or property member.</summary>
    /// <param name="member">The field or property member.</param>
    public ReturnedMembersAttribute(bool returnValue, string member)
    {
        this.ReturnValue = returnValue;
        // A single name becomes a one-element array, paired with the return flag.
        this.MemberNames = new[] { member };
    }

    /// <summary>Initializes the attribute with the list of field and property members.</summary>
    /// <param name="members">The list of field and property members.</param>
    public ReturnedMembersAttribute(bool returnValue, params string[] members)
    {
        this.ReturnValue = returnValue;
        // The caller's array is stored as is, not copied, so later changes to it show through.
        this.MemberNames = members;
    }

    /// <summary>Gets the return value condition.</summary>
    public bool ReturnValue { get; }

    /// <summary>Gets field or property member names.</summary>
    public string[] MemberNames { get; }
}
