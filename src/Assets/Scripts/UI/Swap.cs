/*
 * Turns a horizontal drag on this UI element into a SendMessage call on the script object:
 * functionRight for a rightward swipe and functionLeft for a leftward one.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class Swap : MonoBehaviour,
IBeginDragHandler,IDragHandler,IEndDragHandler
{
    /// <summary>
    /// Total horizontal travel in screen pixels that counts as a swipe; a last-frame movement of 3
    /// pixels also counts.
    /// </summary>
    const float MOVE_DISTANCE = 160f;

    public GameObject script;
    public string functionLeft;
    public string functionRight;

    private Vector2 _delta;
    private Vector3 defaultPosition;

    private float distance;
    void Start () {

    }
    void Update()
    {
        // Cleared every frame, so the 3-pixel flick test only passes if the pointer was still
        // moving when released.
        _delta = Vector2.zero;
    }

    public void OnBeginDrag(PointerEventData ped)
    {
        _delta = Vector2.zero;
        distance =0;
        defaultPosition.x = ped.position.x;
    }

    public void OnDrag(PointerEventData ped)
    {
        _delta = ped.delta;
        distance = ped.position.x - defaultPosition.x;
    }

    public void OnEndDrag(PointerEventData ped)
    {
        // Right is checked first, so right wins when both conditions hold.
        if (distance >= MOVE_DISTANCE||_delta.x >= 3f)
        {
            ConectMethodRight();
        }
        else if (distance <= -MOVE_DISTANCE||_delta.x <= -3f)
        {
            ConectMethodLeft();
        }

        _delta = Vector2.zero;
        distance = 0;
    }

    private void ConectMethodLeft()
    {
        script.SendMessage(functionLeft);
    }

    private void ConectMethodRight()
    {
        script.SendMessage(functionRight);
    }
}
