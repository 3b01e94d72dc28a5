// Small working replacement of the Amazon Cognito Sync service (which can't be had here).
// The cloud is the folder named by COGNITO_CLOUD_DIR (default ./cloud), one <dataset>.json per dataset;
// this device's copies live in <persistentDataPath>/cognito/<dataset>.json.
using System;
using System.Collections.Generic;
using System.IO;
using Amazon.CognitoIdentity;
using UnityEngine;

namespace Amazon.CognitoSync.SyncManager
{
    public class CognitoSyncManager
    {
        readonly Dictionary<string, Dataset> _datasets = new Dictionary<string, Dataset>();
        readonly string _localDir = Path.Combine(Application.persistentDataPath, "cognito");
        readonly string _cloudDir = Environment.GetEnvironmentVariable("COGNITO_CLOUD_DIR") is string dir && dir.Length > 0 ? Path.GetFullPath(dir) : null;

        /// <summary>The cloud is the folder COGNITO_CLOUD_DIR names; without the setting, ./cloud, made on first use.</summary>
        public CognitoSyncManager(CognitoAWSCredentials credentials, AmazonCognitoSyncConfig config)
        {
            _cloudDir ??= Directory.CreateDirectory("cloud").FullName;
        }

        public Dataset OpenOrCreateDataset(string datasetName)
        {
            if (!_datasets.TryGetValue(datasetName, out Dataset dataset))
                _datasets[datasetName] = dataset = new Dataset(datasetName, _localDir, _cloudDir);
            return dataset;
        }

        // Drops this device's copies; the next sync pulls every record again. No credentials are kept here.
        public void WipeData(bool wipeCredentialsAndID)
        {
            foreach (Dataset dataset in _datasets.Values) dataset.Clear();
            if (Directory.Exists(_localDir)) Directory.Delete(_localDir, true);
        }
    }

    public class Record
    {
        public string Key { get; }
        public string Value { get; }
        public long SyncCount { get; }
        public Record(string key, string value, long syncCount) { Key = key; Value = value; SyncCount = syncCount; }
    }

    public class SyncConflict
    {
        readonly Record _remote;
        public SyncConflict(Record remote) { _remote = remote; }
        public Record ResolveWithRemoteRecord() => _remote;
    }

    public class DatasetMetadata
    {
        public string DatasetName { get; }
        public DatasetMetadata(string datasetName) { DatasetName = datasetName; }
    }

    public class SyncSuccessEventArgs : EventArgs
    {
        public List<Record> UpdatedRecords { get; }
        public SyncSuccessEventArgs(List<Record> updatedRecords) { UpdatedRecords = updatedRecords; }
    }

    public class SyncFailureEventArgs : EventArgs
    {
        public Exception Exception { get; }
        public SyncFailureEventArgs(Exception exception) { Exception = exception; }
    }
}
