/*
 * Declares a serializable UnityEvent whose listeners receive one Color.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class ColorChangedEvent : UnityEvent<Color>
{
}
