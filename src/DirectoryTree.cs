using System.Collections.Generic;
using System.IO;

/// <summary>
/// A tree of <see cref="DirectoryNode"/>s: one node per folder path.
/// </summary>
internal sealed class DirectoryTree
{
    private readonly Dictionary<string, DirectoryNode> _nodes = new Dictionary<string, DirectoryNode>();

    /// <summary>The tree of the live file system.</summary>
    public static DirectoryTree Instance { get; } = new DirectoryTree();

    /// <summary>The nodes were loaded from an index.</summary>
    public bool IsVirtual { get; set; }

    /// <summary>
    /// The node of the folder <paramref name="path"/>, created with its missing ancestors.
    /// </summary>
    public DirectoryNode GetOrAddDirectory(string path)
    {
        string trimmed = path.TrimEnd(Path.DirectorySeparatorChar);
        if (trimmed.Length == 0)
            trimmed = path;

        lock (_nodes)
        {
            if (_nodes.TryGetValue(trimmed, out var node))
                return node;
        }

        string parentPath = Path.GetDirectoryName(trimmed);
        var parent = string.IsNullOrEmpty(parentPath) ? null : GetOrAddDirectory(parentPath);
        return Add(trimmed, new DirectoryNode(this, parent, trimmed, false));
    }

    /// <summary>
    /// The node of the folder <paramref name="path"/> inside the archive <paramref name="bracedKey"/>
    /// ("{archive path}"); its parent is the archive's root node.
    /// </summary>
    public DirectoryNode GetOrCreate(string bracedKey, string path)
    {
        DirectoryNode root;
        lock (_nodes)
        {
            if (!_nodes.TryGetValue(bracedKey, out root))
                _nodes[bracedKey] = root = new DirectoryNode(this, null, bracedKey, true);
        }

        return Add(bracedKey + "|" + path, new DirectoryNode(this, root, path, true));
    }

    private DirectoryNode Add(string key, DirectoryNode node)
    {
        lock (_nodes)
        {
            if (_nodes.TryGetValue(key, out var existing))
                return existing;
            _nodes[key] = node;
            return node;
        }
    }
}
