/*
 * Declares a UnityEvent whose listeners receive three float values.
 */
using UnityEngine.Events;

public class HSVChangedEvent : UnityEvent<float, float, float>
{
}
