/*
 * Plays a one-shot sine wobble on x or y scale around unit scale, started by StartAnim and ended
 * once the phase passes wobble_length.
 */
using UnityEngine;

public class boss_g_pumpAction : MonoBehaviour {

    bool startAnim = false;
    /// <summary>
    /// Starts true, so the wobble also plays once as soon as the object updates.
    /// </summary>
    bool isPlayAnim = true;
    Vector3 startSize;

    private float wobble = 0;
    public float wobble_size = 0.025f;
    public float wobble_speed = 20f;
    public float wobble_length = 5f;

    public bool isXScale = true;

    void Awake() {
        startSize = Vector3.one;
    }

    public void Reset()
    {
        transform.localScale = startSize;
    }

	public void StartAnim () {
        startAnim = true;
	}
	
	void Update () 
    {
        // The request is read before the pause check, so a trigger during a pause restarts from
        // phase 0 when play resumes.
        if (startAnim)
        {
            isPlayAnim = true;
            startAnim = false;
            wobble = 0;
        }

        if (EventManager.IsEventPause)
            return;

        if (!isPlayAnim)
            return;

        wobble += wobble_speed * Time.deltaTime;
        // With the defaults, the phase passes 5 after 0.25 seconds; the last scale stays until
        // Reset restores unit scale.
        if (wobble > wobble_length)
        {
            isPlayAnim = false;
        }

        if (isXScale)
            transform.localScale = new Vector3(startSize.x + Mathf.Sin(wobble) * wobble_size, startSize.y, startSize.z);
        else
            transform.localScale = new Vector3(startSize.x, startSize.y + Mathf.Cos(wobble) * wobble_size, startSize.z);
	}
}
