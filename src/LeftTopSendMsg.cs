/*
 * Relays an NGUI click or press to `Target` by calling `SendMessage(FunctionName, payload)`.
 * `trigger` picks the event: a click, press release or press down. `sendMode` picks the payload:
 * this object's name, this object, or `SendNumber`.
 */
using UnityEngine;

public class LeftTopSendMsg : MonoBehaviour
{
    public GameObject Target;

    public string FunctionName = "";

    public SendMode sendMode = SendMode.Number;

    public float SendNumber = 0f;

    public Trigger trigger = Trigger.OnClick;

    private void Start()
	{
     
	}

    private void Update()
	{
    
    }

    /// <summary>
    /// Fires only in OnClick mode.
    /// </summary>
    private void OnClick()
    {
        if (trigger != Trigger.OnClick)
            return;

        if(sendMode == SendMode.Name)
        {
            // Name mode lets one receiver method handle many buttons by their object names, as
            // `LeftTopController.modeButton` does.
            Target.SendMessage(FunctionName, gameObject.name);
        }
        else if(sendMode == SendMode.gameObject)
        {
            Target.SendMessage(FunctionName, gameObject);
        }
        else if (sendMode == SendMode.Number)
        {
            Target.SendMessage(FunctionName, SendNumber);
        }
    }

    /// <summary>
    /// NGUI passes true on press and false on release. Only the edge matching `trigger` sends, so a
    /// press and release cycle sends once.
    /// </summary>
    private void OnPress(bool isDown)
    {
        if (trigger != Trigger.OnPressUp && trigger != Trigger.OnPressDown)
            return;

        if (trigger == Trigger.OnPressUp && !isDown)
        {
            if (sendMode == SendMode.Name)
            {
                Target.SendMessage(FunctionName, gameObject.name);
            }
            else if (sendMode == SendMode.gameObject)
            {
                Target.SendMessage(FunctionName, gameObject);
            }
            else if (sendMode == SendMode.Number)
            {
                Target.SendMessage(FunctionName, SendNumber);
            }
        }
        else if (trigger == Trigger.OnPressDown && isDown)
        {
            if (sendMode == SendMode.Name)
            {
                Target.SendMessage(FunctionName, gameObject.name);
            }
            else if (sendMode == SendMode.gameObject)
            {
                Target.SendMessage(FunctionName, gameObject);
            }
            else if (sendMode == SendMode.Number)
            {
                Target.SendMessage(FunctionName, SendNumber);
            }
        }
    }

    public enum SendMode
    {
        Number,
        Name,
        gameObject,
    }

    public enum Trigger
    {
        OnClick,
        OnPressUp,
        OnPressDown,
    }
}
