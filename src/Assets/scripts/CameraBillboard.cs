/*
 * Each frame, turns this object to face the assigned camera with the camera's up direction.
 * Optionally, it first places the object just past the near clip plane along the camera's forward
 * axis. TargetCamera must be set before the first Update.
 */
using UnityEngine;

public class CameraBillboard : MonoBehaviour {
	[SerializeField]
	private bool positionInFrontOfCamera;			// カメラの前の座標にPositionの位置を移動します。

	private Camera mTargetCamera;					// 直交する対象のカメラ
	[SerializeField]
	private float offset = 0.001f;					// nearClipPlaneを使用する場合は、指定してください。

	//ターゲットのカメラを設定
	public Camera TargetCamera{
		get{ return mTargetCamera; }
		set{ mTargetCamera = value; }
	}

	void Update () {
		Vector3 forwardVec =  mTargetCamera.transform.forward;
		forwardVec.Normalize();

		if ( positionInFrontOfCamera ) {
			// With nearClipPlane 0.3 and offset 0.001, the object sits 0.301 units in front of the
			// camera.
			this.transform.position = mTargetCamera.transform.position + forwardVec * ( mTargetCamera.nearClipPlane + offset );
		}
		this.transform.LookAt( this.transform.position + mTargetCamera.transform.rotation * Vector3.back, mTargetCamera.transform.rotation * Vector3.up );
	}
}
