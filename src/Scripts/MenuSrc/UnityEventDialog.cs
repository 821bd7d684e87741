/*
 * Serializable UnityEvent carrying one bool, so its handlers can be set in the inspector.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

[System.Serializable]
public class UnityEventDialog : UnityEvent<bool>{}
