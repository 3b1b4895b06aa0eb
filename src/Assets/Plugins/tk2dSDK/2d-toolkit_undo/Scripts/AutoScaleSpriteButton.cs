/*
 * At Awake, resizes a tk2dSprite button to the GUI camera's target-to-native resolution ratio. It
 * also scales the BoxCollider's center and size, so the hit area follows the visible sprite. World
 * position moves by the per-axis ratios. The sprite, collider and descendants use the smaller
 * ratio as one uniform factor. Objects under a sprite ancestor skip their own pass and are handled
 * by the topmost object's recursive SetChildScale. mIsScaling stops any object from being scaled
 * twice.
 */
using UnityEngine;

public class AutoScaleSpriteButton : MonoBehaviour {
	[SerializeField]
	private tk2dCamera viewCamera;
	private bool mIsScaling = false;
	private Vector2 mScale;

	void Awake() {
		Scaling ();
	}

	//メソッド Scaling()
	//できること: スプライトを解像度に合わせて大きく、小さくリサイズする （拡大縮小)
	public void Scaling() {
		
		if (mIsScaling)
			return;
		
		//スプライトのサイズの取得
		tk2dSprite sprite = GetComponent<tk2dSprite>();

		//コライダーの中身を一応取得に行く
		BoxCollider boxCollider = null;
		// The collider is optional. Without one, only the sprite and its position change.
		if (GetComponent<BoxCollider> ()) {
			boxCollider = GetComponent<BoxCollider> ();
		}

		//Spriteがアタッチされてない場合は強制終了
		if (sprite == null){
			// This returns before anything is scaled or flagged, so mIsScaling stays false and a
			// later call to Scaling tries again.
			return;
		}
		
		//親にスプライトがあったらリサイズしない
		for (Transform target = transform.parent; target != null; target = target.transform.parent) {
			tk2dSprite targetTk2dSprite = target.gameObject.GetComponent<tk2dSprite> ();
			if (targetTk2dSprite != null) {
				return;
			}
		}
		
		//cameraの中身を取得
		if (viewCamera == null){
			GameObject cameraObject = GameObject.Find("GUICamera");
			viewCamera = cameraObject.GetComponent<tk2dCamera>();
		}
		
		//スケールの計算式
		Vector2 scale;
		scale.x = viewCamera.TargetResolution.x / viewCamera.NativeResolution.x;
		scale.y = viewCamera.TargetResolution.y / viewCamera.NativeResolution.y;

		//指定された端末のサイズで、配置場所をずらす。
		Vector3 Position = sprite.transform.position;
		Position.x *= scale.x;
		Position.y *= scale.y;
		sprite.transform.position = Position;

		Vector3 NewScale = sprite.scale;
		// The smaller ratio is used: ratios (1.5, 2) give 1.5, so the button keeps its proportions
		// and fits the narrower axis.
		float ScaleSize = Mathf.Min (scale.x, scale.y);
		sprite.scale = new Vector3 (NewScale.x * ScaleSize, NewScale.y * ScaleSize, NewScale.z);

		//下のはtk2dUI用のコライダー拡大率を設定する
		if (boxCollider != null) {
			// Center X/Y and size X/Y take the same factor as the sprite, so the collider stays
			// over the resized image. Z is left as it is.
			Vector3 Center  = boxCollider.center;
			Center.x *= ScaleSize;
			Center.y *= ScaleSize;
			boxCollider.center = Center;

			//Scale取得
			Vector3 SizeScale = boxCollider.size;
			float SizeScaleSize = Mathf.Min (scale.x, scale.y);
			boxCollider.size = new Vector3 (SizeScale.x *  SizeScaleSize, SizeScale.y * SizeScaleSize, SizeScale.z);
		}

		// The flag and scale are set only after a full pass. The early returns above leave both
		// untouched.
		mIsScaling = true;
		mScale = scale;

		for (int i = 0; i < transform.childCount; i++) {
			SetChildScale( transform.GetChild( i ), ScaleSize );
		}


	}

	//メソッド SetChildScale( Transform:子供, float:スケール表示)
	//できること: 子供のスケールもリサイズさせる（。子供がたくさんいるとき）
	public  void SetChildScale(Transform child, float scale) {
		tk2dSprite childTk2dSprite = child.gameObject.GetComponent<tk2dSprite>();
		AutoScaleSpriteButton childAutoScaleSpriteButton = child.gameObject.GetComponent<AutoScaleSpriteButton>();
		BoxCollider childBoxCollider = null;

		if (child.gameObject.GetComponent<BoxCollider> ()) {
			childBoxCollider = child.gameObject.GetComponent<BoxCollider> ();
		}

		// A child changes only if it has a sprite and this component and has not been scaled yet.
		// Its collider, if present, is resized only inside this check.
		if (childTk2dSprite != null && childAutoScaleSpriteButton != null && !childAutoScaleSpriteButton.mIsScaling) {
			Vector3 position = child.transform.localPosition;
			position.x *= scale;
			position.y *= scale;
			child.transform.localPosition = position;
			
			Vector3 s = childTk2dSprite.scale;
			childTk2dSprite.scale = new Vector3( s.x * scale, s.y * scale, s.z );

			//下のはtk2dUI用のコライダー拡大率を設定する
			if (childBoxCollider != null) {
				Vector3 Center  = childBoxCollider.center;
				Center.x *= scale;
				Center.y *= scale;
				childBoxCollider.center = Center;
				
				//Scale取得
				Vector3 SizeScale = childBoxCollider.size;
				childBoxCollider.size = new Vector3 (SizeScale.x *  scale, SizeScale.y * scale, SizeScale.z);
			}

			childAutoScaleSpriteButton.mIsScaling = true;
			// Unlike the root, a child records the uniform factor on both axes, for example (1.5,
			// 1.5) rather than (1.5, 2).
			childAutoScaleSpriteButton.mScale = new Vector2( scale, scale );
		}

		// Recurses into all descendants regardless of a match, so buttons nested below plain
		// objects are still found.
		for (int i = 0; i < child.transform.childCount; i++) {
			SetChildScale (child.GetChild (i), scale);
		}
	}

	public Vector2 Scale {
		get { return mScale; }
	}
}
