/*
 * Registers each RectTransform in canvasArray under its GameObject name, hides them all at Start,
 * then shows "Game Canvas"; ShowCanvas and FindCanvas look canvases up by that name.
 */
using UnityEngine;
using System.Collections;


public class CanvasManager : MonoBehaviour
{
	[HideInInspector]
	public bool foldOut0;

	[HideInInspector]
	public bool foldOut1;

    public RectTransform[] canvasArray;
    Hashtable canvasTable = new Hashtable();

	[HideInInspector]
	public bool chatTest = true;

	public void ShowCanvas( string name ,bool isShow = true )
	{
		// Hashtable returns null for an unknown key, so ShowCanvas does nothing and FindCanvas
		// returns null.
		GameObject obj = ( GameObject )canvasTable[name];
		if( obj != null )
		{
			obj.SetActive( isShow );
		}
	}

	public GameObject FindCanvas( string name )
	{
		return (GameObject)canvasTable[name];

	}

	void Start()
    {
        if (canvasArray == null)
        {
            Debug.LogWarning("Null");
        }
        for (int i = 0; i < canvasArray.Length; i++)
        {
            canvasArray[i].gameObject.SetActive(false);

            canvasTable[canvasArray[i].gameObject.name] = canvasArray[i].gameObject;	// 同じ名前なら後のもの
        }

		Boot();
	}
	
	
	void Update()
	{}


	public void Boot()
	{
		ShowCanvas( "Game Canvas" , true );
	}
	
	public void Join()
	{}
	
	public void Leave()
	{}
}
