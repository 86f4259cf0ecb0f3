using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;
using NLog;


internal static class AppLog
{
	public static readonly NLog.Logger Log;

	/// <summary>
	/// Read once in the static constructor, so later NLog configuration changes do not switch the
	/// Trace helpers on or off.
	/// </summary>
	public static readonly bool TraceEnabled;

	static AppLog()
	{
		Log = LogManager.GetCurrentClassLogger();
		TraceEnabled = AppLog.Log.IsTraceEnabled;
	}

	/// <summary>
	/// From index start on, each char above 255 is replaced by a backslash, an x and its number
	/// formatted with key 1388. The index then skips the inserted text so it is not rescanned. A
	/// negative start counts as 0.
	/// </summary>
	public static StringBuilder EscapeWideChars(StringBuilder builder, int start)
	{
		if (builder == null)
		{
			return builder;
		}
		for (int i = Math.Max(0, start); i < builder.Length; i++)
		{
			uint code = builder[i];
			if (code > 255U)
			{
				string value = code.ToString(ResourceLookup.GetString(1388), CultureInfo.InvariantCulture);
				builder[i] = '\\';
				builder.Insert(i + 1, 'x');
				builder.Insert(i + 2, value);
				i += 1 + value.Length;
			}
		}
		return builder;
	}

	public static void TraceMessage(string message)
	{
		if (TraceEnabled)
		{
			Log.Trace(message);
		}
	}

	public static void TraceFormat<T1>(string format, T1 argument1)
	{
		if (TraceEnabled)
		{
			Log.Trace(CultureInfo.InvariantCulture, format, argument1);
		}
	}

	public static void TraceFormat<T1, T2>(string format, T1 argument1, T2 argument2)
	{
		if (TraceEnabled)
		{
			Log.Trace(CultureInfo.InvariantCulture, format, argument1, argument2);
		}
	}

	public static void TraceFormat<T1, T2, T3>(string format, T1 argument1, T2 argument2, T3 argument3)
	{
		if (TraceEnabled)
		{
			Log.Trace(CultureInfo.InvariantCulture, format, argument1, argument2, argument3);
		}
	}

	public static void TraceFormat<T1, T2, T3, T4>(string format, T1 argument1, T2 argument2, T3 argument3, T4 argument4)
	{
		if (TraceEnabled)
		{
			Log.Trace(CultureInfo.InvariantCulture, format, new object[] { argument1, argument2, argument3, argument4 });
		}
	}

	public static void Info(string message)
	{
		Log.Info(message);
	}

	public static void InfoIf(bool condition, string message)
	{
		if (condition)
		{
			Log.Info(message);
		}
	}

	/// <summary>
	/// message defaults, through CallerMemberName, to the calling member's name and is logged as the
	/// message.
	/// </summary>
	public static void LogError(Exception ex, [CallerMemberName] string message = "")
	{
		Log.Error(ex, message);
	}

	public static void LogError(string message)
	{
		Log.Error(message);
	}

	public static void LogFatal(Exception ex, [CallerMemberName] string message = "")
	{
		Log.Fatal(ex, message);
	}

	public static string GetCallerName([CallerMemberName] string callerName = "")
	{
		return callerName;
	}
}
