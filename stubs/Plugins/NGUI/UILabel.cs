// Stand-in of NGUI 2.x UILabel (Tasharen), with the members of the game's modified copy (textValue, mFixArabic,
// SaveFont, savedFont, savedMaterial): it keeps its text, font and style; its relative size is the printed size.
using UnityEngine;

public class UILabel : UIWidget
{
    public enum Effect
    {
        None,
        Shadow,
        Outline,
    }

    [SerializeField] UIFont mFont;
    [SerializeField] string mText = "";
    [SerializeField] Effect mEffectStyle = Effect.None;
    [SerializeField] Color mEffectColor = Color.black;
    [SerializeField] float mLineWidth = 0f;
    [SerializeField] int mMaxLineCount = 0;
    [SerializeField] bool mPassword = false;

    /// <summary>The game's modified NGUI: Arabic text is reshaped when set (there is no shaping here).</summary>
    public bool mFixArabic = false;

    /// <summary>The game's modified NGUI: whether the label keeps its font and material in the scene.</summary>
    public bool SaveFont = true;
    public UIFont savedFont;
    public Material savedMaterial;

    public UIFont font
    {
        get { return mFont; }
        set
        {
            if (mFont != value)
            {
                mFont = value;
                MarkAsChanged();
            }
        }
    }

    public string text
    {
        get { return mText; }
        set
        {
            if (value == null) value = "";
            if (mText != value)
            {
                mText = value;
                MarkAsChanged();
            }
        }
    }

    /// <summary>The game's modified NGUI: the text as set by the game's dynamic labels.</summary>
    public string textValue
    {
        get { return text; }
        set { text = value; }
    }

    public Effect effectStyle
    {
        get { return mEffectStyle; }
        set
        {
            if (mEffectStyle != value)
            {
                mEffectStyle = value;
                MarkAsChanged();
            }
        }
    }

    public Color effectColor
    {
        get { return mEffectColor; }
        set
        {
            if (mEffectColor != value)
            {
                mEffectColor = value;
                MarkAsChanged();
            }
        }
    }

    public float lineWidth
    {
        get { return mLineWidth; }
        set
        {
            if (mLineWidth != value)
            {
                mLineWidth = value;
                MarkAsChanged();
            }
        }
    }

    public int maxLineCount
    {
        get { return mMaxLineCount; }
        set
        {
            if (mMaxLineCount != value)
            {
                mMaxLineCount = value;
                MarkAsChanged();
            }
        }
    }

    public bool password
    {
        get { return mPassword; }
        set
        {
            if (mPassword != value)
            {
                mPassword = value;
                MarkAsChanged();
            }
        }
    }

    /// <summary>The printed size of the text (a password prints as asterisks), in units of the font size.</summary>
    public override Vector2 relativeSize
    {
        get
        {
            string shown = mPassword ? new string('*', mText.Length) : mText;
            Vector2 size = UIFont.Measure(shown, true);
            if (mMaxLineCount > 0 && size.y > mMaxLineCount) size.y = mMaxLineCount;
            if (size.x < 1f) size.x = 1f;
            if (size.y < 1f) size.y = 1f;
            return size;
        }
    }
}
