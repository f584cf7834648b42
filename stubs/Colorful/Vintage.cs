// Stand-in for the Colorful image effects (Vintage, VintageFast): nothing is rendered, the components hold their filter settings.
using UnityEngine;

namespace Colorful
{
    public class Vintage : MonoBehaviour
    {
        public enum InstragramFilter { None, _1972, Inkwell }
    }

    public class VintageFast : MonoBehaviour
    {
        public Vintage.InstragramFilter Filter = Vintage.InstragramFilter.None;
        public float Amount = 1f;
    }
}
