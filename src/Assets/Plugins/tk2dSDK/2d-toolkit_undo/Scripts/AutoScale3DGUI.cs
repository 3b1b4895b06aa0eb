/*
 * Once, at Start, this moves and resizes the object by the ratio of a tk2dCamera's target
 * resolution to its native resolution. If no camera is assigned, it takes the one on an object
 * named GUICamera. X and Y of the position follow their own axis ratios, while depth and the scale
 * depend on ScalingMode. PositionScalingMode picks world or local space for reading and writing
 * the position. Both position and scale multiply the current values, so the values set in the
 * editor act as the native-resolution layout.
 */
using UnityEngine;

public class AutoScale3DGUI : MonoBehaviour {
	public enum ScalingMode {
		UseMin,
		UseMax,
		UseMin3D,
		UseMax3D,
	}
	
	public enum PositionScalingMode {
		Global,
		Local,
	}

	[SerializeField]
	private tk2dCamera viewCamera;
	[SerializeField]
	private ScalingMode scalingMode;

	[SerializeField]
	private PositionScalingMode positionScalingMode;

	void Start () {
		if (viewCamera == null) {
			GameObject cameraObject = GameObject.Find ("GUICamera");
			viewCamera = cameraObject.GetComponent<tk2dCamera> ();
		}
				
		Vector2 scale;
		// Per-axis ratio. For example, a 1080x1920 target over a 720x1280 native resolution gives
		// (1.5, 1.5).
		scale.x = viewCamera.TargetResolution.x / viewCamera.NativeResolution.x;
		scale.y = viewCamera.TargetResolution.y / viewCamera.NativeResolution.y;

		Vector3 position;
		if (positionScalingMode == PositionScalingMode.Global) {
			position = transform.position;
		} else {
			position = transform.localPosition;
		}
		
		position.x *= scale.x;
		position.y *= scale.y;
		// Only the 3D modes scale depth by the horizontal ratio. UseMin and UseMax multiply it by
		// a fixed 1.125.
		if (scalingMode == ScalingMode.UseMin3D || scalingMode == ScalingMode.UseMax3D) {
			position.z *= scale.x;	
		} else {
			position.z *= 1.125f;
		}
		
		if (positionScalingMode == PositionScalingMode.Global) {
			transform.position = position;
		} else {
			transform.localPosition = position;
		}

		float xyScale, zScale;
		// One factor is used for both X and Y, so the object keeps its proportions. With scale
		// (1.5, 2), the Min modes give 1.5 and the Max modes give 2.
		if (scalingMode == ScalingMode.UseMin || scalingMode == ScalingMode.UseMin3D) {
			xyScale = Mathf.Min (scale.x, scale.y);
			zScale = 1.125f;
		} else {
			xyScale = Mathf.Max (scale.x, scale.y);
			zScale = 1.333333f;
		}
		
		// The 3D modes replace the fixed depth factor with the same min or max ratio used for X
		// and Y, so depth grows with width and height.
		if (scalingMode == ScalingMode.UseMin3D) {
			zScale = Mathf.Min (scale.x, scale.y);
		} else if (scalingMode == ScalingMode.UseMax3D) {
			zScale = Mathf.Max (scale.x, scale.y);
		}

		Vector3 localScale = transform.localScale;
		
		transform.localScale = new Vector3 (localScale.x * xyScale,
		                                    localScale.y * xyScale,
		                                    localScale.z * zScale);
	}
}
