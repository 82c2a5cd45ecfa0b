// adcrops (リワード広告のオファーウォール) のスタンドイン: adcropsObserver。オファーウォールを開いても何も映さない
using UnityEngine;

public class adcropsObserver : MonoBehaviour
{
	public void ObserverAdcrops()
	{
	}
}
