/*
 * Vibration timing values, reached through the single DefineTable.Instance and its GameParame
 * field.
 */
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
		// 止まりかけで Vibration_MoveStart、全速 (runSpeed 1.0 以上) でその半分。
		public float GetMoveTimerRate(float runSpeed)
		{
			// runSpeed 0.5 gives 0.5 * (1 - 0.25) = 0.375 s; a negative speed clamps to 0 and
			// gives the full 0.5 s.
			return Vibration_MoveStart * (1.0f - 0.5f * Mathf.Clamp01(runSpeed));
		}
	}

	private static readonly DefineTable mInstance = new DefineTable();

	public static DefineTable Instance
	{
		get { return mInstance; }
	}

	public GameParameter GameParame = new GameParameter();
}
