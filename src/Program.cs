/*
 * Starts the application: it installs an assembly resolver, checks the runtime, may relaunch
 * itself with a shell verb, installs exception handlers and runs the main form, returning the
 * process exit code. Failures end in SendExceptionReport, which logs the exception, may ask the
 * user, and posts a report built from version, runtime, hardware and view details. HardwareId is
 * filled by a background WMI query and read by later reports. TimerPeriodScope pairs a request for
 * a 1 ms system timer period with restoring the previous period on Dispose.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Management;
using System.Numerics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

internal static class Program
{
    #region [Public Methods and Operators]

    public const bool EnableTrace = false;

    public const string ModeTag = "fx";

    /// <summary>
    /// The generic COM failure HRESULT, used to recognize failing ExternalException errors.
    /// </summary>
    private const int E_FAIL = unchecked((int)0x80004005);

    [STAThread]
    internal static int Run(string[] args)
    {
        // Assembly names starting with resource string 67 or containing string 68 are left to the
        // runtime. Others are looked up by the first comma-separated part of the name, with suffix
        // 69 added if missing. The loaded assembly is returned only when its full name matches the
        // request exactly.
        AppDomain.CurrentDomain.AssemblyResolve += (sender, resolveArgs) =>
        {
            if (resolveArgs.Name.StartsWith(ResourceLookup.GetString(67), StringComparison.OrdinalIgnoreCase) ||
                resolveArgs.Name.Contains(ResourceLookup.GetString(68)))
            {
                return null;
            }

            try
            {
                var assemblyName = resolveArgs.Name.Split(',').First();
                if (!assemblyName.EndsWith(ResourceLookup.GetString(69)))
                    assemblyName += ResourceLookup.GetString(69);

                var assembly = Assembly.LoadFile(FileLocator.FindFile(assemblyName, false));

                // Verify the assembly name matches
                if (assembly.FullName == resolveArgs.Name)
                    return assembly;
            }
            catch
            {
                // Ignore resolution failures - let the runtime handle it
            }

            return null;
        };

        // Catches whatever Main_impl lets escape, shows it, offers a report and returns -1.
        try
        {
            return Main_impl(args);
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.ToString());
            SendExceptionReport(ex, ResourceLookup.GetString(50), true);
            return -1;
        }
    }

    private static int Main_impl(string[] args)
    {
        UpdateChecker.CleanupTemporaryFiles();
        ArchiveReader.Initialize();

        var version = Assembly.GetExecutingAssembly().GetName();
        // 8 * IntPtr.Size gives the process bitness: 4 bytes gives 32 and 8 bytes gives 64.
        AppLog.Info(string.Format(ResourceLookup.GetString(51), version, InformationalVersion, 8 * IntPtr.Size));
        if (Path.DirectorySeparatorChar != '\\' || Path.AltDirectorySeparatorChar != '/')
        {
            AppLog.TraceMessage(string.Format(ResourceLookup.GetString(52), Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
        }

        AppLog.TraceMessage(string.Format(ResourceLookup.GetString(53), FileLocator.BaseDirectory));
        AppLog.TraceMessage(string.Format(ResourceLookup.GetString(54), FileLocator.RootDirectory));
        AppLog.TraceMessage(ResourceLookup.GetString(55) + Environment.CurrentDirectory + "'");
        try
        {
            FrameworkDescription = RuntimeInformation.FrameworkDescription;
            // Exit code 2 means the runtime check failed, and the user has already been shown a
            // message.
            if (!FrameworkCheck())
                return 2;

            var exeFile = Process.GetCurrentProcess().MainModule?.FileName;
            var osVersion = Environment.OSVersion;
            // Relaunches with shell verb 56 only when not elevated, outside the debugger and when
            // SearchSettings.HasCache is set, re-quoting the arguments for the new command line.
            // The parent waits up to 5 seconds and returns the child's exit code if it finished,
            // otherwise 0. When Process.Start returns null or throws, startup continues in this
            // process.
            if (!ArchiveReader.IsAdministrator() && !Debugger.IsAttached && SearchSettings.HasCache)
            {
                var arguments = string.Join(" ", args.Select(QuoteArgument));
                var startInfo = new ProcessStartInfo(exeFile, arguments) { Verb = ResourceLookup.GetString(56), UseShellExecute = true };
                try
                {
                    var proc = Process.Start(startInfo);
                    if (proc != null)
                    {
                        proc.WaitForExit(5000);
                        return proc.HasExited ? proc.ExitCode : 0;
                    }
                }
                catch (Exception e)
                {
                    AppLog.Log.Error(ResourceLookup.GetString(57) + e.Message);
                }
            }

            // Handlers go in after the relaunch check, so only the process that runs the form
            // installs them.
            Application.ThreadException += SwallowApplicationExceptions;
            AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;

            // The WMI query runs without being awaited, so it does not delay the form. HardwareId stays
            // empty until it finishes, and any report sent earlier carries an empty value.
            _ = Task.Run(() =>
            {
                HardwareId = ReadHardwareId();
                AppLog.Log.Info(string.Format(ResourceLookup.GetString(2079), FrameworkDescription, HardwareId, osVersion, 8 * IntPtr.Size,
                                                 Vector<byte>.Count, Vector.IsHardwareAccelerated));
            });

            // Benchmarks run synchronously before the form when any argument equals resource
            // string 2078, ignoring case.
            if (args.Any(arg => arg.Equals(ResourceLookup.GetString(2078), StringComparison.OrdinalIgnoreCase)))
            {
                CodecBenchmark.RunBenchmarks();
                CodecBenchmark.RunChecksumBenchmark();
            }

            WmiDriveInfo.WmiDriveInfoLoader.LoadHddInfoAsync();

            UpdateChecker.RemoveOldUpdateFolders();

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Blocks until the main form closes; only then is the trace written and 0 returned.
            Application.Run(new FormStyler());

            AppLog.Log.Trace(ResourceLookup.GetString(58));
            return 0;
        }
        catch (Exception e)
        {
            MessageBox.Show(e.ToString());
            SendExceptionReport(e, ResourceLookup.GetString(59), true);
            return -1;
        }
    }

    /// <summary>
    /// The lambda touches tuples and ZipArchiveMode, so a runtime lacking those types throws when
    /// it runs. The catch shows an error message worded by Localizer.IsWindowsPlatform, opens
    /// target 65 through the shell and returns false.
    /// </summary>
    private static bool FrameworkCheck()
    {
        try
        {
            return new Func<int>(() =>
            {
                var (x, y) = (0, 0);
                var mode = ZipArchiveMode.Read;
                mode.GetType();
                return x + y;
            })() == 0; // Causes TypeLoadException if stuff fails
        }
        catch
        {
            var message = string.Format(ResourceLookup.GetString(60), FrameworkDescription, AssemblyVersion) +
                      string.Format(ResourceLookup.GetString(61), AssemblyVersion);
            if (Localizer.IsWindowsPlatform())
            {
                message = string.Format(ResourceLookup.GetString(62), FrameworkDescription, AssemblyVersion) +
                      string.Format(ResourceLookup.GetString(63), AssemblyVersion);
            }

            MessageBox.Show(message, ResourceLookup.GetString(64), MessageBoxButtons.OK, MessageBoxIcon.Error);

            try
            {
                Process.Start(new ProcessStartInfo(ResourceLookup.GetString(65)) { UseShellExecute = true });
            }
            catch { }

            return false;
        }
    }

    /// <summary>
    /// Arguments already wrapped in double quotes pass unchanged. Others get a leading quote and
    /// resource string 66 appended.
    /// </summary>
    private static string QuoteArgument(string arg) =>
        (arg.StartsWith("\"", StringComparison.Ordinal) && arg.EndsWith("\"", StringComparison.Ordinal) ? arg : "\"" + arg + ResourceLookup.GetString(66));

    /// <summary>
    /// ExceptionObject may not be an Exception. The cast then gives null and SendExceptionReport
    /// returns at once.
    /// </summary>
    private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs args) =>
        SendExceptionReport(args.ExceptionObject as Exception, ResourceLookup.GetString(70), true);

    private static void SwallowApplicationExceptions(object sender, ThreadExceptionEventArgs args)
    {
        AppLog.LogFatal(args.Exception, ResourceLookup.GetString(71));
        // With askUser false the exception is logged but not sent, because SendExceptionReport
        // returns before building the message.
        SendExceptionReport(args.Exception, ResourceLookup.GetString(72), false);
    }

    private static void SendExceptionReport(Exception ex, string additionalInfo, bool askUser = true)
    {
        if (ex == null)
            return;
        AppLog.LogFatal(ex, additionalInfo + ResourceLookup.GetString(73));
        var gdiCountMsg = string.Empty;
        // For an ExternalException with the E_FAIL code or message text 74, the main form's GDI
        // object count (0 if there is no form) is added to the report and a garbage collection is
        // forced.
        if (ex is ExternalException && (ex.HResult == E_FAIL || ex.Message.Contains(ResourceLookup.GetString(74))))
        {
            var gdiObjectCount = FormStyler.Instance?.GetGdiObjectCount();
            gdiCountMsg = string.Format(ResourceLookup.GetString(75), gdiObjectCount ?? 0);
            GC.Collect();
        }

        var assemblyName = Assembly.GetExecutingAssembly().GetName();
        // When ParallelScope.StartHasFailed is set, only message 173 is shown and no report is
        // offered.
        if (ParallelScope.StartHasFailed)
        {
            MessageBox.Show(StringTable.Message173);
            return;
        }

        var msg = StringExtensions.FormatWith(StringTable.Message175, ex);
        msg += ResourceLookup.GetString(76) + StringTable.Message176;
        if (askUser)
        {
            // Only a Yes answer sends the report; No and Cancel both return.
            askUser = MessageBox.Show(msg, StringTable.Message174, MessageBoxButtons.YesNoCancel,
                                                  MessageBoxIcon.Error) == DialogResult.Yes;
        }

        if (!askUser)
            return;

        try
        {
            var dotNetVersion = Environment.Version;
            var systemVersion = Environment.OSVersion;
            var msgBody = string.Format(ResourceLookup.GetString(77), assemblyName, InformationalVersion)
                          + string.Format(ResourceLookup.GetString(78), ex)
                          + ResourceLookup.GetString(79) + SearchSettings.Instance.LastSourceFilter + "]"
                          + string.Format(ResourceLookup.GetString(80), dotNetVersion, FrameworkDescription)
                          + string.Format(ResourceLookup.GetString(81), systemVersion, HardwareId)
                          + ResourceLookup.GetString(82) + additionalInfo;
            if (gdiCountMsg.Length > 0)
                msgBody += "\n" + gdiCountMsg;

            // Details from the active view and the status reporter are optional, and any failure
            // while gathering them is ignored so the report still goes out.
            try
            {
                var activeView = FormStyler.Instance?.ActiveView;
                if (activeView != null && !activeView.IsClosed)
                    msgBody += ResourceLookup.GetString(83) + activeView.Text + ResourceLookup.GetString(84) + activeView.GetSelectionInfo() + "'";

                var reporter = FormStyler.Instance?.StatusPanel.Reporter;

                if (reporter != null)
                {
                    var report = reporter.GetReport();
                    msgBody += ResourceLookup.GetString(85) + report;
                }
            }
            catch { }

            // The address returned by the upload is shown when it has a value. An error while
            // sending is shown as its message only.
            var url = UpdateChecker.SendErrorReport(msgBody);
            if (StringExtensions.HasValue(url))
            {
                MessageBox.Show(url);
            }
        }
        catch (Exception reportError)
        {
            MessageBox.Show(reportError.Message);
        }
    }

    public static Version AssemblyVersion
        => Assembly.GetExecutingAssembly().GetName().Version;

    public static string InformationalVersion
    {
        get
        {
            try
            {
                var attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyInformationalVersionAttribute), false);
                if (attributes.Length == 0)
                    return string.Empty;
                // "+" is used to build hash at end of git tag, use only part before it
                var version = ((AssemblyInformationalVersionAttribute)attributes[0]).InformationalVersion;
                // For example, 1.4.2+a1b2c3 becomes 1.4.2. A missing attribute gives an empty
                // string, and any exception gives resource string 86.
                if (version.Contains('+'))
                    version = version.Split('+').FirstOrDefault();
                return version ?? string.Empty;
            }
            catch
            {
                return ResourceLookup.GetString(86);
            }
        }
    }

    /// <summary>
    /// Runs WMI query 87 and returns property 1035 of the first result as a string. No result or
    /// any error yields an empty string.
    /// </summary>
    public static string ReadHardwareId()
    {
        try
        {
            using var searcher = new ManagementObjectSearcher(ResourceLookup.GetString(87));
            using var results = searcher.Get();
            return StringExtensions.ToStringSafe(
                results.Cast<ManagementObject>()
                       .Select(managementObject => managementObject.GetPropertyValue(ResourceLookup.GetString(1035))).FirstOrDefault());
        }
        catch
        {
            return string.Empty;
        }
    }

    #endregion

    #region [Constants]

    public static readonly bool Is32Bit = IntPtr.Size == 4;

    public static readonly bool Is64Bit = IntPtr.Size == 8;

    private static string FrameworkDescription = string.Empty;

    /// <summary>
    /// Written by the background task started in Main_impl and read by SendExceptionReport, so it
    /// may still be empty when a report is built.
    /// </summary>
    private static string HardwareId = string.Empty;

    #endregion
}

internal struct TimerPeriodScope : IDisposable
{
    private bool periodChanged;

    private uint previousPeriod;

    #region [Methods and Operators]

    public static TimerPeriodScope Begin()
    {
        var scope = new TimerPeriodScope();
        // periodChanged records whether the 1 ms request succeeded, and previousPeriod holds the
        // period to put back.
        scope.periodChanged = ArchiveReader.NativeMethods.SetTimerPeriod(1u, out scope.previousPeriod);

        return scope;
    }

    public void Dispose()
    {
        // A default instance, or one whose request failed, disposes without touching the timer
        // period.
        if (periodChanged)
        {
            ArchiveReader.NativeMethods.SetTimerPeriod(previousPeriod, out _);
        }
    }

    #endregion
}
