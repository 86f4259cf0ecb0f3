/*
 * Attribute without members for fields, properties and parameters; not inherited.
 */
using System;

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Parameter, Inherited = false)]
internal sealed class OptionalAttribute : Attribute
{
    public OptionalAttribute() {}
}
