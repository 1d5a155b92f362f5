/*
 * A modal dialog with an Ok mode and a YesNo mode. TurnOnOk or TurnOnYesNo activates it through
 * CommonSetup, sets which buttons show, and stores the recipient objects and method names. The
 * button handlers send the stored method name to the recipient with this panel's object as the
 * argument, then call TurnOff. TurnOff fades the dialog and deactivates the panel when that fade
 * finishes. Escape acts as cancel while the panel is active.
 */
using UnityEngine;

public class FOkPanel : MonoBehaviour
{
    public enum Modes { Ok, YesNo };


    public FPanel Dialog;

    public GameObject TitleBar;
    public UILabel Title;
    public UILabel Text;

    public GameObject OkButton;
    public GameObject YesButton;
    public GameObject NoButton;

    public GameObject OkRecipient;
    public string OkRecipientMethod;

    public GameObject CancelRecipient;
    public string CancelRecipientMethod;


    public FUIScreenFade ScreenFade;

    protected Modes mMode;


    public bool Open
    {
        get { return gameObject.activeInHierarchy; }
    }
    public Modes Mode
    {
        get { return mMode; }
    }


    void Start()
    {

    }

    void Update()
    {
        // Update runs only while the panel is active, so Escape cancels only an open dialog.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ButtonCancel();
        }
    }


    public void ButtonOk()
    {
        if (OkRecipient != null && !string.IsNullOrEmpty(OkRecipientMethod))
        {
            // DontRequireReceiver means a recipient lacking the method is ignored rather than
            // reported.
            OkRecipient.SendMessage(OkRecipientMethod, gameObject, SendMessageOptions.DontRequireReceiver);
        }
        TurnOff();
    }
    public void ButtonCancel()
    {
        if (CancelRecipient != null && !string.IsNullOrEmpty(CancelRecipientMethod))
        {
            CancelRecipient.SendMessage(CancelRecipientMethod, gameObject, SendMessageOptions.DontRequireReceiver);
        }
        TurnOff();
    }


    protected void CommonSetup(string title, string text)
    {
        NGUITools.SetActive(gameObject, true);

        if (Dialog != null)
        {
            Dialog.TurnOn();
        }
        if (ScreenFade != null)
        {
            ScreenFade.FadeIn();
        }

        // The title bar is left untouched unless both it and its label are assigned; an empty
        // title hides the bar.
        if (TitleBar != null && Title != null)
        {
            if (string.IsNullOrEmpty(title))
            {
                if (TitleBar.activeSelf)
                {
                    NGUITools.SetActive(TitleBar, false);
                }
            }
            else
            {
                if (!TitleBar.activeSelf)
                {
                    NGUITools.SetActive(TitleBar, true);
                }
                Title.text = title;
            }
        }

        if (Text != null)
        {
            Text.text = text;
        }
    }


    public void TurnOnOk(string title, string text, GameObject okRecip, string okRecipMethod)
    {
        CommonSetup(title, text);

        mMode = Modes.Ok;
        TurnOffYesButton();
        TurnOffNoButton();


        OkRecipient = okRecip;
        OkRecipientMethod = okRecipMethod;
        // Clears the cancel target so Escape or cancel in Ok mode just closes without notifying
        // anyone.
        CancelRecipient = null;
    }
    public void TurnOnYesNo(string title, string text, GameObject okRecip, string okRecipMethod, GameObject cancelRecip, string cancelRecipMethod)
    {
        CommonSetup(title, text);

        mMode = Modes.YesNo;
        TurnOffOkButton();


        OkRecipient = okRecip;
        OkRecipientMethod = okRecipMethod;

        CancelRecipient = cancelRecip;
        CancelRecipientMethod = cancelRecipMethod;
    }

    public void TurnOff()
    {
        if (Dialog != null)
        {
            // Names DialogFadeOutFinish with this object as the finishing call; without a Dialog
            // the panel deactivates at once.
            Dialog.TurnOff("DialogFadeOutFinish", gameObject);
        }
        else
        {
            DialogFadeOutFinish();
        }

        if (ScreenFade != null)
        {
            ScreenFade.FadeOut();
        }
    }
    /// <summary>
    /// Skips the dialog and screen fades.
    /// </summary>
    public void TurnOffImmediate()
    {
        NGUITools.SetActive(gameObject, false);
    }

    public void DialogFadeOutFinish()
    {
        NGUITools.SetActive(gameObject, false);
    }


    protected void TurnOffOkButton()
    {
        if (OkButton != null && OkButton.activeSelf)
        {
            NGUITools.SetActive(OkButton, false);
        }
    }
    protected void TurnOffYesButton()
    {
        if (YesButton != null && YesButton.activeSelf)
        {
            NGUITools.SetActive(YesButton, false);
        }
    }
    protected void TurnOffNoButton()
    {
        if (NoButton != null && NoButton.activeSelf)
        {
            NGUITools.SetActive(NoButton, false);
        }
    }
}
