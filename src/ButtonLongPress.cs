/********************************************************************************/
//  File Name:           ButtonLongPress.cs
//  Description:         This script activates long press functionality of a button
/********************************************************************************/

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

/// <summary>
/// Fires onLongPress on every frame while the pointer is held on this element, not once. Lifting
/// the pointer or leaving the element stops it.
/// </summary>
public class ButtonLongPress : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    private bool isPointerDown;

    [Tooltip("How long must pointer be down on this object to trigger a long press")]
    public UnityEvent onLongPress = new UnityEvent();

    /// <summary>
    /// No hold time is measured, so listeners run from the first frame after the press.
    /// </summary>
    void Update()
    {
        if (isPointerDown)
        {
            onLongPress.Invoke();
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        isPointerDown= true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isPointerDown = false;
    }

    /// <summary>
    /// Leaving the element also ends the press, so dragging off the button stops the repeated calls
    /// even if the release happens elsewhere.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        isPointerDown = false;
    }
}
