// Stand-in for TouchScript's gestures: a transform gesture that follows the device's pointer.
using System;
using UnityEngine;

namespace TouchScript.Gestures
{
    public class GestureStateChangeEventArgs : EventArgs
    { }

    public class Gesture : MonoBehaviour
    {
        public enum GestureState { Began, Changed, Ended, Cancelled, Failed }

        public GestureState State { get; private set; }
        public Vector2 ScreenPosition { get; private set; }

        public event EventHandler<GestureStateChangeEventArgs> StateChanged;

        protected void SetState(GestureState state, Vector2 screenPosition)
        {
            State = state;
            ScreenPosition = screenPosition;
            if (StateChanged != null)
                StateChanged(this, new GestureStateChangeEventArgs());
        }
    }

    // Press begins the gesture, a move while pressed changes it, release ends it.
    public class TransformGesture : Gesture
    {
        bool _pressed;

        void Update()
        {
            var pressed = Input.GetMouseButton(0);
            Vector2 position = Input.mousePosition;
            if (pressed && !_pressed)
                SetState(GestureState.Began, position);
            else if (pressed && position != ScreenPosition)
                SetState(GestureState.Changed, position);
            else if (!pressed && _pressed)
                SetState(GestureState.Ended, position);
            _pressed = pressed;
        }
    }
}
