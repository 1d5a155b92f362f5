/*
 * A purchase prompt for spending coins or tokens. One TurnOn overload is filled from an FIAPPack
 * and the other from explicit values. Both refuse to open for the Money currency. Buy, store and
 * cancel send the chosen method name to Recipient with this panel's object as the argument, then
 * close the panel. Closing clears the remembered pack.
 */
using UnityEngine;

public class FPOPPanel : MonoBehaviour
{
    public UILabel Text;
    public UILabel BuyText;
	public UILabel CurrencyCost;
    public UISprite CurrencyIcon;

    public GameObject Recipient;
    public string RecipientStoreMethod;
    public string RecipientBuyMethod;
    public string RecipientCancelMethod;

    public UISprite Icon;
	
	protected FIAPPack mPack;


    /// <summary>
    /// Non-null only while the panel was opened from a pack; TurnOff clears it.
    /// </summary>
    public FIAPPack Pack
    {
        get { return mPack; }
    }
    public bool Open
    {
        get { return gameObject.activeInHierarchy; }
    }

    void Awake()
    {
        mPack = null;
    }

    void Update()
    {
        // Escape maps to cancel, and Update runs only while the panel is active.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ButtonCancel();
        }
    }


    public void ButtonCancel()
    {
        if (Recipient != null && !string.IsNullOrEmpty(RecipientCancelMethod))
        {
            Recipient.SendMessage(RecipientCancelMethod, gameObject, SendMessageOptions.DontRequireReceiver);
        }

        TurnOff();
    }
    public void ButtonBuy()
    {
        // The panel closes whether or not a buy recipient is set.
        if (Recipient != null && !string.IsNullOrEmpty(RecipientBuyMethod))
        {
            Recipient.SendMessage(RecipientBuyMethod, gameObject, SendMessageOptions.DontRequireReceiver);
        }

		TurnOff();
    }
    public void ButtonStore()
    {
        if (Recipient != null && !string.IsNullOrEmpty(RecipientStoreMethod))
        {
            Recipient.SendMessage(RecipientStoreMethod, gameObject, SendMessageOptions.DontRequireReceiver);
        }

        TurnOff();
    }


	public void TurnOn(string text, FIAPPack pack, GameObject recip, string buyMethod, string storeMethod, string cancelMethod)
	{
		// Null packs and Money-priced packs leave the panel closed and its state unchanged.
		if (pack == null || pack.Currency == FPlayerData.Currency.Money)
		{
			return;
		}
		
		NGUITools.SetActive(gameObject, true);
		
		if (Text != null)
		{
			Text.text = text;
		}

        if (BuyText != null)
        {
            BuyText.text = pack.BuyDetails;
        }

        if (Icon != null)
        {
            NGUITools.SetActive(Icon.gameObject, true);
            Icon.spriteName = pack.Icon;
        }

		// Stored so the buy recipient can read Pack from the panel it receives.
		mPack = pack;
		
		if (CurrencyCost != null)
		{
			CurrencyCost.text = mPack.Cost.ToString();
		}
		
		if (CurrencyIcon != null)
		{
			NGUITools.SetActive(CurrencyIcon.gameObject, true);

			// Coin shows "CoinGold"; every other non-Money currency shows "MonsterToken".
			if (mPack.Currency == FPlayerData.Currency.Coin)
			{
				CurrencyIcon.spriteName = "CoinGold";
			}
			else
			{
				CurrencyIcon.spriteName = "MonsterToken";
			}
		}

        Recipient = recip;
        RecipientBuyMethod = buyMethod;
        RecipientStoreMethod = storeMethod;
		RecipientCancelMethod = cancelMethod;
    }
	public void TurnOn(string text, string icon, string buyText, 
		 FPlayerData.Currency currencyType, float cost, GameObject recip, string buyMethod, string cancelMethod)
	{
		if (currencyType == FPlayerData.Currency.Money)
		{
			return;
		}
		
		NGUITools.SetActive(gameObject, true);
		
		if (Text != null)
		{
			Text.text = text;
		}
		
		if (BuyText != null)
		{
			BuyText.text = buyText;
		}
		
		if (Icon != null)
		{
			// Unlike the pack overload, an empty icon name hides the icon sprite.
			if (string.IsNullOrEmpty(icon))
			{
				NGUITools.SetActive(Icon.gameObject, false);
			}
			else
			{
				NGUITools.SetActive(Icon.gameObject, true);
				Icon.spriteName = icon;
			}
		}
		
		if (CurrencyCost != null)
		{
			// The cost is a float, so a value such as 25 prints as "25" and 2.5 as "2.5".
			CurrencyCost.text = cost.ToString();
		}
		
		if (CurrencyIcon != null)
		{
			NGUITools.SetActive(CurrencyIcon.gameObject, true);
			
			if (currencyType == FPlayerData.Currency.Coin)
			{
				CurrencyIcon.spriteName = "CoinGold";
			}
			else
			{
				CurrencyIcon.spriteName = "MonsterToken";
			}
		}
		
		Recipient = recip;
		RecipientBuyMethod = buyMethod;
		// No store target is set here, so ButtonStore sends nothing and only closes.
		RecipientStoreMethod = null;
		RecipientCancelMethod = cancelMethod;
	}

    public void TurnOff()
    {
		// Clearing mPack keeps Pack from reporting a pack after the prompt has closed.
		mPack = null;
        NGUITools.SetActive(gameObject, false);
    }
    public void TurnOffImmediate()
    {
		mPack = null;
        NGUITools.SetActive(gameObject, false);
    }
}
