/*
 * Lazily creates a single hidden GameObject carrying this component the first time pInstance is
 * read, then returns that same component on later reads.
 */
using System.Collections.Generic;
using System.Collections;

using UnityEngine;
using Comparer = System.Collections.Generic.Comparer<string>;
using System.Xml.Serialization;

namespace I2.Loc
{
    public class CoroutineManager : MonoBehaviour
    {
        private static CoroutineManager mInstance;

        public static CoroutineManager pInstance
        {
            get
            {
                // Unity's overloaded null check also treats a destroyed host as null, so a fresh
                // one is created in that case.
                if (mInstance == null)
                {
                    GameObject go = new GameObject("GoogleTranslation");
                    go.hideFlags = HideFlags.HideAndDontSave;
                    mInstance = go.AddComponent<CoroutineManager>();
                }
                return mInstance;
            }
        }
    }

}
