/*
 * Reports whether a DateTime equals default(DateTime), that is DateTime.MinValue.
 */
using System;

public static class DateTimeExtensions
{
    public static bool IsDefault(this DateTime dateTime) => dateTime == default;
}
