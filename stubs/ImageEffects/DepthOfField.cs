// Stand-in for the standard assets' depth-of-field image effect: nothing is rendered, the component holds its focal target.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class DepthOfField : MonoBehaviour
    {
        public Transform focalTransform;
    }
}
