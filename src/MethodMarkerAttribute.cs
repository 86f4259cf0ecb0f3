/*
 * Attribute without members, allowed only on methods; not inherited.
 */
using System;

[AttributeUsage(AttributeTargets.Method, Inherited = false)]
internal sealed class MethodMarkerAttribute : Attribute
{
}
