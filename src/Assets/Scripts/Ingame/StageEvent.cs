/*
 * An empty base component for stage events: Awake, Start and Update are virtual and do nothing, so
 * subclasses override only what they need.
 */
using UnityEngine;

/// <summary> 
/// ステージイベント
/// 
/// </summary>
public class StageEvent : MonoBehaviour {

    //========================================================================
    public virtual void Awake()
    {
	}	

    //========================================================================
    public virtual void Start()
    {
	}	

	// =========================================================================
    public virtual void Update()
    {
		return;
	}	
}
