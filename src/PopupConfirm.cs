/*
 * Yes/No dialog: Open copies a PopupConfirmData's text into the label and shows the popup, and
 * each click handler runs that data's delegate list for its button.
 */
using UnityEngine;

public class PopupConfirm : MonoBehaviour 
{
    public UILabel message;

    private bool _opening = false;
    private PopupConfirmData _data;

    public void Awake()
	{
		// When Open activates the object, Awake runs inside that SetActive with _opening true and
		// leaves the popup visible; otherwise the popup hides itself on first load.
		if(!_opening)
		{
			gameObject.SetActive(false);    
		}
        _opening = false;
    }

    public void Open(PopupConfirmData data)
    {
		_opening = true;
        _data = data;
        message.text = data.text;
        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The popup is not closed here; closing is left to the delegates in onClickYes.
    /// </summary>
    public void OnClickYes()
    {
        EventDelegate.Execute(_data.onClickYes);
    }

    public void OnClickNo()
    {
        EventDelegate.Execute(_data.onClickNo);
    }	
}
