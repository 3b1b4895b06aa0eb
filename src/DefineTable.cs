using UnityEngine;

// ゲームの定数
public class DefineTable
{
	public class GameParameter
	{
		public float Vibration_MoveStart = 0.5f;		// 走り出してから振動までの時間(秒)
		public long Vibration_Run = 20;					// 走りの振動(ミリ秒)
		public long Vibration_Sliding = 100;			// スライディングの振動(ミリ秒)
		public float Vibration_SlidingWaitTime = 0.3f;	// スライディングから振動までの時間(秒)

		// 走りの振動の間隔(秒)。速いほど短い。
		// 骨組みのみ: 中身は後で書く。
		public float GetMoveTimerRate(float runSpeed)
		{
			throw new System.NotImplementedException();
		}
	}

	private static readonly DefineTable mInstance = new DefineTable();

	public static DefineTable Instance
	{
		get { return mInstance; }
	}

	public GameParameter GameParame = new GameParameter();
}
