/// <summary>
/// <see cref="IFileEntry"/> members that <see cref="DelegatingFileInfo"/> forwards to its entry.
/// </summary>
internal sealed partial class DelegatingFileInfo
{
    public uint Crc { get => _file.Crc; set => _file.Crc = value; }
    public int ErrorCode => _file.ErrorCode;
    public bool IsProtected { get => _file.IsProtected; set => _file.IsProtected = value; }
    public int SizeGroupIndex { get => _file.SizeGroupIndex; set => _file.SizeGroupIndex = value; }
    public int LengthGroupIndex { get => _file.LengthGroupIndex; set => _file.LengthGroupIndex = value; }
}
