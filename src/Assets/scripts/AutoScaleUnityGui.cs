/*
 * Rescales a RectTransform-based UI object once, in Awake, for the GUI camera's target-to-native
 * resolution ratio. The position is multiplied per axis, using world or local coordinates as
 * positionScalingMode selects. Then localScale is multiplied according to scalingMode. Finally x
 * is shifted so that, for Left or Right, the anchored side stays in line after the object's own
 * scale has changed. When no camera is assigned, a scene object named "GUICamera" is used instead.
 */
using UnityEngine;

public class AutoScaleUnityGui : MonoBehaviour {
#region dataField
    [SerializeField]
    tk2dCamera viewCamera;
    [SerializeField]
    ScalingMode scalingMode;
    [SerializeField]
    ScalingCenter scalingCenter;
    [SerializeField]
    PositionScalingMode positionScalingMode = PositionScalingMode.Local;
    [SerializeField]
    bool mStringPosYFlag = true;

    public enum PositionScalingMode {
        Global,
        Local,
    }
    enum ScalingCenter {
        Left,
        Center,
        Right,
    }


    public enum ScalingMode {
        UseMin,
        UseMax,
        UseMin3D,
        UseMax3D,
        UseIndividual,
    }
#endregion

    // Use this for initialization
    void Awake() {
        // Looks up a scene object named "GUICamera" only when no camera was assigned in the
        // inspector.
        if (viewCamera == null) {
            GameObject cameraObject = GameObject.Find("GUICamera");
            viewCamera = cameraObject.GetComponent<tk2dCamera>();
        }
        Vector2 resolution;
        // The ratio is computed per axis. For example, 1280x720 over 960x640 gives (1.333, 1.125).
        resolution.x = viewCamera.TargetResolution.x / viewCamera.NativeResolution.x;
        resolution.y = viewCamera.TargetResolution.y / viewCamera.NativeResolution.y;
        Vector3 rPosition;
        Rect thisRect = base.gameObject.GetComponent<RectTransform>().rect;
        float halfWidth = thisRect.width * 0.5f;
        if (positionScalingMode == PositionScalingMode.Global) {
            rPosition = transform.position;
        } else {
            rPosition = transform.localPosition;
        }
        // For Left and Right, x is offset by half the rect width before the multiply, and the
        // matching step after the multiply removes the scaled half width again.
        if (scalingCenter == ScalingCenter.Left) {
            rPosition.x -= halfWidth;
        } else if (scalingCenter == ScalingCenter.Right) {
            rPosition.x += halfWidth;
        }
        rPosition.x *= resolution.x;
        rPosition.y *= resolution.y;

        // In the 3D modes z follows the x ratio. Every other mode multiplies z by a fixed 1.125.
        if (scalingMode == ScalingMode.UseMin3D || scalingMode == ScalingMode.UseMax3D) {
            rPosition.z *= resolution.x;
        } else {
            rPosition.z *= 1.125f;
        }

        if (scalingCenter == ScalingCenter.Left) {
            rPosition.x += halfWidth * resolution.x;
        } else if (scalingCenter == ScalingCenter.Right) {
            rPosition.x -= halfWidth * resolution.x;
        }
        if (positionScalingMode == PositionScalingMode.Global) {
            transform.position = rPosition;
        } else {
            transform.localPosition = rPosition;
        }
        float xyScaleValue;
        float zScaleValue;
        float xScaleValue = 1.0f;
        float yScaleValue = 1.0f;
        // The Min modes take the smaller ratio for x and y, with z at 1.125. All other modes take
        // the larger ratio, with z at 4/3, and the 3D modes then replace z with that same min or
        // max ratio. With (1.333, 1.125), UseMin gives 1.125 for x, y and z, and UseMax3D gives
        // 1.333 for all three.
        if (scalingMode == ScalingMode.UseMin || scalingMode == ScalingMode.UseMin3D) {
            xyScaleValue = Mathf.Min(resolution.x, resolution.y);
            zScaleValue = 1.125f;
        } else {
            xyScaleValue = Mathf.Max(resolution.x, resolution.y);
            zScaleValue = 4.0f / 3.0f;
        }
        if (scalingMode == ScalingMode.UseMin3D) {
            zScaleValue = Mathf.Min(resolution.x, resolution.y);
        } else if (scalingMode == ScalingMode.UseMax3D) {
            zScaleValue = Mathf.Max(resolution.x, resolution.y);
        }

        // UseIndividual scales x and y separately by their own ratios, and z by 4/3.
        if (scalingMode == ScalingMode.UseIndividual) {
            xScaleValue = resolution.x;
            yScaleValue = resolution.y;
            zScaleValue = 4.0f / 3.0f;
        }

        // The current localScale is multiplied rather than replaced, so running this a second time
        // compounds the scale.
        Vector3 rScaling = base.transform.localScale;
        if (scalingMode == ScalingMode.UseIndividual) {
            base.transform.localScale = new Vector3(rScaling.x * xScaleValue, rScaling.y * yScaleValue, rScaling.z * zScaleValue);
        } else {
            base.transform.localScale = new Vector3(rScaling.x * xyScaleValue, rScaling.y * xyScaleValue, rScaling.z * zScaleValue);
        }
        Vector3 addPosition = Vector3.zero;
        // Corrects x by the difference between half the width at the new scale and half the width
        // at the x ratio. With halfWidth 100, UseMin and ratios (1.333, 1.125) starting from scale
        // 1, this is 112.5 − 133.3 = −20.8. That value is applied for Left, negated to +20.8 for
        // Right, and zeroed for Center.
        addPosition.x = halfWidth * base.transform.localScale.x - halfWidth * resolution.x;
        if (scalingCenter == ScalingCenter.Right) {
            addPosition.x *= -1.0f;
        } else if (scalingCenter == ScalingCenter.Center) {
            addPosition.x = 0.0f;
        }
        if (positionScalingMode == PositionScalingMode.Global) {
            transform.position += addPosition;
        } else {
            transform.localPosition += addPosition;
        }
    }

}
