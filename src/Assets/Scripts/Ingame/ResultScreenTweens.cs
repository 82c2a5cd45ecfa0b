/*
 * Drives simple looping UI motions on its own GameObject. Start invokes by name each method listed
 * in OnStartMethods, so those entries must name parameterless methods of this component, such as
 * Flash or FlagMove. Flash fades the Image alpha up and down through AlphaRepeat every 0.2 s, and
 * FlagMove and PingPongMove start iTween ping-pong moves.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// リザルト画面用のTweenをここで制御する
/// </summary>
public class ResultScreenTweens : MonoBehaviour
{
	/// <summary>
	/// 最初から動かしているTweenのInvoke対象メソッド
	/// </summary>
	[SerializeField] List<string> OnStartMethods = new List<string>();
	
	/// <summary>
	/// スイッチ(Flashの点滅運動で使用)
	/// </summary>
	bool Alphaswitch = true;
	
	void Start()
	{
		OnStartMethod();
	}
	
	/// <summary>
	/// Startに入るかもしれない動作を入れる
	/// </summary>
	void OnStartMethod()
	{
		//一応TweenするButtonがあり、名前があれば作動する
		if(OnStartMethods.Count >0)
		{
			// Empty names are skipped; Invoke can only start methods without parameters, so
			// PingPongMove cannot be listed here.
			foreach(string methodName in OnStartMethods)
			if(methodName.Length > 0)
				this.Invoke(methodName, 0);
		}
	}
	
	/// <summary>
	/// NEW!!文字の塗りつぶしを作る
	/// 0f～0.2fを繰り返し繰り返すTween
	/// </summary>
	public void Flash()
	{
		Image image = gameObject.GetComponent<Image>();
		image.color = new Color(1f, 1f, 1f, 0f);
		// Starts from alpha 0 and calls AlphaRepeat at once, then every 0.2 s, until the component
		// stops it.
		InvokeRepeating("AlphaRepeat",0f,0.2f);
	}
	
	/// <summary>
	/// 点滅運動を繰り返すメソッド
	/// </summary>
	void AlphaRepeat()
	{
		// With the switch on, alpha falls by 0.05 per tick; with it off, alpha rises by 0.1.
		float minValue = -0.05f; // alphaスイッチをONにする最小値
		float maxValue = 0.1f; // alphaスイッチがONになったら更に加算する値
		float alphaValue = 0f; // 引数として渡す値
		Image image = gameObject.GetComponent<Image>();
		Color temp = image.color;
		
		// 0.2f以上ならスイッチON
		if(image.color.a >= 0.2f)
			Alphaswitch = true;
		
		// 0f以下ならスイッチOFF
		if(image.color.a <= 0f)
			Alphaswitch = false;
		
		if (Alphaswitch == true)
		{
			alphaValue = minValue;
		}
		else
		{
			alphaValue = maxValue;
		}
		
		// Trace from 0: the switch is off, so alpha goes 0.1, then 0.2. At 0.2 or above the switch
		// turns on and alpha steps down by 0.05 to about 0. At 0 or below the switch turns off and
		// alpha rises again.
		temp.a += alphaValue;
		
		image.color = temp;
	}
	
	/// <summary>
	/// 「NEW!!」の下に配置してある国旗のTween
	/// </summary>
	public void FlagMove()
	{
		// Bobs the object 12 units up and back in local space; each leg takes 0.6 s, endlessly.
		iTween.MoveBy(gameObject,iTween.Hash(
			"x" ,0,
			"y" ,12,
			"islocal" ,true,
			"easeType" ,iTween.EaseType.easeInOutQuad,
			"loopType" ,iTween.LoopType.pingPong,
			"time" ,0.6f
			));
	}
	
	/// <summary>
	/// 指定オブジェクトを往復移動させるTween
	/// </summary>
	public void PingPongMove(GameObject targetObj, float x, float y, float time)
	{
		// Same ping-pong pattern for any object, with caller-chosen offset and time and an
		// exponential ease.
		iTween.MoveBy(targetObj,iTween.Hash(
			"x" ,x,
			"y" ,y,
			"islocal" ,true,
			"easeType" ,"easeInOutExpo",
			"loopType" ,"pingPong",
			"time" ,time
			));
	}
}
