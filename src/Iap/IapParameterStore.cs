using System.Collections.Generic;
using UnityEngine;
using Minerel.Manager;

namespace Minerel.Iap
{
    public class IapParameterStore : ScriptableObject
    {
        #region singleton
        static IapParameterStore instance;

        public static IapParameterStore I
        {
            get
            {
                if (instance == null)
                {
                    instance = PersistentSingleton<ResourceManager>.I.LoadObject<IapParameterStore>("Iap/IapParameterStore", null);
                }
                return instance;
            }
        }
        #endregion

        [System.Serializable]
        public class SerializablePair
        {
            public string key;
            public string value;
        }

        public List<SerializablePair> Parameters;

        public string GetGooglePlayDeveloperKey()
        {
            // The key is suffixed with GameDefine.Environment, so each environment needs its own
            // entry; if there is no entry, null is returned.
            string key = "GooglePlayDeveloperKey_" + GameDefine.Environment;
            var param = Parameters.Find(a => a.key.Equals(key));
            return param == null ? null : param.value;
        }
    }
}
