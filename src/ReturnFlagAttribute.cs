using System;

/// <summary>
/// Parameters only. It stores the flag for code that reads it by reflection.
/// </summary>
[AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
internal sealed class ReturnFlagAttribute : Attribute
{
    /// <summary>Initializes the attribute with the specified return value condition.</summary>
    public ReturnFlagAttribute(bool returnValue)
    {
        this.ReturnValue = returnValue;
    }

    /// <summary>Gets the return value condition.</summary>
    public bool ReturnValue { get; }
}
