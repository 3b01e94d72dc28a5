// Small working replacement of the Amazon Cognito Sync service (which can't be had here):
// region, credentials and config types. Nothing here talks to a network.
using UnityEngine;

namespace Amazon
{
    public class RegionEndpoint
    {
        public static readonly RegionEndpoint USEast1 = new RegionEndpoint("us-east-1");
        public string SystemName { get; }
        RegionEndpoint(string systemName) { SystemName = systemName; }
        public static RegionEndpoint GetBySystemName(string systemName) => new RegionEndpoint(systemName);
    }

    public static class UnityInitializer
    {
        // Nothing to attach: sync events are raised from Player.FrameUpdate.
        public static void AttachToGameObject(GameObject gameObject) { }
    }
}

namespace Amazon.CognitoIdentity
{
    public class CognitoAWSCredentials
    {
        public CognitoAWSCredentials(string identityPoolId, RegionEndpoint region) { }
    }
}

namespace Amazon.CognitoSync
{
    public class AmazonCognitoSyncConfig
    {
        public RegionEndpoint RegionEndpoint { get; set; }
    }
}
