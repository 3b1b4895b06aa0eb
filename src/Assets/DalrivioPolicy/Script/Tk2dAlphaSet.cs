/*
 * Each frame sets this object's tk2dSprite alpha to a 0-to-1 ping-pong of time times AlphaRate,
 * keeping its colour.
 */
using UnityEngine;

public class Tk2dAlphaSet : MonoBehaviour
{
	//使用方法　Textオブジェクトアタッチ
	[SerializeField]
	private tk2dSprite sprite;
	[SerializeField]
	private float AlphaRate = 1.0f;

	private void Start()
	{
		sprite = this.GetComponent<tk2dSprite>();
	}

	private void Update()
	{
		sprite.color = new Color(sprite.color.r,sprite.color.g,sprite.color.b, Mathf.PingPong(Time.time * AlphaRate, 1.0f));
	}

}
