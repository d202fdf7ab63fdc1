/*
 * Holds a confirm popup's message and the delegates run by its Yes and No buttons.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupConfirmData : MonoBehaviour 
{
    public string text;
    public List<EventDelegate> onClickYes;
    public List<EventDelegate> onClickNo;
}
