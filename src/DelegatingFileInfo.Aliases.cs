/// <summary>
/// <see cref="FileEntry3"/> members that <see cref="DelegatingFileInfo"/> forwards to its entry.
/// </summary>
internal sealed partial class DelegatingFileInfo
{
    public uint Crc { get => _file.Crc; set => _file.Crc = value; }
    public int ErrorCode => _file.ErrorCode;
    public bool IsExcluded { get => _file.IsExcluded; set => _file.IsExcluded = value; }
    public int SizeGroupIndex { get => _file.SizeGroupIndex; set => _file.SizeGroupIndex = value; }
    public int LengthGroupIndex { get => _file.LengthGroupIndex; set => _file.LengthGroupIndex = value; }
}
