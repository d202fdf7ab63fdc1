/*
 * Single-button message popup that shows a text. When OK is clicked it runs an optional callback
 * and then hides itself. Other code reaches it through an inspector reference or the static
 * _instance.
 */
using UnityEngine;

public class PopupOk : MonoBehaviour 
{
    public UILabel message;

    private bool _opening = false;
    private string _textContent;
    private System.Action _callbackFunction;

    public static PopupOk _instance;

    public void Awake()
    {
        // Assigned only when Awake runs, which is the first time the object is active, so
        // _instance stays null until then.
        _instance = this;
        if (!_opening)
        {
            gameObject.SetActive(false);
        }
        _opening = false;
    }

    public void Open(string theMessage, System.Action callback = null)
    {
        _opening = true;
        _textContent = theMessage;
        _callbackFunction = callback;
        message.text = _textContent;
        
        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The callback runs before Close, so if the callback reopens this popup, the Close that
    /// follows hides it again.
    /// </summary>
    public void OnClickOk()
    {
        if (_callbackFunction != null)
        {
            _callbackFunction();
        }
        Close();
    }    
}
