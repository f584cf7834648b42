// Stand-in for UnityToolbag's SortableArray inspector attribute: marks list fields, no inspector here.
using UnityEngine;

namespace UnityToolbag
{
    public class SortableArrayAttribute : PropertyAttribute
    {
    }
}
