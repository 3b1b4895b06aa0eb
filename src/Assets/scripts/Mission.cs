/*
 * Enums for a course's cup, rule, length and map; aliases add no new choice and compare equal to
 * the member they copy.
 */
using UnityEngine;

//====================================
//	ミッション(コース)の種類
//	別名は同じ値を持つ。ToString()が正式名を返すよう、正式名を先に書く。
//====================================
public class Mission
{
	// カップの種類 (配列の添字に使うので Standard = 0, FlagHunt = 1)
	public enum CupType
	{
		Standard,
		FlagHunt,
		/// <summary>
		/// Num is 2, the count of cups, for sizing arrays.
		/// </summary>
		Num,

		Flag = Standard,
	}

	// ルール
	public enum CourseRule
	{
		Tournament,
		PointMatch,

		Standard = Tournament,
		TotalTime = Tournament,
		Default = Tournament,
	}

	// コースの長さ
	public enum CourseLength
	{
		Short,
		Middle,
		Long,

		Default = Short,
	}

	// マップの種類
	public enum MapTypeNum
	{
		MapType01,
		MapType02,
		MapType03,
		MapType04,
	}
}
