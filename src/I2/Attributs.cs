using UnityEngine;
using System.Collections;

namespace I2
{
	// This class is currently used to Rename a field in the inspector
	// [Rename("NewName")] public int OldName;
	public class RenameAttribute : PropertyAttribute
	{
		public readonly string Name;
		public readonly string Tooltip;
		public readonly int HorizSpace;
		
		public RenameAttribute(int hspace, string name, string tooltip=null )  { Name = name; Tooltip = tooltip; HorizSpace = hspace; }
		public RenameAttribute( string name, string tooltip=null ) : this(0,name,tooltip)  { }
	}

    public class CoroutineManager : MonoBehaviour
    {
        private static CoroutineManager mInstance;

        public static Coroutine Start(System.Collections.IEnumerator coroutine){
            if (mInstance == null){
                GameObject go = new GameObject ("_Coroutiner");
                go.hideFlags = HideFlags.HideAndDontSave;
                mInstance = go.AddComponent<CoroutineManager>();
                #if !UNITY_WP8 && !UNITY_METRO                
                if (Application.isPlaying)
                    DontDestroyOnLoad (go);
                #endif
            }

            return mInstance.StartCoroutine( coroutine );
        }
    }

}
