// Replacement for LeanTouch: turns the engine's mouse input into one finger with down, drag, up and tap events.
using System;
using UnityEngine;

namespace Lean
{
    /// <summary>
    /// Only the left mouse button is read, as one finger whose object is reused for every press,
    /// while the real LeanTouch tracks each touch and the mouse as separate fingers.
    /// </summary>
    public class LeanFinger
    {
        public Vector2 ScreenPosition;
        public Vector2 LastScreenPosition;
        public Vector2 ScaledDeltaScreenPosition;
        public int TapCount;
        internal Vector2 StartScreenPosition;
        internal float DownTime;

        public Vector2 SwipeDelta
        {
            get { return ScreenPosition - StartScreenPosition; }
        }
    }

    public class LeanTouch : MonoBehaviour
    {
        const float ReferenceHeight = 1080f;
        const float TapTime = 0.5f;
        const float TapDistance = 20f;

        public static event Action<LeanFinger> OnFingerDown;
        public static event Action<LeanFinger> OnFingerUp;
        public static event Action<LeanFinger> OnFingerDrag;
        public static event Action<LeanFinger> OnFingerTap;

        static LeanFinger finger = new LeanFinger();
        static bool down;
        static float lastTapTime = float.NegativeInfinity;
        static Vector2 lastTapPosition;

        void Update()
        {
            Vector2 mouse = Input.mousePosition;
            bool pressed = Input.GetMouseButton(0);
            if (pressed && !down)
            {
                down = true;
                finger.ScreenPosition = finger.LastScreenPosition = finger.StartScreenPosition = mouse;
                finger.ScaledDeltaScreenPosition = Vector2.zero;
                finger.DownTime = Time.time;
                if (OnFingerDown != null)
                    OnFingerDown(finger);
            }
            else if (down)
            {
                Move(mouse);
                if (pressed)
                {
                    if (finger.ScreenPosition != finger.LastScreenPosition && OnFingerDrag != null)
                        OnFingerDrag(finger);
                    return;
                }
                down = false;
                if (OnFingerUp != null)
                    OnFingerUp(finger);
                // The tap limits are fixed here at under 0.5 seconds and under 20 pixels of total
                // movement, where LeanTouch takes them from settings on its component.
                if (Time.time - finger.DownTime < TapTime && finger.SwipeDelta.magnitude < TapDistance)
                    Tap();
            }
        }

        static void Move(Vector2 mouse)
        {
            finger.LastScreenPosition = finger.ScreenPosition;
            finger.ScreenPosition = mouse;
            finger.ScaledDeltaScreenPosition = (finger.ScreenPosition - finger.LastScreenPosition) * (ReferenceHeight / Screen.height);
        }

        static void Tap()
        {
            bool repeat = Time.time - lastTapTime < TapTime && (finger.ScreenPosition - lastTapPosition).magnitude < TapDistance;
            finger.TapCount = repeat ? finger.TapCount + 1 : 1;
            lastTapTime = Time.time;
            lastTapPosition = finger.ScreenPosition;
            if (OnFingerTap != null)
                OnFingerTap(finger);
        }

        internal static void Reset()
        {
            OnFingerDown = null;
            OnFingerUp = null;
            OnFingerDrag = null;
            OnFingerTap = null;
            finger = new LeanFinger();
            down = false;
            lastTapTime = float.NegativeInfinity;
            lastTapPosition = Vector2.zero;
        }
    }
}
