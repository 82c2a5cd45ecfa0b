/*
 * Sets the drag threshold of the EventSystem on the same GameObject from a physical distance, so
 * that it stays the same across screen densities.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class EventSystemUtil : MonoBehaviour {

	bool	isInitialized;

	[SerializeField] float _DragThresholdInch = 0.1f;
	public float DragThresholdInch
	{
		get { return _DragThresholdInch; }
	}

	void Start()
	{
		EventSystem	es = this.GetComponent<EventSystem>();
		if ( es != null )
		{
			// At 320 dpi, 0.1 inch gives 32 pixels; when Screen.dpi reports 0, the floor of 5
			// pixels applies.
			es.pixelDragThreshold = Mathf.Max( ( int )( Screen.dpi * DragThresholdInch ), 5 );
		}
	}

}
