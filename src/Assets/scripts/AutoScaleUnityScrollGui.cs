/*
 * Applies the same anchored position rescaling as AutoScaleUnityGui once, in Awake. Instead of
 * multiplying localScale, it resizes the RectTransform's sizeDelta by per-axis factors chosen by
 * scalingMode. The result is that the layout size changes rather than the scale of the object and
 * its children. The camera falls back to a scene object named "GUICamera" when none is assigned.
 */
using UnityEngine;

public class AutoScaleUnityScrollGui : MonoBehaviour {
#region dataField
    [SerializeField]
    tk2dCamera viewCamera;
    [SerializeField]
    ScalingMode scalingMode;
    [SerializeField]
    ScalingCenter scalingCenter;
    [SerializeField]
    PositionScalingMode positionScalingMode = PositionScalingMode.Local;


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
        UseBoth,
        UseMin3D,
        UseMax3D,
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
        resolution.x = viewCamera.TargetResolution.x / viewCamera.NativeResolution.x;
        resolution.y = viewCamera.TargetResolution.y / viewCamera.NativeResolution.y;
        Vector3 rPosition;
        Rect thisRect = base.gameObject.GetComponent<RectTransform>().rect;
        float halfWidth = thisRect.width * 0.5f;
        if (positionScalingMode == PositionScalingMode.Global) {
            rPosition = transform.position;
        }
        else {
            rPosition = transform.localPosition;
        }
        // Left and Right offset x by half the rect width before the resolution multiply, and the
        // later step removes the scaled half width again.
        if (scalingCenter == ScalingCenter.Left) {
            rPosition.x -= halfWidth;
        }
        else if (scalingCenter == ScalingCenter.Right) {
            rPosition.x += halfWidth;
        }
        rPosition.x *= resolution.x;
        rPosition.y *= resolution.y;

        // In the 3D modes z follows the x ratio. Every other mode multiplies z by a fixed 1.125.
        if (scalingMode == ScalingMode.UseMin3D || scalingMode == ScalingMode.UseMax3D) {
            rPosition.z *= resolution.x;
        }
        else {
            rPosition.z *= 1.125f;
        }

        if (scalingCenter == ScalingCenter.Left) {
            rPosition.x += halfWidth * resolution.x;
        }
        else if (scalingCenter == ScalingCenter.Right) {
            rPosition.x -= halfWidth * resolution.x;
        }
        if (positionScalingMode == PositionScalingMode.Global) {
            transform.position = rPosition;
        }
        else {
            transform.localPosition = rPosition;
        }
        float xScaleValue;
        float yScaleValue;
        float zScaleValue;

        // UseMin and UseMin3D size both axes by the smaller ratio, and UseBoth uses each axis's
        // own ratio. UseMax and UseMax3D size both axes by the larger ratio. With ratios (1.333,
        // 1.125) and a sizeDelta of (400, 300), UseBoth gives (533.3, 337.5), UseMin gives (450,
        // 337.5) and UseMax gives (533.3, 400).
        if (scalingMode == ScalingMode.UseMin || scalingMode == ScalingMode.UseMin3D) {
            xScaleValue = Mathf.Min(resolution.x, resolution.y);
            yScaleValue = Mathf.Min(resolution.x, resolution.y);
            zScaleValue = 1.125f;
        }
        else if (scalingMode == ScalingMode.UseBoth) {
            xScaleValue = resolution.x;
            yScaleValue = resolution.y;
            zScaleValue = 1.125f;
        }
        else {
            xScaleValue = Mathf.Max(resolution.x, resolution.y);
            yScaleValue = Mathf.Max(resolution.x, resolution.y);
            zScaleValue = 4.0f / 3.0f;
        }
        if (scalingMode == ScalingMode.UseMin3D) {
            zScaleValue = Mathf.Min(resolution.x, resolution.y);
        }
        else if (scalingMode == ScalingMode.UseMax3D) {
            zScaleValue = Mathf.Max(resolution.x, resolution.y);
        }

        RectTransform rect = base.GetComponent<RectTransform>();
        if (rect) {
            Vector2 delta = rect.sizeDelta;
            // The current sizeDelta is multiplied rather than replaced, so running this a second
            // time compounds the size.
            rect.sizeDelta = new Vector2(delta.x * xScaleValue, delta.y * yScaleValue);
        }
    }

}
