/*
 * Multiplies a RectTransform's sizeDelta once, in Awake, by Utility's per-axis resolution ratios.
 * It uses this object's own RectTransform when none is assigned.
 */
using UnityEngine;

public class ScrollVerticalAutoScaleWidth : MonoBehaviour {

    [SerializeField]
    RectTransform m_RectTrans;
    void Awake() {
        if (m_RectTrans == null) {
            m_RectTrans = GetComponent<RectTransform>();
        }
        if (m_RectTrans) {
            m_RectTrans.sizeDelta = new Vector2(m_RectTrans.sizeDelta.x * Utility.GetResolutionScale().x, m_RectTrans.sizeDelta.y * Utility.GetResolutionScale().y);
        }
    }
}
