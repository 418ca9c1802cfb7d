/*
 * Turns a Unity mouse press and release on this object's collider into an ONClick event.
 */
using System;
using UnityEngine;
namespace TapsellPlusSDK
{
    public class ClickHandler : MonoBehaviour
    {
        public event Action ONClick;

        void OnMouseUpAsButton()
        {
            // Does nothing when no handler is subscribed.
            ONClick?.Invoke();
        }
    }
}
