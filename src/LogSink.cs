/// <summary>
/// The type of <see cref="StatusReporter.PrimarySink"/>, which the program leaves null; it has no
/// members of its own.
/// </summary>
internal sealed class LogSink
{
}
