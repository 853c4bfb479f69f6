/*
 * Top-level shape of the store lookup JSON; only the first entry of results is read.
 */
using System;

[Serializable]
public class AppleStoreLookupData {
        public AppleStoreAppData[] results;
}
