using System.Collections.Generic;
using System.Runtime.CompilerServices;

/// <summary>
/// Class which stores information about string modification steps which are separate.
/// </summary>
internal sealed class FileOperationLog
{
    #region Private Fields

    /// <summary>
    /// The list is readonly and only ever cleared in place. A list returned by AsList therefore
    /// stays tied to this history.
    /// </summary>
    private readonly OperationList<FileOperationEntry> _modificationDetailsList = new OperationList<FileOperationEntry>();

    #endregion Private Fields

    #region Public Properties

    /// <summary>
    /// Number of modifications in history.
    /// </summary>
    public int Count => _modificationDetailsList.Count;

    #endregion Public Properties



    #region Public Methods

    /// <summary>
    /// Clears history.
    /// </summary>
    public void Clear()
    {
        _modificationDetailsList.Clear();
    }

    /// <summary>
    /// Adds modification to history.
    /// </summary>
    /// <param name="modificationDetails">Added modification's details.</param>
    public void Add(FileOperationEntry modificationDetails)
    {
        _modificationDetailsList.Add(modificationDetails);
    }

    /// <summary>
    /// Returns stored modifications in form of list.
    /// </summary>
    /// <returns>Stored modifications.</returns>
    public IList<FileOperationEntry> AsList()
    {
        // Returns the stored list itself, not a copy. Changes made through it alter the history
        // and Count.
        return _modificationDetailsList;
    }

    #endregion Public Methods
}
