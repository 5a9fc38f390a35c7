/*
 * Keeps a UILabel on the same object in step with serialized settings, in the editor as well as at
 * runtime. Set does all the work. It chooses the text (a translation, a stripped key when no
 * translation exists, or the raw key), chooses a font by language from the fonts table, and loads
 * that font from Resources under theme1/<resolution>. It then copies the effect, colours, line
 * limits and pivot onto the label. Awake, OnEnable, OnLocalize, most property setters and the
 * static Refresh all call Set.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class UILabelDynamic : MonoBehaviour
{
    public string defaultValue = string.Empty ;
    /// <summary>
    /// Localization follows Translations.CurrentLanguage. None shows textKey as written, unless
    /// _language pins a fixed language.
    /// </summary>
    public enum Type
    {
        None=0,
        Localization = 1,
    };
    public Type type;

    [System.Serializable]
    public class FontsAtlas {
        public LanguageCode language;
        public string font;
		public Vector2 scale = Vector2.one;
    };
    public FontsAtlas[] fonts;
    private UILabel label;

    [SerializeField]
    private string textKey = string.Empty;

    public string loadFromPref = string.Empty;
    public string saveToPref = string.Empty;

    /// <summary>
    /// Fixed language, used only when type is not Localization. LanguageCode.None switches it off.
    /// </summary>
    [SerializeField]
    private LanguageCode _language = LanguageCode.None;

    public enum Effect
    {
        None = 0,
        Shadow=1,
        Outline=2
    }

    [SerializeField]
    private Effect _effect = Effect.None;

    public bool password = false;
    public float lineWidth = 0;
    public int lineCount = 0;

	[SerializeField]
	private int depth;
	
	[SerializeField]
	private bool fixArabic = false;
    public bool AlwaysHD = false;
    private bool updateText = false;

	public string TextKey
	{
	    get
	    {
	        return textKey;
	    }
	    set
	    {
	        if ( textKey != value )
	        {
	            textKey = value;
	             Set();
	        }
	    }
	}
    
    /// <summary>
    /// Unlike the other setters, this one does not call Set, so a new language shows only after the
    /// next rebuild.
    /// </summary>
    public LanguageCode language
    {
        get
        {
            return _language;
        }
        set
        {
            _language = value;
        }

    }

    public Effect effect
    {
        get
        {
            return _effect;
        }
        set
        {
            if ( _effect != value )
            {
                _effect = value;
                Set();
            }
        }
    }

    [SerializeField]
    private Color _effectColor = Color.black;
    [SerializeField]
    private Color _color = Color.white;
    
    /// <summary>
    /// Calls Set even when the colour is unchanged.
    /// </summary>
    public Color effectColor
    {
        get
        {
            return _effectColor;
        }
        set
        {
            _effectColor = value;
            Set();
        }
    }
    
    public Color color
    {
        get
        {
            return _color;
        }
        set
        {
            if ( _color != value )
            {
                _color = value;
                Set();
            }
        }
    }


    [SerializeField]
    public UIWidget.Pivot pivot = UIWidget.Pivot.Center;
    public UIWidget.Pivot Pivot
    {
        get
        {
            return pivot;
        }
    }

    public int Depth
    {
        get
        {
            return depth;
        }
        set
        {
            depth = value;
        }
    }

	/// <summary>
	/// Writes through to the live label when there is one and also keeps the serialized copy, which
	/// Set copies onto the label.
	/// </summary>
	public bool FixArabic
	{
		get
		{
            if (label != null)
			{
				return label.mFixArabic;
			}
			return fixArabic;
		}
		set
		{
            if (label != null)
			{
				label.mFixArabic = value;
			}
			fixArabic = value;
		}
	}
    
    /// <summary>
    /// Label size in local units: relativeSize times the transform's x and y scale, with z taken
    /// straight from the scale. Example: relativeSize (3, 1) and scale (20, 20, 1) give (60, 20,
    /// 1).
    /// </summary>
    public Vector3 TextSize
    {
        get
        {
            Vector3 size = Vector3.zero;
            
            if ( label == null )
                label = this.GetComponent<UILabel>();
                
            size.x = label.relativeSize.x*label.cachedTransform.localScale.x;
            size.y = label.relativeSize.y*label.cachedTransform.localScale.y;
            size.z = label.cachedTransform.localScale.z;
            
            return size;
        }
    }

    void Awake()
    {
        // label is not serialized, so on a fresh load it is null here and the label is built at
        // once.
        if ( label == null )
            Set();
    }

    /// <summary>
    /// Returns the font for an exact language match, else the first entry, else an empty string,
    /// including when the table is null.
    /// </summary>
    private string getFont(LanguageCode code)
	{
		if (fonts==null) 
		{
			return string.Empty;
		}

		for (int i=0;i<fonts.Length;i++) 
		{
			if (fonts[i].language == code) 
			{
				return fonts[i].font;
			}
		}

		if (fonts.Length > 0)
		{
			return fonts[0].font;
		}

		return string.Empty;
	}

    public void Set()
    {
        string fontName = string.Empty;
        string localizeKey = string.Empty;

        // English is the default font. It is replaced only when a translation for the chosen
        // language exists.
        fontName = getFont(LanguageCode.EN);

        if (type == Type.Localization)
        {
            if (!string.IsNullOrEmpty(textKey))
            {
                localizeKey = Translations.Get(textKey, Translations.CurrentLanguage);

                // "_missing_" is the value treated as "no translation". In that case the English
                // font and the key-stripping fallback below are used.
                if (localizeKey != "_missing_")
                {
                    fontName = getFont(Translations.CurrentLanguage);
                }
            }
        }
        else if (_language != LanguageCode.None)
        {
            localizeKey = Translations.Get(textKey, _language);

            if (localizeKey != "_missing_")
            {
                fontName = getFont(_language);
            }
        }

        // The font is first loaded from theme1/<resolution>/<font>, then from
        // theme1/<resolution>/font/<font>. Example: resolution "HD" and font "Arial" try
        // "theme1/HD/Arial" and then "theme1/HD/font/Arial".
        string theme = "theme1";
        string resolution = QualityManager.gui_theme_reselution;

        label = gameObject.GetComponent<UILabel>();

        if (label == null)
        {
            label = gameObject.AddComponent<UILabel>();
        }

        label.SaveFont = false;
        label.savedFont = null;
        label.SaveMaterial = false;
        label.savedMaterial = null;
		label.mFixArabic = fixArabic;
		UIFont uifont = null;
		try
		{
			uifont =(UIFont)Resources.Load(theme+"/"+resolution+"/"+fontName ,typeof(UIFont));
            if (uifont == null)
            {
                uifont=(UIFont)Resources.Load(theme+"/"+resolution+"/font/"+fontName ,typeof(UIFont));
            }
		}
		catch(Exception e)
		{
			Debug.LogException(e);
		}

        // Text and style are applied only when a font loaded. If none did, the label keeps its
        // earlier state and a warning names the object, root and scene.
        if (uifont != null)
        {
            label.font = uifont;
            if (type == Type.Localization && textKey!= string.Empty)
            {
                if (localizeKey == "_missing_")
                {
                    // Without a translation, the key is shown with the markers removed in this
                    // order. Example: "t_play_s" becomes "play_s" after removing "t_", then "play"
                    // after removing "_s".
                    label.textValue = textKey.Replace("_t", string.Empty).
                        Replace("t_", string.Empty).
                        Replace("_s", string.Empty).
                        Replace("s_", string.Empty);
                }
                else
                {
                    label.textValue = localizeKey;
                }
            }
            else if (_language != LanguageCode.None)
            {
                string v = Translations.Get(textKey, _language);
                if (v == "_missing_")
                {
                    label.textValue = textKey.Replace("_t", string.Empty).
                        Replace("t_", string.Empty).
                        Replace("_s", string.Empty).
                        Replace("s_", string.Empty);
                }
                else
                {
                    label.textValue = localizeKey;
                }
            }
            else if (type == Type.None)
            {
                label.textValue = textKey;
            }
            
            // The cast goes by number, so None/Shadow/Outline (0/1/2) here must match the order of
            // UILabel.Effect.
            label.effectStyle = (UILabel.Effect)effect;
            label.effectColor = effectColor;
            label.color = color;
            label.password = password;
            label.lineWidth = lineWidth;
            label.maxLineCount = lineCount;
            label.pivot = pivot;
        }
        else
        {
            Debug.LogWarning("Font " + fontName + " is null , theme is " + theme + " resolution is " + resolution + " object is " + gameObject.name
                + " root is " + gameObject.transform.root.name + " scene is " + Application.loadedLevelName, gameObject);
        }

    }


    void OnEnable()
    {
        // Finds or adds the label, rebuilds it with the current settings, and enables it.
        updateText = true;

        label = gameObject.GetComponent<UILabel>();

        if (label == null)
        {
            label = gameObject.AddComponent<UILabel>();
        }

        Set();

        if (label)
        {
            label.enabled = true;
        }

    }

    void OnDisable()
    {
        // When no label is cached, Set is called first to find or create one, so it can still be
        // disabled. The reference is then dropped, and the next OnEnable finds the label again.
        if (label == null)
        {
            Set();
        }
        
        if (label)
        {
            label.enabled = false;
        }

        label = null;
    }

    void OnDestroy()
    {
        label = null;
    }

    public void OnLocalize()
    {
        Set();
    }

    /// <summary>
    /// Rebuilds only Localization labels, so fixed-language and raw labels stay as they are.
    /// FindObjectsOfType returns active objects only.
    /// </summary>
    public static void Refresh()
    {
        UILabelDynamic[] objects = GameObject.FindObjectsOfType(typeof(UILabelDynamic)) as UILabelDynamic[];
        for (int i = 0; i < objects.Length; i++)
        {
            if (objects[i].type == Type.Localization)
            {
                objects[i].Set();
            }
        }
    }

    /// <summary>
    /// Does nothing until a label has been cached by Set or OnEnable.
    /// </summary>
    public void ChangeWidthToAspectRatio()
    {
        if (label)
        {
            label.ChangeWidthToAspectRatio();
        }
    }

    public void ChangeHeightToAspectRatio()
    {
        if (label)
        {
            label.ChangeHeightToAspectRatio();
        }
    }

}
