/*
 * Plain field holder for one mission's settings as read from the Excel data, with no logic of its
 * own; npcType starts as an array of four entries and NPCCondition as an array of five.
 */
using UnityEngine;

//====================================
//	ミッション用Excelデータ
//	(Data/Mission/StandardNN)
//====================================
public class MissionExcelData : BaseExcelData {
	//====================================
	//	メンバ変数
	//====================================
	public Mission.CupType	courseCup;				// カップ

	public Mission.CourseLength	courseLength;		// コースの長さ

	public Mission.CourseRule	courseRule;			// ルール

	public int	pointRule;							// ポイントマッチの勝ち点(3,4,5)

	public Player2.CharaType[]	npcType = new Player2.CharaType[4];	// NPCのキャラ

	public Mission.MapTypeNum	mapType;			// マップの種類

	public Player2.CharaType	openChara;			// クリアで解放されるキャラ

	public float[]	NPCCondition = new float[5];	// NPCの条件
}
