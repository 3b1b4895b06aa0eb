/*
 * At Start, resizes a tk2dSprite to the GUI camera's target-to-native resolution ratio and moves
 * its world position by the per-axis ratios. Only the topmost sprite in a hierarchy does this
 * work. Any sprite with a tk2dSprite ancestor returns early and is reached instead by that
 * ancestor's SetChildScale. SetChildScale walks all descendants and scales those that carry both a
 * tk2dSprite and this component. mIsScaling marks each object it handles, so later calls on those
 * objects do nothing.
 */
using UnityEngine;

public class AutoScaleSprite : MonoBehaviour {
	[SerializeField]
	private tk2dCamera viewCamera;
	[SerializeField]
	private bool mScaleXY = false;
	private bool mIsScaling = false;
	private Vector2 mScale;

	void Start () {
		Scaling ();
	}

	//メソッド Scaling()
	//できること: スプライトを解像度に合わせて大きく、小さくリサイズする （拡大縮小)
	public void Scaling() {

		// Stops a second pass, including on a child that an ancestor already scaled through
		// SetChildScale.
		if (mIsScaling)
			return;
	
		//スプライトのサイズの取得
		tk2dSprite sprite = GetComponent<tk2dSprite> ();
		
		//Spriteがアタッチされてない場合
		if (sprite == null){
			return;
		}

		//親にスプライトがある場合
		for (Transform target = transform.parent; target != null; target = target.transform.parent) {
			tk2dSprite targetTk2dSprite = target.gameObject.GetComponent<tk2dSprite> ();
			if (targetTk2dSprite != null) {
				return;
			}
		}
		
		//cameraの中身を取得
		if (viewCamera == null) {
			GameObject cameraObject = GameObject.Find ("GUICamera");
			viewCamera = cameraObject.GetComponent<tk2dCamera> ();
		}
		
		//スケールの計算式
		Vector2 scale;
		scale.x = viewCamera.TargetResolution.x / viewCamera.NativeResolution.x;
		scale.y = viewCamera.TargetResolution.y / viewCamera.NativeResolution.y;

		//指定された端末のサイズで、配置場所をずらす。
		Vector3 position = sprite.transform.position;
		position.x *= scale.x;
		position.y *= scale.y;
		sprite.transform.position = position;

		//Scale取得
		Vector3 spriteScale = sprite.scale;
		// The smaller ratio is the uniform factor: (1.5, 2) gives 1.5, so the sprite fits both
		// axes. With mScaleXY set, each axis uses its own ratio instead. Z of the sprite scale is
		// never changed.
		float ScaleSize = Mathf.Min (scale.x, scale.y);
		if (!mScaleXY) {
			sprite.scale = new Vector3 (spriteScale.x * ScaleSize, spriteScale.y * ScaleSize, spriteScale.z);
		} else {
			sprite.scale = new Vector3 (spriteScale.x * scale.x, spriteScale.y * scale.y, spriteScale.z);
		}
		mIsScaling = true;
		mScale = scale;
		
		// Descendants always get the uniform factor, even when mScaleXY stretched this sprite per
		// axis.
		for (int i = 0; i < transform.childCount; i++) {
			SetChildScale( transform.GetChild( i ), ScaleSize );
		}
	}

	//メソッド SetChildScale(子供,スケール)
	//引数の子供のスケール変更を行う
	public  void SetChildScale(Transform child, float scale) {
		tk2dSprite childTk2dSprite = child.gameObject.GetComponent<tk2dSprite>();
		AutoScaleSprite childAutoScaleSprite = child.gameObject.GetComponent<AutoScaleSprite>();
		// Only children with both components that are not yet scaled change. Their local offset is
		// scaled by the same factor as their size, keeping their placement under the parent in
		// proportion.
		if (childTk2dSprite != null && childAutoScaleSprite != null && !childAutoScaleSprite.mIsScaling) {
			Vector3 position = child.transform.localPosition;
			position.x *= scale;
			position.y *= scale;
			child.transform.localPosition = position;

			Vector3 s = childTk2dSprite.scale;
			childTk2dSprite.scale = new Vector3( s.x * scale, s.y * scale, s.z );

			//スケールの計算式
			Vector2 cameraScale;
			// The child records the camera's per-axis ratios, not the uniform factor it was
			// actually scaled by.
			cameraScale.x = viewCamera.TargetResolution.x / viewCamera.NativeResolution.x;
			cameraScale.y = viewCamera.TargetResolution.y / viewCamera.NativeResolution.y;
			childAutoScaleSprite.mIsScaling = true;
			childAutoScaleSprite.mScale = new Vector2( cameraScale.x, cameraScale.y );
		}

		// Recurses into every descendant whether or not this child matched, so sprites nested
		// below plain objects are still reached.
		for (int i = 0; i < child.transform.childCount; i++) {
			SetChildScale (child.GetChild (i), scale);
		}
	}

	public Vector2 Scale {
		get { return mScale; }
	}
}
