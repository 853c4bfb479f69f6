/*
 * Turns a downloaded tifo into a ready TifoData: the JSON is parsed, its seat data is unflattened
 * and the id is set, so callers get a complete object.
 */
using UnityEngine;

public class TifoDownloadData {

        private TifoData tifoData;

        public TifoDownloadData(string tifoId, string tifoDataJson) {
                tifoData = JsonUtility.FromJson<TifoData>(tifoDataJson);
                tifoData.UnflattenSeatData();
                tifoData.SetTifoId(tifoId);
        }

        public TifoData TifoData {
                get { return tifoData; }
        }
}
