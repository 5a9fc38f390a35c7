/*
 * Prices a custom number plate from the code and number typed into two inputs and copies them onto
 * the selected plate model. OnSelectItem calls UpdatePlate, which cuts the inputs back to their
 * limits and writes them to the model's code and number labels. It then calls UpdatePrice, which
 * validates when validate is set and sums four length-based prices into finalPrice and the price
 * label. Shorter entries cost more, and an entry that is a palindrome pays its length price twice.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Security;
using System;

public class NumberPlateSystem : MonoBehaviour
{

    #region members
    /// <summary>
    /// When false, UpdatePrice prices whatever is typed, including empty or non-numeric text.
    /// </summary>
    public bool validate=false;

	public UIInputDynamic plateCode;
	public UIInputDynamic plateNumber;
	public UILabelDynamic platePrice;
	public UILabelDynamic message;

	public int finalPrice = 0;
    public int palindromeMultiplierForCode = 2;
	public int pricePerCode = 200;

    public int palindromeMultiplierForNumber = 2;
	public int pricePerNumber = 500;

	public UIGridSelected grid;
	public GameObject buyButton;


	public string PurchasedPlatesKey = "PurchasedPlates";

    #endregion
    #region MonoBehaviours

    void Start()
	{
        Debug.LogError("fix this");

    }
    
	public void OnInputChanged(char c)
	{
        Debug.LogError("fix this");
	}
    public void OnSelectItem(GameObject selectedPlate)
    {
        UpdatePlate();
        UpdatePrice();
    }
    #endregion

    #region helper functions
    public void Purchase()
	{
        Debug.LogError("fix this");
	}
	private bool canPurchase()
	{
        Debug.LogError("fix this");
        return false;
	}
    public static string setPurchasedPlates(string pKey,List<PlateData> pList)
    {
        Debug.LogError("fix this");
        return string.Empty;
    }
    public static List<PlateData> getPurchasedPlates(string pKey)
    {
        Debug.LogError("fix this");
        return null;
    }
   
    private bool validatePlateCode()
	{
		return true;
	}

	private bool validatePlateNumber()
	{
		int value = 0;
		// Text that int.TryParse rejects, including a number too large for int, shows the
		// digits-only message and blanks the price label.
		bool b = int.TryParse(plateNumber.text,out value);
		if(!b) {
			message.color = new Color(1,1,1,1);
			message.enabled = false;
			message.TextKey = "Enter digits only";
			message.enabled = true;
			message.gameObject.SetActive(true);
			platePrice.enabled = false;
			platePrice.TextKey = "";
			platePrice.enabled = true;
		} 
		return b;
    }

	private int calculateNumberPrice1(string number) 
	{
		// Length tiers run from 10000 for 1 character down to 100 for 5; empty text or more than 5
		// characters costs 0.
		if(number.Length == 1)
			return 10000;
		else if(number.Length == 2)
			return 5000;
		else if(number.Length == 3)
			return 2500;
		else if(number.Length == 4)
			return 500;
		else if(number.Length == 5)
			return 100;
		
		return 0;		
	}
    private int calculateNumberPrice2(string number)
    {
        // Adds the length price a second time for a palindrome, so 121 costs 2500 + 2500 = 5000
        // while 123 costs 2500.
        if (IsPalindrome(number))
        {
            if (number.Length == 1)
                return 10000;
            else if (number.Length == 2)
                return 5000;
            else if (number.Length == 3)
                return 2500;
            else if (number.Length == 4)
                return 500;
            else if (number.Length == 5)
                return 100;
        }
        return 0;
    }

    private int calculateCodePrice1(string code) 
	{
		// Code tiers are 1000, 500, 250, 100 and 10 for lengths 1 to 5; any other length costs 0.
		if(code.Length == 1)
			return 1000;
		else if(code.Length == 2)
			return 500;
		else if(code.Length == 3)
			return 250;
		else if(code.Length == 4)
			return 100;
		else if(code.Length == 5)
			return 10;
		return 0;		
	}

    private int calculateCodePrice2(string code)
    {
        // A palindrome code doubles its tier as numbers do; a single character is a palindrome, so
        // a 1-character code costs 2000.
        if (IsPalindrome(code))
        {
            if (code.Length == 1)
                return 1000;
            else if (code.Length == 2)
                return 500;
            else if (code.Length == 3)
                return 250;
            else if (code.Length == 4)
                return 100;
            else if (code.Length == 5)
                return 10;
        }
        return 0;
    }
    #endregion

    #region externalFunctions
    public void UpdatePrice() 
	{
		// Clears and hides any earlier message first, so a valid entry leaves no stale error.
		message.enabled = false;
		message.TextKey = "";
		message.enabled = true;
		message.gameObject.SetActive(false);
		
		// Short-circuiting checks the lengths first, so validatePlateNumber and its message run
		// only when both fields have text.
		if(validate && 
		   (plateNumber.text.Length == 0 || 
		 plateCode.text.Length == 0 ||
		 !validatePlateNumber() ||
		 !validatePlateCode()
		 )) 
		{
			// On failure the buy button is hidden, and the price label keeps its last value unless
			// validatePlateNumber blanked it.
			if (buyButton)
			{
				buyButton.SetActive(false);
			}
			if (!Manager.Release)
			{
				Debug.Log("plateCode or plateNumber is invalid");
			}
			return;
		}
		
		// Example: number 121 and code AB give 2500 + 2500 + 500 + 0 = 5500.
		finalPrice = 0;
		finalPrice += calculateNumberPrice1(plateNumber.text);
        finalPrice += calculateNumberPrice2(plateNumber.text);
		finalPrice += calculateCodePrice1(plateCode.text);
        finalPrice += calculateCodePrice2(plateCode.text);

		platePrice.enabled = false;
		platePrice.TextKey = finalPrice.ToString();
		platePrice.enabled = true;
		
		canPurchase();
	}

	public void UpdatePlate()
	{
		// Assumes the grid has a selection; a selected object without PlateInformations is left
		// unchanged.
		GameObject selected = grid.Selected;
		
		PlateInformations plate = selected.GetComponent<PlateInformations>();
		if (plate)
		{
			var codeObj=plate.modelObject.transform.FindChild("label(code)");
			var numberObj=plate.modelObject.transform.FindChild("label(number)");


			UILabelDynamic  codeLabel= codeObj.gameObject.GetComponent<UILabelDynamic>();
			UILabelDynamic   numberLabel=  numberObj.gameObject.GetComponent<UILabelDynamic>();
			
			// code
			if (plateCode.text.Length > plateCode.maxChars)
			{
				// Overlong input is cut back to maxChars in the input itself before it reaches the
				// plate labels.
				plateCode.text = plateCode.text.Substring(0, plateCode.maxChars);
			}
			
			codeLabel.type = UILabelDynamic.Type.None;
			codeLabel.TextKey = plateCode.text;

			if (plateNumber.text.Length > plateNumber.maxChars)
			{
				plateNumber.text = plateNumber.text.Substring(0, plateNumber.maxChars);
			}
			
			numberLabel.type = UILabelDynamic.Type.None;
			numberLabel.TextKey = plateNumber.text;
		}
	}
    #endregion

    #region shared helper fucntions
    /// <summary>
    /// Counts matches that do not overlap, so aaaa with aa gives 2; pattern must be non-empty,
    /// since the search index moves forward by its length.
    /// </summary>
    int CountStringOccurrences(string text, string pattern)
    {
        // Loop through all instances of 'pattern' in 'text'.
        int count = 0;
        int i = 0;
        while ((i = text.IndexOf(pattern, i)) != -1)
        {
            i += pattern.Length;
            count++;
        }
        return count;
    }

    bool IsPalindrome(string src)
    {
        bool isGood = true;

        // Compares mirrored pairs up to the middle, so the centre character of an odd length is
        // skipped and empty text counts as a palindrome.
        for (int i = 0; i < src.Length / 2; i++)
        {
            if (src[i] != src[src.Length - i - 1])
            {
                isGood = false;
                break;
            }
        }
        return isGood;
    }

    #endregion
    
}
