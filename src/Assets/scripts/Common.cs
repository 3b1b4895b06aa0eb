/*
 * Static helpers for the game: unit conversion factors, touch or mouse position, angle math on
 * vectors and transforms, a document path for each platform, and a generic swap. The touch helpers
 * read touches on iOS and Android and fall back to the mouse position elsewhere. The transform
 * checks drop the Y component of directions before comparing them, so only horizontal angles and
 * distances count.
 */
using System;
using UnityEngine;

public class Common {
    /// <summary>
    /// Multiply kilograms by this to get pounds. UnitIn converts centimeters to inches, and UnitFt
    /// converts meters to feet.
    /// </summary>
    public const float UnitLbs = 2.20459f;
    public const float UnitIn = 0.393701f;
    public const float UnitFt = 3.28084f;

    // スマホ用タッチ処理
    public static Vector3 GetTouchPosition() {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
            if (Input.touchCount > 0) {
                return Input.GetTouch(0).position;
            }
            return Vector3.zero;
        }
        return Input.mousePosition;
    }

    // マルチタッチ用
    public static Vector3 GetTouchPosition(int num) {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
            // num is zero-based, so num 1 needs at least two touches. Off mobile, every index
            // returns the same mouse position.
            if (Input.touchCount > num) {
                return Input.GetTouch(num).position;
            }
            return Vector3.zero;
        }
        return Input.mousePosition;
    }

    // クォータニオン計算
    public static float AxisAngleOnAxisPlane(Vector3 origin, Vector3 fromDirection, Vector3 toDirection, Vector3 axis) {
        // 2つのベクトルをaxis平面に投影したベクトルを求める。
        // toDirectionをaxis平面に射影 → axisに射影したベクトルをtoDirectionから引く
        Vector3 projOnToDirection = toDirection - axis * Vector3.Dot(axis, toDirection);
        // 射影前のベクトルとaxis平面に射影したベクトルは角度をとっても -1 ～ 1となる。

        toDirection.Normalize();
        // Only the projection is normalized, and fromDirection is used as given, so it must
        // already be unit length for acos to give the true angle. The axis must also be unit
        // length for the projection. The cross-product test picks the sign, and Rad2Deg turns
        // radians into signed degrees, so a quarter turn gives ±90.
        projOnToDirection.Normalize();

        // 角度を求める
        float angle = Mathf.Acos(Mathf.Clamp(Vector3.Dot(fromDirection, projOnToDirection), -1.0f, 1.0f));

        // 外積を使って、どっち周りに回転かを調べる。
        float sign = Vector3.Dot(Vector3.Cross(axis, fromDirection), projOnToDirection) < 0.0f ? -Mathf.Rad2Deg : Mathf.Rad2Deg;

        // 角度を度数法に直して返す
        return angle * sign;
    }

    //ドキュメントパスを取得する
    public static string GetDocumentPath() {
        // Only iOS and Android get persistentDataPath with a trailing slash. Every other platform
        // gets an empty string, so a file name appended to it stays relative.
        switch (Application.platform) {
        case RuntimePlatform.IPhonePlayer: return Application.persistentDataPath + "/";
        case RuntimePlatform.Android: return Application.persistentDataPath + "/";
        }
        return string.Empty;
    }


    // main が t1 t2 どちらに近いか検査
    public static float NearAngle(float main, float lhs, float rhs ) {

        // Compares main with each angle directly and shifted by ±360, so wraparound counts. With
        // main 350, lhs 10 and rhs 300, the direct gaps are 340 and 50, but main − lhs − 360 gives
        // 20, so lhs is returned. On a tie, the earlier comparison wins.
        float abs_ = Mathf.Abs(main - lhs);
        float min_ = float.PositiveInfinity;
        bool lhsNearest = false;
        if(abs_ < min_){
            min_ = abs_;
            lhsNearest = true;
        }

        abs_ = Mathf.Abs(main - rhs);
        if(abs_ < min_){
            min_ = abs_;
            lhsNearest = false;
        }
        abs_ = Mathf.Abs(main - lhs + 360.0f);
        if(abs_ < min_){
            min_= abs_;
            lhsNearest = true;
        }
        abs_ = Mathf.Abs(main - rhs + 360.0f);
        if(abs_ < min_){
            min_ = abs_;
            lhsNearest = false;
        }
        abs_ = Mathf.Abs(main - lhs - 360.0f);
        if(abs_ < min_){
            min_ = abs_;
            lhsNearest = true;
        }
        abs_ = Mathf.Abs(main - rhs - 360.0f);
        if(abs_ < min_){
            min_ = abs_;
            lhsNearest = false;
        }
        if(lhsNearest)
            return lhs; 

        return rhs;
    }

    // スワップ
    public static void Swap<T>(ref T lhs, ref T rhs){
        T temp = lhs;
        lhs = rhs;
        rhs = temp;
    }

    // main が target の視野にあるか判定
    public static bool VisualFieldChack(Transform main, Transform[] target , float view_angle){
        // Returns true only when every target lies within view_angle degrees of main's forward
        // direction. An empty array returns true. Acos gives 0 to 180 with no left or right sign,
        // so view_angle is a half-angle measured to either side.
        float direction = 0.0f;

        Vector3 view_vector = main.rotation * Vector3.forward;
        view_vector.y = 0.0f;
        view_vector.Normalize();

        Vector3 distance;
        foreach (var item in target)
        {
            distance = item.position - main.position;
            distance.y = 0.0f;
            distance.Normalize();
            direction = Vector3.Dot(distance, view_vector);
            direction = Mathf.Acos(direction);
            direction *= Mathf.Rad2Deg;
            Debug.Log(item + " " + Mathf.Abs(direction));
            if(Mathf.Abs(direction) > view_angle){
                return false;
            }
        }
        return true;
    }

    // 配列内で一番でかい角度を測る
    public static float AngleChack(Transform main, Transform[] target){
        // Returns the largest horizontal angle in degrees between main's forward direction and any
        // target. An empty array keeps the -1 start value and returns about -57.3.
        float direction = 0.0f;
        Vector3 view_vector, distance;
        float view_angle = -1;
        view_vector = main.rotation * Vector3.forward;
        view_vector.y = 0.0f;
        view_vector.Normalize();
        foreach (var item in target)
        {
            distance = item.position - main.position;
            distance.y = 0.0f;
            distance.Normalize();
            direction = Vector3.Dot(distance, view_vector);
            direction = Mathf.Acos(direction);
            if(Mathf.Abs(direction) > view_angle){
                view_angle = Mathf.Abs(direction);
            }
        }

        return view_angle * Mathf.Rad2Deg;
    }

    public static Vector3 MinDistanceChack(Transform main, Transform[] target){
        Vector3 distance;
        // Starts at infinity on every axis, so the first target always wins; an empty array
        // returns that infinite vector. Only horizontal offsets are compared, and the offset
        // itself is returned, not the target.
        Vector3 min_distance = Vector3.one * float.PositiveInfinity;


        foreach (var item in target)
        {
            distance = item.position - main.position;
            distance.y = 0.0f;
            if(distance.sqrMagnitude < min_distance.sqrMagnitude){
                min_distance = distance;
            }
        }

        return min_distance;
    }

}
