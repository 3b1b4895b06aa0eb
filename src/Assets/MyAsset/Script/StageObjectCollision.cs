using UnityEngine;

//=====================================
//	干渉物
//=====================================
public class StageObjectCollision : MonoBehaviour {
	//=====================================
	//	メンバ変数
	//=====================================
	[SerializeField]
	private float checkLength = 1.0f;

	//=====================================
	//	プロパティ
	//=====================================
	public float CheckLength{
		// Read-only at runtime. The value comes from the Inspector and defaults to 1.0.
		get{return checkLength;}
	}

	//=====================================
	//	メソッド
	//=====================================
	void Awake() {
	}

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	}
}
