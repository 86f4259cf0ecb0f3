/*
 * Maps paths and directory nodes to per-drive semaphores that cap concurrent IO, and acquires one
 * or two of them as a disposable pair. RegisterMountPoints adds a semaphore for each group of
 * mount points. Lookups try registered semaphores in registration order, then the SSD semaphore,
 * then fall back to the default one. GetSemaphoreForFile memoises results per root path in
 * RootCache, which registration and Reset clear so stale mappings are dropped. LockPair takes the
 * busier drive first with a long wait, then the other with a short wait, releasing and swapping
 * when the second wait fails.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;

internal sealed class DriveThrottler
{
    /// <summary>
    /// Fallback for empty, virtual, unresolved, archive or unmatched paths. It has one slot and no
    /// mount points, so it never matches a prefix itself.
    /// </summary>
    public DriveSemaphore DefaultSemaphore { get; } = new(1, null, false);

    /// <summary>
    /// Starts without mount points, so it matches nothing until replaced by a semaphore that has
    /// some.
    /// </summary>
    public DriveSemaphore SsdSemaphore { get; set; } = new(1, null, true);
    private readonly List<DriveSemaphore> driveSemaphores = new();
    private readonly ConcurrentDictionary<string, DriveSemaphore> RootCache = new();
    /// <summary>
    /// Bounds the wait on the first semaphore of a pair; SecondaryWaitTimeoutMs bounds the second,
    /// so a slow drive does not keep the first slot taken for long.
    /// </summary>
    public int WaitTimeoutMs { get; } = 120_000;
    public int SecondaryWaitTimeoutMs { get; } = 500;

    public DriveThrottler()
    {
    }

    public void RegisterMountPoints(IList<string> mountPoints, int maxDegreeOfParallelism, bool isSsd)
    {
        driveSemaphores.Add(new DriveSemaphore(maxDegreeOfParallelism, mountPoints, isSsd));
        // Cached roots may now belong to the new semaphore, so all memoised results are dropped.
        RootCache.Clear();
    }

    /// <summary>
    /// Gets the available <see cref="DriveSemaphore"/> of the <paramref name="path"/>
    /// </summary>
    public DriveSemaphore GetSemaphoreForPath(string path)
    {
        if (StringExtensions.HasNoLength(path))
            return DefaultSemaphore;
        if (DelegatingFileInfo.IsBracedArchivePath(path))
            return DefaultSemaphore;
        // Wildcards are removed and a trailing separator is added before the path is resolved and
        // matched case-insensitively by prefix against mount points.
        path = path.Replace("*", string.Empty);
        path = FilePath.EnsureTrailingSeparator(path);
        var root = FilePath.ToText(PathResolver.ResolveFinalPath(FilePath.FromText(path)));
        // The first match wins across semaphores in registration order. Each semaphore's mount
        // points are sorted longest first, so its most specific one is tested first. Results here
        // are not cached.
        for (int i = 0; i < driveSemaphores.Count; i++)
        {
            for (int j = 0; j < driveSemaphores[i].MountPoints.Count; j++)
            {
                if (root.StartsWith(driveSemaphores[i].MountPoints[j], StringComparison.OrdinalIgnoreCase))
                    return driveSemaphores[i];
            }
        }

        for (int j = 0; j < SsdSemaphore.MountPoints.Count; j++)
        {
            if (root.StartsWith(SsdSemaphore.MountPoints[j], StringComparison.OrdinalIgnoreCase))
                return SsdSemaphore;
        }
        return DefaultSemaphore;
    }

    /// <summary>
    /// Gets the available <see cref="DriveSemaphore"/> of the <paramref name="file"/>
    /// </summary>
    public DriveSemaphore GetSemaphoreForFile(DirectoryNode file)
    {
        if (file.IsVirtual)
            return DefaultSemaphore;
        var rootNode = file.GetRoot();
        if (rootNode.IsUnresolved)
            return DefaultSemaphore;
        var root = rootNode.FullPath;
        // A cache hit skips the prefix scan; misses are stored too, including the default
        // fallback.
        if (RootCache.TryGetValue(root, out var cachedSemaphore))
            return cachedSemaphore;
        for (int i = 0; i < driveSemaphores.Count; i++)
        {
            for (int j = 0; j < driveSemaphores[i].MountPoints.Count; j++)
            {
                if (root.StartsWith(driveSemaphores[i].MountPoints[j], StringComparison.OrdinalIgnoreCase))
                {
                    RootCache[root] = driveSemaphores[i];
                    return driveSemaphores[i];
                }
            }
        }

        for (int j = 0; j < SsdSemaphore.MountPoints.Count; j++)
        {
            if (root.StartsWith(SsdSemaphore.MountPoints[j], StringComparison.OrdinalIgnoreCase))
            {
                RootCache[root] = SsdSemaphore;
                return SsdSemaphore;
            }
        }
        RootCache[root] = DefaultSemaphore;
        return DefaultSemaphore;
    }

    public DriveSemaphore.LockPair Lock(DriveSemaphore drive1)
    {
        return LockPair(drive1, null);
    }

    public DriveSemaphore.LockPair LockPair(DriveSemaphore drive1, DriveSemaphore drive2)
    {
        bool swap<T>(ref T a, ref T b)
        {
            var t = b;
            b = a;
            a = t;
            return true;
        }

        // A single null argument collapses to the other; both null returns None, whose Dispose
        // does nothing.
        if (drive1 == null)
        {
            if (drive2 == null)
            {
                // do not acquire a lock
                return DriveSemaphore.LockPair.None;
            }
            else
            {
                drive1 = drive2;
            }
        }
        // enter only once when both paths are on the same drive
        if (drive1 == drive2 || drive2 == null)
        {
            // The same token fills both slots. LockToken.Dispose releases only while IsLocked, so
            // disposing the pair releases once.
            var token = drive1.Enter(WaitTimeoutMs);
            return new(token, token);
        }
        // for implicit deadlock prevention drive1 should be faster than drive2
        if (drive2.AvailableLocks < drive1.AvailableLocks)
        {
            // After this, drive1 has no more free slots than drive2. With drive1 at 3 free and
            // drive2 at 1, they swap, so the drive with 1 free slot is waited on first.
            swap(ref drive1, ref drive2);
        }
        while (true)
        {
            var token1 = drive1.Enter(WaitTimeoutMs);
            // If the first wait times out, the returned pair holds an unlocked token and disposing
            // it releases nothing.
            if (token1.IsLocked == false)
                return new(token1, token1);
            var token2 = drive2.Enter(SecondaryWaitTimeoutMs);
            if (token2.IsLocked)
            {
                return new(token1, token2);
            }
            else
            {
                // not greedy and one of them is slow, release and swap to avoid starvation
                token1.Dispose();
                // The drive that just timed out becomes the first, so the next round waits on it
                // with the long timeout. The loop repeats until both are held or a first wait
                // times out.
                swap(ref drive1, ref drive2);
            }
        }
    }

    public void Reset()
    {
        // Clears registrations and both caches; DefaultSemaphore and SsdSemaphore are kept.
        driveSemaphores.Clear();
        RootCache.Clear();
        PathResolver.ClearCache();
    }
}

internal sealed class DriveSemaphore
{
    private static int _id;
    /// <summary>
    /// Interlocked.Increment on the shared counter gives each instance a distinct Id, which serves
    /// as its hash code.
    /// </summary>
    public int Id { get; } = Interlocked.Increment(ref _id);
    private SemaphoreSlim SemaphoreSlim { get; }
    public int MaxDegreeOfParallelism { get; }
    /// <summary>
    /// Ordered by length, longest first
    /// </summary>
    public IList<string> MountPoints { get; } = EmptyArray<string>.Empty;
    public bool IsSsd { get; }
    public bool HasMountPoints => MountPoints.Count > 0;
    public bool HasNoMountPoints => !HasMountPoints;
    public int AvailableLocks => SemaphoreSlim.CurrentCount;

    /// <summary>
    /// </summary>
    /// <param name="maxDegreeOfParallelism">Max Io bandwith</param>
    /// <param name="mountPoints">Provided directory list, IO bandwith shared per directory</param>
    /// <param name="isSsd"></param>
    public DriveSemaphore(int maxDegreeOfParallelism, IList<string> mountPoints, bool isSsd)
    {
        // Clamped so a count of 0 or less still allows one holder; for example, 0 becomes 1.
        MaxDegreeOfParallelism = Math.Max(1, maxDegreeOfParallelism);
        SemaphoreSlim = new(MaxDegreeOfParallelism);
        IsSsd = isSsd;
        if (mountPoints != null)
        {
            // Sorted by length descending, then alphabetically; null mount points keep the empty
            // default list.
            MountPoints = mountPoints.OrderByDescending(a => a.Length).ThenBy(a => a).ToList();
        }
    }

    public LockToken Enter(int millisecondsTimeout)
    {
        // Wait returns false on timeout, and the token records this so Dispose releases only slots
        // actually taken.
        var inLock = SemaphoreSlim.Wait(millisecondsTimeout);
        return new(this, inLock);
    }

    public void Exit()
    {
        try
        {
            // Release throws if the count would exceed MaxDegreeOfParallelism; the error is logged
            // instead of propagated.
            SemaphoreSlim.Release();
        }
        catch (Exception ex)
        {
            AppLog.LogError(ex, ResourceLookup.GetString(1288));
        }
    }

    public override bool Equals(object obj)
    {
        // obj is typed as object, so this compares references.
        return obj == this;
    }

    public override int GetHashCode()
    {
        return Id;
    }

    public override string ToString()
    {
        return $"AvailableLocksCount: {AvailableLocks}/{MaxDegreeOfParallelism}, MountPoints: {string.Join(",", MountPoints.OrderBy(a => a))}, IsKnownDrive: {HasMountPoints}";
    }

    public class LockToken : IDisposable
    {
        private readonly DriveSemaphore parent;
        private bool _inLock;
        public bool IsLocked { get => _inLock; private set => _inLock = value; }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public LockToken(DriveSemaphore driveSemaphore, bool inLock)
        {
            parent = driveSemaphore;
            IsLocked = inLock;
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Dispose()
        {
            // IsLocked is cleared after the release, so a second Dispose on the same token does
            // nothing.
            if (IsLocked)
            {
                parent.Exit();
                IsLocked = false;
            }
        }
    }

    public readonly struct LockPair : IDisposable
    {
        private readonly LockToken drive1SemaphoreEnterToken;
        private readonly LockToken drive2SemaphoreEnterToken;

        public LockPair(LockToken drive1SemaphoreEnterToken, LockToken drive2SemaphoreEnterToken)
        {
            this.drive1SemaphoreEnterToken = drive1SemaphoreEnterToken;
            this.drive2SemaphoreEnterToken = drive2SemaphoreEnterToken;
        }

        public static LockPair None = new(null, null);

        public void Dispose()
        {
            drive1SemaphoreEnterToken?.Dispose();
            drive2SemaphoreEnterToken?.Dispose();
        }
    }
}
