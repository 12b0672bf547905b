/*
 * Callback signatures for touch input and for EventDispatcher handlers.
 */
using UnityEngine;

public class Delegate {

    public delegate void TouchEvent(Vector3 touchPoint);

    public delegate void WithEventParams( BaseEventParameters parms);
}
