/*
 * Scales a tk2d sprite once, in Awake, by the GUI camera's target-to-native resolution ratio taken
 * from Utility. Both its local position and its sprite scale are multiplied on x and y. The object
 * that runs Scaling pushes the same factors down its hierarchy to descendants that also carry this
 * component. Each scaled object is marked through mIsScaling, so a descendant's own Awake or a
 * repeated call does not multiply it a second time. A sprite returns unscaled when any ancestor
 * has a tk2dSprite, so only the topmost sprite starts the pass.
 */
using UnityEngine;

public class AutoScaleSpriteXY : MonoBehaviour {
    [SerializeField]
    tk2dCamera viewCamera;
    
    /// <summary>
    /// Set once this object's sprite has been scaled. Scaling returns early while it is true, and
    /// SetChildScale sets it on the children it scales.
    /// </summary>
    bool mIsScaling = false;
    /// <summary>
    /// Holds the x and y factors that were applied; it stays (0, 0) until scaling has run.
    /// </summary>
    Vector2 mScale = new Vector2();
    public Vector2 Scale {
        get {
            return mScale;
        }
    }

    public bool IsScaling {
        get {
            return mIsScaling;
        }
        set {
            mIsScaling = value;
        }
    }
    
    // Use this for initialization
    void Awake() {
        Scaling ();

    }

    void Start() {
    }

    public void Scaling() {
        if (mIsScaling) {
            return;
        }
        tk2dSprite sprite = GetComponent<tk2dSprite>();
        if (sprite == null) {
            return;
        }
        BoxCollider collider = null;

        if (GetComponent<BoxCollider>()) {
            collider = GetComponent<BoxCollider>();
        }
        // Walks every ancestor up to the root. If any ancestor has a tk2dSprite, this object
        // leaves its scaling to that ancestor's recursive pass.
        for (Transform parent = transform.parent; parent != null; parent = parent.transform.parent) {
            tk2dSprite spriteParent = parent.gameObject.GetComponent<tk2dSprite>();
            if (spriteParent != null) {
                return;
            }
        }

        // Example: a target of 1280x720 over a native 960x640 gives (1.333, 1.125). A sprite at
        // local (30, 40) moves to (40, 45), its x and y scale grow by those factors, and z is left
        // as it is.
        Vector2 resolution = Utility.GetResolutionScale();
        Vector3 spritePosition = sprite.transform.localPosition;
        spritePosition.x *= resolution.x;
        spritePosition.y *= resolution.y;
        sprite.transform.localPosition = spritePosition;
        Vector3 scale = sprite.scale;
        sprite.scale = new Vector3(scale.x * resolution.x, scale.y * resolution.y, scale.z);

        mIsScaling = true;
        mScale = resolution;

        // Each direct child is handed to SetChildScale, which decides for itself whether to scale
        // and always recurses further down.
        for (int i = 0; i < transform.childCount; i++) {
            SetChildScale(base.transform.GetChild(i), resolution.x, resolution.y);
        }
    }

    public void SetChildScale(Transform child, float scaleX, float scaleY) {
        tk2dSprite sprite = child.gameObject.GetComponent<tk2dSprite>();
        AutoScaleSpriteXY scaleScript = child.gameObject.GetComponent<AutoScaleSpriteXY>();
        BoxCollider collider = null;
        if (child.gameObject.GetComponent<BoxCollider>()) {
            collider = child.gameObject.GetComponent<BoxCollider>();
        }
        // Only a child with both a tk2dSprite and this component that has not scaled yet is
        // changed. Any other child is passed over but still searched below.
        if (sprite != null && scaleScript != null && !scaleScript.mIsScaling) {
            Vector3 spritePosition = child.transform.localPosition;
            spritePosition.x *= scaleX;
            spritePosition.y *= scaleY;
            child.transform.localPosition = spritePosition;
            Vector3 scale = sprite.scale;
            sprite.scale = new Vector3(scale.x * scaleX, scale.y * scaleY, scale.z);

            scaleScript.mIsScaling = true;
            scaleScript.mScale = new Vector2(scaleX, scaleY);

        }

        // The recursion continues under every child, scaled or not, so sprites nested under plain
        // containers are still reached.
        for (int i = 0; i < child.transform.childCount; i++) {
            SetChildScale(child.GetChild(i), scaleX, scaleY);
        }
    }




}
