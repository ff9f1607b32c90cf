/*
 * Declares two notification enums: a style choice and six screen anchors, top or bottom.
 */
using UnityEngine;
using UnityEngine.UI;

public enum BRASAVEXNotificationType
{
    Simple,
    WithIcon,
}

public enum BRASAVEXNotificationAnchor
{
    TopLeft,
    TopCenter,
    TopRight,
    BottomLeft,
    BottomCenter,
    BottomRight,
}
