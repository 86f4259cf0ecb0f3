/*
 * Attribute without members for fields, parameters, properties and return values; not inherited.
 */
using System;

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.ReturnValue, Inherited = false)]
internal sealed class ExposedAttribute : Attribute
{
    public ExposedAttribute() {}
}
