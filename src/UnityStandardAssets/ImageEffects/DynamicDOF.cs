/*
 * Each frame until found, searches for the object named Unit_Player(Clone) and makes it the
 * DepthOfField focal transform; once that object is destroyed, the search resumes.
 */
using UnityEngine;

namespace UnityStandardAssets.ImageEffects {
    public class DynamicDOF : MonoBehaviour {
        public GameObject target;
        public bool gotTarget = false;
		
		// Update is called once per frame
		void Update () {

            if (!gotTarget) {
                target = GameObject.Find("Unit_Player(Clone)");
                if (target) {
                    GetComponent<DepthOfField>().focalTransform = target.transform;
                    gotTarget = true;
                }
            }

            if(target == null) {
                gotTarget = false;
            }
		}
	}
}
