// Stand-in for the engine's CanvasGroup: the alpha and interactable switch of a UI subtree.
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
    }
}
