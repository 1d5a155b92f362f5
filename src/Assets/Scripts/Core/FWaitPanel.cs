/*
 * A modal wait dialog. TurnOn shows the panel in Waiting mode with the OK button hidden.
 * ShowResult then switches it to Success or Failure and shows the result text and the OK button.
 * ButtonOk, which Escape also triggers, closes the dialog only after a result has been shown.
 * TurnOff fades the dialog out, and the dialog later calls DialogFadeOutFinish by name to
 * deactivate the object.
 */
using UnityEngine;

public class FWaitPanel : MonoBehaviour 
{
	public enum Modes
	{
		Waiting,
		Success,
		Failure
	}
	
	public FPanel Dialog;
	public FUIScreenFade ScreenFade;
	
	public UILabel Text;
	public UILabel ResultText;
	public GameObject OkButton;
	public GameObject Spinner;
	
	protected Modes mMode;
	
	public string SuccessString;
	public string FailureString;
	
#region Getters/Setters
	public Modes Mode { get { return mMode; } }
	public bool On { get{ return gameObject.activeInHierarchy; } }
#endregion
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			ButtonOk();
		}
	}
	
	public void ButtonOk()
	{
		// if in waiting mode, do nothing
		if (mMode == Modes.Waiting)
		{
			return;
		}
		
		TurnOff();
	}
	
	public void TurnOn()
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
		
		if (ResultText != null)
		{
			NGUITools.SetActive(ResultText.gameObject, false);
			ResultText.text = string.Empty;
		}
		
		if (OkButton != null)
		{
			NGUITools.SetActive(OkButton, false);
		}
		
		mMode = Modes.Waiting;
	}
	
	public void TurnOff()
	{
		if (Dialog != null)
		{
			// DialogFadeOutFinish is called back by name on this object once the fade finishes.
			// Without a dialog it is called right away.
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
	
	public void TurnOffImmediate()
	{
		NGUITools.SetActive(gameObject, false);
	}
	
	public void DialogFadeOutFinish()
	{
		NGUITools.SetActive(gameObject, false);
	}
	
	public void ShowResult(bool success)
	{
		// if not in waiting mode, don't do anything - we must have closed,
		// but someone else is showing the result mode
		if (mMode != Modes.Waiting)
		{
			return;
		}
		
		if (Spinner != null)
		{
			NGUITools.SetActive(Spinner, false);
		}
		
		if (ResultText != null)
		{
			NGUITools.SetActive(ResultText.gameObject, true);
			if (success)
			{
				mMode = Modes.Success;
				if (SuccessString != null)
				{
					ResultText.text = SuccessString;
				}
				else
				{
					TurnOff();
					return;
				}
			}
			else
			{
				mMode = Modes.Failure;
				if (FailureString != null)
				{
					ResultText.text = FailureString;
				}
				else
				{
					TurnOff();
					return;
				}
			}
		}
		else
		{
			mMode = success ? Modes.Success : Modes.Failure;
		}
		
		if (OkButton != null)
		{
			NGUITools.SetActive(OkButton, true);
		}
	}
}
