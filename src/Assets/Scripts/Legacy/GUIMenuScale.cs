/*
 * Asset holding per-state scale multipliers, plus the tween duration and ease, read by
 * GUIMenuOptionTransform.
 */
using UnityEngine;

public class GUIMenuScale : ScriptableObject {
	public Vector3 normalScale = Vector3.one;
	public Vector3 selectedScale = Vector3.one * 1.5f;
	public Vector3 disabledScale = Vector3.one * 0.75f;
	public float duration = 0.5f;
	public iTween.EaseType ease = iTween.EaseType.linear;
}
