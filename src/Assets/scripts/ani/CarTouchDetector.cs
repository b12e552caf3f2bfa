/*
 * Passes mouse or touch presses and releases on this object's collider to events assigned in the
 * Inspector.
 */
using UnityEngine;

using UnityEngine.Events;

public class CarTouchDetector : MonoBehaviour
{
    public UnityEvent mouseUp;
    public UnityEvent mouseDown;

    void OnMouseDown()
    {
        mouseDown.Invoke();
    }

    void OnMouseUp()
    {
       
        mouseUp.Invoke();

    }
}
