/*
 * Shape of one app entry in the store lookup JSON that JsonUtility fills.
 */
using System;

[Serializable]
public class AppleStoreAppData {
        public string trackName;
        public string bundleId;
        public float version;
}
