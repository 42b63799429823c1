/*
 * Icon names with explicit values listed out of numeric order, such as Bell 0 and Star 5.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon
    {
        Star = 5,
        Clock = 1,
        Heart = 3,
        Bell = 0,
        Event = 2,
        Message = 4
    }
}
