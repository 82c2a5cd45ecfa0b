/*
 * Shows one event stage's notice date and stamina cost and controls its special button.
 * SetEventDate loads the event by index from the event list, keeps its id, stamina and end date,
 * and greys out the button when current stamina is below the cost; Update turns it back on once
 * CalcNowStamina reaches the cost.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Net;

public class StageSelectController : MonoBehaviour
{
    public int EventID { get; private set; }
    public int Stamina { get; private set; }
    public DateTime EndDate { get; private set; }

    [SerializeField]
    private Button SpecialButton = default;

    [SerializeField]
    private Image SpecialButtonImage = default;

    [SerializeField]
    private Text DateText = default;

    [SerializeField]
    private Text StaminaText = default;

    private void Update()
    {
        // Update only re-enables the button; once it is interactable, a later drop in stamina does
        // not disable it again.
        if (!SpecialButton.IsInteractable() && UserStatusWindowController.CalcNowStamina() >= Stamina)
        {
            SpecialButton.interactable = true;
            SpecialButtonImage.color = Color.white;
        }
    }

    public void SetEventDate(int eventIndex)
    {
        SD_EventList EventList = DBManager.Instance.GetSD(DBManager.SDDef.EventList) as SD_EventList;

        SD_EventList.EventData ev = EventList.GetEvent(eventIndex);

        EventID = ev.id;
        Stamina = ev.stamina;
        EndDate = ev.endDate;

        if (UserStatusWindowController.CalcNowStamina() < Stamina)
        {
            SpecialButton.interactable = false;
            SpecialButtonImage.color = Color.gray;
        }

        DateText.text = ev.noticeDate;
        StaminaText.text = "消費スタミナ:" + ev.stamina;
    }
}
