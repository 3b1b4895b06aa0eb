/*
 * On Awake, multiplies this object's local position by Utility.GetResolutionScale and keeps that
 * scale for readers. A flag stops repeat scaling unless ReScaling asks for a reset or IsScaling
 * clears the flag.
 */
using UnityEngine;

public class AutoScalePosition : MonoBehaviour {
	private tk2dBaseSprite mSprite;
	private bool mIsScaling = false;
	private Vector2 mScale;

	void Start () {}

	void Awake() {
		Scaling(false);
	}

	//リサイズを行う
	public void Scaling(bool isReset){
		// A reset scales the already-scaled position again, so each ReScaling compounds: x 100 at
		// scale 1.5 becomes 150, then 225.
		if (mIsScaling && !isReset)
			return;
		
		//画面に収まる制限された範囲を計算
		Vector2 scale = Utility.GetResolutionScale ();
		Vector3 position = transform.localPosition;
		position.x *= scale.x;
		position.y *= scale.y;
		transform.localPosition = position;
		
		mScale = scale;
		mIsScaling = true;
	}

	public void ReScaling(){
		Scaling (true);
	}

	public Vector2 Scale {
		get { return mScale; }
	}
	
	public bool IsScaling {
		set { mIsScaling = value; }
	}
}
