// Small working replacement of the Amazon Cognito Sync service (which can't be had here): a dataset.
// Local file <persistentDataPath>/cognito/<name>.json: { key: { "Value", "SyncCount", "Dirty" (only while unsynced) } }.
// Cloud file <COGNITO_CLOUD_DIR>/<name>.json: { "SyncCount": n, "Records": { key: { "Value", "SyncCount" } } };
// each push raises the dataset's SyncCount and stamps the pushed records with it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace Amazon.CognitoSync.SyncManager
{
    public class Dataset
    {
        public delegate bool SyncConflictDelegate(Dataset dataset, List<SyncConflict> conflicts);
        public delegate bool DatasetMergedDelegate(Dataset dataset, List<string> datasetNames);
        public delegate bool DatasetDeletedDelegate(Dataset dataset);

        class Entry
        {
            public string Value;
            public long SyncCount;
            public bool Dirty;
            public bool ShouldSerializeDirty() => Dirty;
        }

        class CloudFile
        {
            public long SyncCount;
            public Dictionary<string, Entry> Records = new Dictionary<string, Entry>();
        }

        public event EventHandler<SyncSuccessEventArgs> OnSyncSuccess;
        public event EventHandler<SyncFailureEventArgs> OnSyncFailure;
        public SyncConflictDelegate OnSyncConflict;
        // Kept for the callers; never raised here (no identities merge, no dataset is deleted).
        public DatasetMergedDelegate OnDatasetMerged;
        public DatasetDeletedDelegate OnDatasetDeleted;
        public DatasetMetadata Metadata { get; }

        readonly string _localPath, _cloudDir;
        readonly Dictionary<string, Entry> _records;
        bool _syncing;

        internal Dataset(string name, string localDir, string cloudDir)
        {
            Metadata = new DatasetMetadata(name);
            _localPath = Path.Combine(localDir, name + ".json");
            _cloudDir = cloudDir;
            _records = File.Exists(_localPath)
                ? JsonConvert.DeserializeObject<Dictionary<string, Entry>>(File.ReadAllText(_localPath))
                : new Dictionary<string, Entry>();
        }

        public IDictionary<string, string> ActiveRecords =>
            _records.Where(r => r.Value.Value != null).ToDictionary(r => r.Key, r => r.Value.Value);

        public string Get(string key) => _records.TryGetValue(key, out Entry entry) ? entry.Value : null;

        public void Put(string key, string value)
        {
            _records[key] = new Entry { Value = value, SyncCount = _records.TryGetValue(key, out Entry old) ? old.SyncCount : 0, Dirty = true };
            SaveLocal();
        }

        public void Resolve(List<Record> resolvedRecords)
        {
            foreach (Record record in resolvedRecords)
                _records[record.Key] = new Entry { Value = record.Value, SyncCount = record.SyncCount };
            SaveLocal();
        }

        // The push is written now (a sync started at quit still lands); as the service answers later, the pulled
        // records land on the next frame, with OnSyncSuccess. OnSyncFailure is raised on the next frame too.
        public void SynchronizeAsync()
        {
            if (_syncing) return; // called again from a conflict handler: the running sync covers it
            _syncing = true;
            // Unlike the Cognito Sync SDK, which exchanges records with the service over the
            // network, a sync here fails only on local causes. These are a missing cloud folder,
            // the cloud file being held by another sync (it is opened with FileShare.None),
            // unreadable JSON, or a conflict handler that returns false. Each failure reaches
            // OnSyncFailure on a later frame.
            try
            {
                IDictionary<string, string> before = ActiveRecords;
                if (!Directory.Exists(_cloudDir)) throw new DirectoryNotFoundException("Cognito cloud folder not found: " + _cloudDir);
                using (FileStream stream = new FileStream(Path.Combine(_cloudDir, Metadata.DatasetName + ".json"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None))
                {
                    CloudFile cloud;
                    using (StreamReader reader = new StreamReader(stream, leaveOpen: true))
                        cloud = JsonConvert.DeserializeObject<CloudFile>(reader.ReadToEnd()) ?? new CloudFile();

                    List<SyncConflict> conflicts = _records
                        .Where(l => l.Value.Dirty && cloud.Records.TryGetValue(l.Key, out Entry c) && c.SyncCount > l.Value.SyncCount)
                        .Select(l => new SyncConflict(new Record(l.Key, cloud.Records[l.Key].Value, cloud.Records[l.Key].SyncCount))).ToList();
                    if (conflicts.Count > 0)
                    {
                        if (OnSyncConflict == null) Resolve(conflicts.Select(c => c.ResolveWithRemoteRecord()).ToList());
                        else if (!OnSyncConflict(this, conflicts)) throw new InvalidOperationException("Sync conflicts were not resolved");
                    }

                    List<KeyValuePair<string, Entry>> dirty = _records.Where(r => r.Value.Dirty).ToList();
                    if (dirty.Count > 0)
                    {
                        cloud.SyncCount++;
                        foreach (KeyValuePair<string, Entry> r in dirty)
                            cloud.Records[r.Key] = new Entry { Value = r.Value.Value, SyncCount = cloud.SyncCount };
                        stream.SetLength(0);
                        using (StreamWriter writer = new StreamWriter(stream, leaveOpen: true))
                            writer.Write(JsonConvert.SerializeObject(cloud, Formatting.Indented));
                        foreach (KeyValuePair<string, Entry> r in dirty) { r.Value.SyncCount = cloud.SyncCount; r.Value.Dirty = false; }
                    }

                    SaveLocal();
                    OnNextFrame(() =>
                    {
                        foreach (KeyValuePair<string, Entry> c in cloud.Records)
                            if (!_records.TryGetValue(c.Key, out Entry l) || l.SyncCount < c.Value.SyncCount)
                                _records[c.Key] = new Entry { Value = c.Value.Value, SyncCount = c.Value.SyncCount };
                        SaveLocal();
                        List<Record> updated = _records.Where(r => !before.TryGetValue(r.Key, out string v) || v != r.Value.Value)
                            .Select(r => new Record(r.Key, r.Value.Value, r.Value.SyncCount)).ToList();
                        OnSyncSuccess?.Invoke(this, new SyncSuccessEventArgs(updated));
                    });
                }
            }
            catch (Exception e)
            {
                OnNextFrame(() => OnSyncFailure?.Invoke(this, new SyncFailureEventArgs(e)));
            }
            finally
            {
                _syncing = false;
            }
        }

        internal void Clear() => _records.Clear();

        void SaveLocal()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_localPath));
            File.WriteAllText(_localPath, JsonConvert.SerializeObject(_records, Formatting.Indented));
        }

        static readonly List<Action> _pending = new List<Action>();

        static void OnNextFrame(Action action)
        {
            if (_pending.Count == 0) Player.FrameUpdate += RaisePending;
            _pending.Add(action);
        }

        static void RaisePending()
        {
            Player.FrameUpdate -= RaisePending;
            Action[] actions = _pending.ToArray();
            _pending.Clear();
            foreach (Action action in actions) action();
        }
    }
}
