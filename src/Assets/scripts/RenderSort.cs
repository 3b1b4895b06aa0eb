/*
 * Copies the serialized order-in-layer onto the Renderer's sortingOrder once, in Awake. Setting
 * OrderInLayer afterwards does not update the renderer.
 */
using UnityEngine;


[RequireComponent(typeof(Renderer))]
public class RenderSort : MonoBehaviour {

    [SerializeField]
    int m_OrderInLayer;
    public int OrderInLayer {
        get {
            return m_OrderInLayer;
        }
        set {
            m_OrderInLayer = value;
        }
    }

    Renderer mSortRender;
    void Awake() {
        mSortRender = GetComponent<Renderer>();
        if (mSortRender) {
            mSortRender.sortingOrder = m_OrderInLayer;
        }
    }
}
