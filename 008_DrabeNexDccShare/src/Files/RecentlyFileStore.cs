/*
 * Keeps recently opened files per host in memory and saves them as JSON to one file. Each host key
 * maps to a list of WorkProjectFileServerInfo. Every public member takes the same lock, and
 * EnsureBucket, which relies on the caller holding that lock, creates a host's empty list the
 * first time it is touched. Load must be called to read the file; TryAddOrUpdate and Reset write
 * it back, while TryRemove changes memory only until the next Save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System.Text.Json;
using DrabeNex.DccShare.Utitlity;

namespace DrabeNex.DccShare.Files;

public sealed class RecentlyFileStore
{
    private readonly string _filePath;
    private readonly object _syncRoot = new object();
    private Dictionary<string, List<WorkProjectFileServerInfo>> _files = new();

    public RecentlyFileStore(string filePath)
    {
        _filePath = filePath;
    }

    public string FilePath => _filePath;

    /// <summary>
    /// Returns the live dictionary, not a copy; the lock covers only the read of the reference, so
    /// any later use of the dictionary happens outside the lock.
    /// </summary>
    public Dictionary<string, List<WorkProjectFileServerInfo>> Files
    {
        get
        {
            lock (_syncRoot)
                return _files;
        }
    }

    public void Load()
    {
        lock (_syncRoot)
        {
            try
            {
                // A missing file leaves the current contents as they are; a read or parse failure
                // replaces them with an empty store.
                if (File.Exists(_filePath))
                {
                    var json = File.ReadAllText(_filePath, Encoding.UTF8);
                    _files = JsonHelper.ToObject<Dictionary<string, List<WorkProjectFileServerInfo>>>(json) ?? new Dictionary<string, List<WorkProjectFileServerInfo>>();
                }
            }
            catch
            {
                _files = new Dictionary<string, List<WorkProjectFileServerInfo>>();
            }
        }
    }

    public List<WorkProjectFileServerInfo> GetRecent(string host)
    {
        lock (_syncRoot)
        {
            // Returns the stored list itself, so any change the caller makes to it alters the
            // store.
            return EnsureBucket(host);
        }
    }

    public WorkProjectFileServerInfo Single(string host, string id)
    {
        lock (_syncRoot)
        {
            // If two entries share an ID, the first one in list order is returned.
            return EnsureBucket(host).FirstOrDefault(item => item.ID == id);
        }
    }

    public void TryAddOrUpdate(string host, WorkProjectFileServerInfo file)
    {
        lock (_syncRoot)
        {
            var bucket = EnsureBucket(host);
            var existing = bucket.FirstOrDefault(item => item.ID == file.ID);
            // An existing entry keeps its identity: only these fields and AddTime are copied over,
            // and the list is then re-sorted newest first.
            if (existing != null)
            {
                existing.ProjectID = file.ProjectID;
                existing.ProjectName = file.ProjectName;
                existing.Title = file.Title;
                existing.Ext = file.Ext;
                existing.LocalFileName = file.LocalFileName;
                existing.AddTime = DateTime.Now;
                bucket.Sort((left, right) => right.AddTime.CompareTo(left.AddTime));
            }
            else
            {
                file.AddTime = DateTime.Now;
                // New entries are appended at the end without sorting, so the list is newest-first
                // only after an update has re-sorted it.
                bucket.Add(file);
            }
        }

        // Save runs after the lock is released and takes it again, so the write includes this
        // change plus any made in between.
        Save();
    }

    public void TryRemove(string host, string id)
    {
        lock (_syncRoot)
        {
            var bucket = EnsureBucket(host);
            var existing = bucket.FirstOrDefault(item => item.ID == id);
            if (existing != null)
                bucket.Remove(existing);
        }
    }

    public void Save()
    {
        lock (_syncRoot)
        {
            try
            {
                var directory = Path.GetDirectoryName(_filePath);
                if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
                    Directory.CreateDirectory(directory);

                // Write errors are swallowed, so after a failed save only the in-memory state has
                // changed.
                File.WriteAllText(_filePath, JsonHelper.ToJson(_files), Encoding.UTF8);
            }
            catch
            {
            }
        }
    }

    public void Reset()
    {
        lock (_syncRoot)
        {
            _files.Clear();
        }

        Save();
    }

    private List<WorkProjectFileServerInfo> EnsureBucket(string host)
    {
        // A null host shares its bucket with the empty-string host.
        var key = host ?? string.Empty;
        if (!_files.TryGetValue(key, out var bucket))
        {
            bucket = new List<WorkProjectFileServerInfo>();
            _files[key] = bucket;
        }

        return bucket;
    }
}
