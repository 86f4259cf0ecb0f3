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
	/// From index arg1 on, each char above 255 is replaced by a backslash, an x and its number
	/// formatted with key 1388. The index then skips the inserted text so it is not rescanned. A
	/// negative start counts as 0.
	/// </summary>
	public static StringBuilder EscapeWideChars(StringBuilder arg0, int arg1)
	{
		if (arg0 == null)
		{
			return arg0;
		}
		for (int i = Math.Max(0, arg1); i < arg0.Length; i++)
		{
			char c = arg0[i];
			uint num = c;
			if (num > 255U)
			{
				string value = num.ToString(ResourceLookup.GetString(1388), CultureInfo.InvariantCulture);
				arg0[i] = '\\';
				arg0.Insert(i + 1, 'x');
				arg0.Insert(i + 2, value);
				i += 1 + value.Length;
			}
		}
		return arg0;
	}

	public static void TraceMessage(string arg0)
	{
		if (TraceEnabled)
		{
			Log.Trace(arg0);
		}
	}

	public static void TraceFormat<T1>(string arg0, T1 arg1)
	{
		if (TraceEnabled)
		{
			Log.Trace(CultureInfo.InvariantCulture, arg0, arg1);
		}
	}

	public static void TraceFormat<T1, T2>(string arg0, T1 arg1, T2 arg2)
	{
		if (TraceEnabled)
		{
			Log.Trace(CultureInfo.InvariantCulture, arg0, arg1, arg2);
		}
	}

	public static void TraceFormat<T1, T2, T3>(string arg0, T1 arg1, T2 arg2, T3 arg3)
	{
		if (TraceEnabled)
		{
			Log.Trace(CultureInfo.InvariantCulture, arg0, arg1, arg2, arg3);
		}
	}

	public static void TraceFormat<T1, T2, T3, T4>(string arg0, T1 arg1, T2 arg2, T3 arg3, T4 arg4)
	{
		if (TraceEnabled)
		{
			Log.Trace(CultureInfo.InvariantCulture, arg0, new object[] { arg1, arg2, arg3, arg4 });
		}
	}

	public static void Info(string arg0)
	{
		Log.Info(arg0);
	}

	public static void InfoIf(bool arg0, string arg1)
	{
		if (arg0)
		{
			Log.Info(arg1);
		}
	}

	/// <summary>
	/// arg1 defaults, through CallerMemberName, to the calling member's name and is logged as the
	/// message.
	/// </summary>
	public static void LogError(Exception arg0, [CallerMemberName] string arg1 = "")
	{
		Log.Error(arg0, arg1);
	}

	public static void LogError(string arg0)
	{
		Log.Error(arg0);
	}

	public static void LogFatal(Exception arg0, [CallerMemberName] string arg1 = "")
	{
		Log.Fatal(arg0, arg1);
	}

	public static string GetCallerName([CallerMemberName] string arg0 = "")
	{
		return arg0;
	}
}
