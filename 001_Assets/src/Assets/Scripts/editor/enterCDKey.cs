/*
 * Loads scene 1 once a key equal to keyValue is given. Awake tries the key saved in PlayerPrefs
 * without any message, and OnClick tries the label text, saves it on success, and plays the
 * wrongAnswer animation on each failed entry that is not empty.
 */
using UnityEngine;

public class enterCDKey : MonoBehaviour {

    public UILabel cdkeylabel;
    public UILabel wrongAnswer;
    string cdkeyvalue = string.Empty;
	string checkvalue = string.Empty;
	string keyValue = "502468382216";


    /// <summary>
    /// On a match, loads scene 1 and also stores the key under CDKey when saveit is set.
    /// </summary>
    bool checkCDKeyValue(bool saveit)
    {
        // This local hides the field of the same name; the field is not changed here.
        bool checkvalue = false;
		if (cdkeyvalue == keyValue)
		{
			checkvalue = true;
		}
		
		if (checkvalue)
        {
            if (saveit)
            {
                PlayerPrefs.SetString("CDKey", cdkeyvalue);
            }
            Application.LoadLevel(1);
        }

        return checkvalue;
    }
    // Use this for initialization
    void Start()
	{

    }

    void Awake()
    {
        wrongAnswer.gameObject.GetComponent<UILabelDynamic>().enabled = false;
        wrongAnswer.enabled = false;
        cdkeyvalue = PlayerPrefs.GetString("CDKey");
        checkCDKeyValue(false);
        // Cleared so the saved key does not carry over into click handling.
        cdkeyvalue = string.Empty;
    }

    void OnClick()
    {
        cdkeyvalue = cdkeylabel.text;
         if (!checkCDKeyValue(true))
         {
             // A wrong empty entry leaves checkvalue empty, so no animation plays.
             checkvalue = cdkeyvalue;
         }
		
		if (checkvalue != string.Empty)
        {
            if (checkvalue == cdkeyvalue)
            {
                wrongAnswer.animation.Play();
            }
			else
			{
				checkvalue = string.Empty;
			}
        }

    }

}
