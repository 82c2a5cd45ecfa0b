/*
 * A ScriptableObject asset that only stores a serialized string array.
 */
using UnityEngine;

public class SOStringList : ScriptableObject {
	// 敵見本リスト
	public string[] name_list;
}
