/*
 * One search hit. The private fields carry SerializeField, so Unity's serializer can fill them,
 * and all but TifoId are read-only after that.
 */
using UnityEngine;

public class TifoSearchResultData {

        [SerializeField]
        private string tifoId;
        public string TifoId {
                get { return tifoId; }
                set { tifoId = value; }
        }

        [SerializeField]
        private string uploadId;
        public string UploadId {
                get { return uploadId; }
        }

        [SerializeField]
        private string league;
        public string League {
                get { return league; }
        }

        [SerializeField]
        private string caption;
        public string Caption {
                get { return caption; }
        }

        /// <summary>
        /// The serialized key is ratingAverage, even though the property is named Rating.
        /// </summary>
        [SerializeField]
        private float ratingAverage;
        public float Rating {
                get { return ratingAverage; }
        }

        [SerializeField]
        private long views;
        public long Views {
                get { return views; }
        }
}
