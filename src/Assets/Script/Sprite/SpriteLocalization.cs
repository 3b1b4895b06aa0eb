/*
 * Switches tk2d sprite names between the "_jp" and "_en" suffixes to match the system language.
 * Names with neither suffix, or already matching the language, are left unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

public static class SpriteLocalization {
	public const string JAPANESE_SUFFIX = "_jp";
	public const string ENGLISH_SUFFIX = "_en";

	public static void OnSpriteAwake(tk2dSprite sprite) {
		string spriteName = string.Empty;
		try {
			spriteName = sprite.CurrentSprite.name;
		}
		catch(System.NullReferenceException) {
			// Logs the sprite object's name and continues with the name left empty.
			Debug.LogError("sprite = " + sprite.name);
		}		
		
		string newSpriteName;
		if (MakeLocalizedSpriteName(spriteName, out newSpriteName)) {
			sprite.SetSprite(newSpriteName);
		}
	}

	public static void SetSpriteWrapper(tk2dSprite sprite, string newSpriteName) {
		string localizedSpriteName;
		// The result is ignored, because on no change the out value is the input name.
		MakeLocalizedSpriteName(newSpriteName, out localizedSpriteName);
		sprite.SetSprite(localizedSpriteName);
	}

	public static bool MakeLocalizedSpriteName(string spriteName, out string localizedSpriteName) {
		// 日本語環境だったとき
		if (spriteName.EndsWith(JAPANESE_SUFFIX)) {
			if (Application.systemLanguage != SystemLanguage.Japanese) {
				// 末尾の日本語データ記号を削除して英語記号を末尾に付加
				string newSpriteName = spriteName.Remove(spriteName.Length - JAPANESE_SUFFIX.Length);
				newSpriteName += ENGLISH_SUFFIX;
				localizedSpriteName = newSpriteName;
				return true;
			}
			// 英語環境だったとき
		} else if (spriteName.EndsWith(ENGLISH_SUFFIX)) {
			if (Application.systemLanguage == SystemLanguage.Japanese) {
				// 末尾の英語データ記号を削除して日本語記号を末尾に付加
				string newSpriteName = spriteName.Remove(spriteName.Length - ENGLISH_SUFFIX.Length);
				newSpriteName += JAPANESE_SUFFIX;
				localizedSpriteName = newSpriteName;
				return true;
			}
		}

		// Reached when there is no suffix or the suffix already fits the language.
		localizedSpriteName = spriteName;
		return false;
	}
}
