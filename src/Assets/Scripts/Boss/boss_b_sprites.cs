/*
 * Holds the rotor and glass window sprite arrays behind a scene singleton that is found on first
 * use. Instance throws if no such object exists in the scene. The getters index the arrays
 * directly with the given frame.
 */
using UnityEngine;

public class boss_b_sprites : MonoBehaviour {

	public Sprite[] rotarblade;
	public Sprite[] glassWindow;

	private static boss_b_sprites _instance = null;
	public static boss_b_sprites Instance
	{
		get
		{
			if (_instance == null)
			{
				// The result is cached, so the scene search happens only until an instance is
				// found.
				_instance = GameObject.FindObjectOfType<boss_b_sprites>();
				if (_instance == null)
				{
					throw new System.Exception(
						"boss_b_spritesオブジェクトがシーン中に存在しません");
				}
			}
			return _instance;
		}
	}
	
	public Sprite GetRotarBlade(int frame){
		return rotarblade [frame];
	}

	public Sprite GetGlassWindow(int frame){
		return glassWindow [frame];
	}

}
