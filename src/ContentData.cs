/*
 * Holds five integer values describing one content entry, read from a string-keyed dictionary. The
 * constructor passes its dictionary to UpdateFromDictionary, which fills the serialized private
 * fields. The read-only properties expose those fields unchanged.
 */
using System;
using System.Collections.Generic;

namespace Saga{
    [Serializable]
    public class ContentData
    {
        [UnityEngine.SerializeField,ReadOnly]
        private int _contentType;
        [UnityEngine.SerializeField,ReadOnly]
        private int _contentId;
        [UnityEngine.SerializeField,ReadOnly]
        private int _star;
        [UnityEngine.SerializeField,ReadOnly]
        private int _equipmentType;
        [UnityEngine.SerializeField,ReadOnly]
        private int _contentAmount;
        
        public int contentType => _contentType;

        public int contentId => _contentId;
        public int star => _star;
        public int equipmentType => _equipmentType;
        public int contentAmount => _contentAmount;

        public ContentData(Dictionary<string, object> data)
        {
            UpdateFromDictionary(data);
        }
        /// <summary>
        /// Each field is overwritten only when its key is present, so a partial dictionary updates
        /// just those fields. On construction, any missing key leaves that field at 0. For example,
        /// a dictionary holding only star 3 changes star and keeps the other four values.
        /// </summary>
        public void UpdateFromDictionary(Dictionary<string, object> data)
        {
            if (data.ContainsKey("content_id"))
            {
                _contentId = data["content_id"].ToInt();
            }
            if (data.ContainsKey("content_type"))
            {
                _contentType = data["content_type"].ToInt();
            }
            if (data.ContainsKey("star"))
            {
                _star = data["star"].ToInt();
            }
            if (data.ContainsKey("equipment_type"))
            {
                _equipmentType = data["equipment_type"].ToInt();
            }
            if (data.ContainsKey("content_amount"))
            {
                _contentAmount = data["content_amount"].ToInt();
            }
        }
    }
}
