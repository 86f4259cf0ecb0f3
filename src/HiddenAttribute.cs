/*
 * Attribute without members for properties, parameters, fields and return values; not inherited.
 */
using System;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter | AttributeTargets.Field | AttributeTargets.ReturnValue, Inherited = false)]
internal sealed class HiddenAttribute : Attribute
{
    public HiddenAttribute() {}
}
