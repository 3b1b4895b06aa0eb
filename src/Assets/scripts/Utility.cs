/*
 * Static helpers for the GUI camera's resolution ratio and for random numbers. The static
 * constructor looks up the "GUICamera" object once, on first use of the class, so
 * GetResolutionScale relies on that object existing at that moment. Each Random overload seeds
 * Unity's generator on the first call of either one. The seed is the time of day in milliseconds.
 */
using UnityEngine;
using System;

public static class Utility {

    static GameObject guiCamera = null;
    static tk2dCamera guiCamera_Tk2dCamera = null;
    static Camera guiCamera_Camera = null;
    static bool seeded = false;

    static Utility() {
        guiCamera = GameObject.Find("GUICamera");

        if (guiCamera != null) {
            guiCamera_Tk2dCamera = guiCamera.GetComponent<tk2dCamera>();
            guiCamera_Camera = guiCamera.GetComponent<Camera>();
        }
    }

    //解像度スケールを取得
    public static Vector2 GetResolutionScale() {
        Vector2 scale;
        // Example: a target of 1280x720 over a native 960x640 returns (1.333, 1.125).
        scale.x = guiCamera_Tk2dCamera.TargetResolution.x / guiCamera_Tk2dCamera.NativeResolution.x;
        scale.y = guiCamera_Tk2dCamera.TargetResolution.y / guiCamera_Tk2dCamera.NativeResolution.y;
        return scale;
    }

    /// <summary>
    /// ランダム
    /// </summary>
    /// <param name="min">最小値</param>
    /// <param name="max">最大値</param>
    /// <returns></returns>
    public static float Random(float min = 0.0f,float max = 100.0f) {
        if (!seeded) {
            seeded = true;
            // The seed is the number of milliseconds since midnight. For example, 10:30:15.250
            // gives 36000000 + 1800000 + 15000 + 250 = 37815250.
            UnityEngine.Random.InitState((DateTime.Now.Hour) * 60 * 60 * 1000 + (DateTime.Now.Minute) * 60 * 1000 + (DateTime.Now.Second) * 1000 + (DateTime.Now.Millisecond));
        }
        // Unity's float Range can return max itself.
        return UnityEngine.Random.Range(min, max);
    }

    public static int Random(int min = 0,int max = 100) {
        if (!seeded) {
            seeded = true;
            UnityEngine.Random.InitState((DateTime.Now.Hour) * 60 * 60 * 1000 + (DateTime.Now.Minute) * 60 * 1000 + (DateTime.Now.Second) * 1000 + (DateTime.Now.Millisecond));
        }
        // Unity's int Range excludes max, so Random(0, 3) returns 0, 1 or 2.
        return UnityEngine.Random.Range(min, max);
    }

    /// <summary>
    /// 0以上max未満のランダムな数値を指定した数分返す（重複を含まない）
    /// </summary>
    /// <param name="num">数</param>
    /// <param name="min">最小値（未使用）</param>
    /// <param name="max">最大値（この値未満）</param>
    /// <returns></returns>
    public static int[] MultipleRandom(int num = 2,int min = 0,int max = 100) {
                
        // Builds the sequence 0 to max−1. min is not used, and a num larger than max makes the
        // copy loop below index past the array.
        int [] randomItems = new int [max];
        for (int i = 0; i < max;i++) {
            randomItems[i] = i;
        }
        // A Fisher–Yates shuffle: each step swaps the last unshuffled slot, i−1, with a random
        // index in [0, i). For example, with max 5 the first step picks from 0–4, and the last
        // step, with i = 2, picks from 0–1.
        for (int i = randomItems.Length; i > 1; i--) {

            int rand = Utility.Random(0, i);

            int tmp = randomItems[i - 1];
            randomItems[i - 1] = randomItems[rand];
            randomItems[rand] = tmp;

        }

        int [] ret = new int[num];

        // The first num entries of the shuffled sequence are distinct, so num 2 with max 5 might
        // return {3, 0}.
        for (int i = 0; i < num; i++) {
            ret[i] = randomItems[i];
        }



        return ret;
    }

}
