/*
 * Shows the image named by file, either as a sprite from an atlas through UISpritDynamic or as a
 * UITexture with a newly created material. Both are loaded from Resources under
 * theme1/<resolution>. Set first removes all UIWidget components but one, then takes the atlas
 * path when an atlas or atlasName is configured, and the texture path otherwise. OnEnable rebuilds
 * and enables the widget, and OnDisable disables it and lets go of the material or atlas.
 * SetTexture assigns a texture at runtime and clears file, so later calls to Set leave that
 * texture alone.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class UITextureDynamic : MonoBehaviour
{
    /// <summary>
    /// When set, "_" plus the current language is appended to the texture path.
    /// </summary>
    public bool localize;
	[SerializeField]
	private string file;
    private UITexture texture;
    private UISpritDynamic sprite;

    /// <summary>
    /// On the first Set, an atlas assigned directly is turned into atlasName and the reference
    /// cleared, so the atlas is always reloaded by name.
    /// </summary>
    public UIAtlas atlas;
    public string atlasName;

    public int depth = 0;

    public UIWidget.Pivot pivot = UIWidget.Pivot.Left;
    [SerializeField]
    private Color color = Color.white;

    [SerializeField]
    private bool isVideo = false;
    public bool AlwaysHD = false;

    public string shader = "Unlit/Transparent Colored";

    /// <summary>
    /// Static, so every instance loads from the same theme folder.
    /// </summary>
    private static string theme = "theme1";

    public string File
	{
	   get
        {
            return file;
        }
        set
        {
            if (file != value)
            {
                file = value;
                Set();
            }
        }
    }

    public Color TextureColor
    {

        get
        {
            return color;
        }
        set
        {
            if (color != value)
            {
                color = value;

                // With no atlas configured, the colour goes to the UITexture, which is created if
                // missing. Otherwise it goes to the sprite, if one exists.
                if (atlas == null && string.IsNullOrEmpty(atlasName))
                {
                    if (texture == null)
                    {
                        texture = gameObject.GetComponent<UITexture>();
                        if (texture == null) texture = gameObject.AddComponent<UITexture>();
                    }

                    texture.color = color;
                }
                else if (sprite)
                {
                    sprite.color = color;
                }
            }
        }
    }

    public bool IsVideo
    {
        get
        {
            return isVideo;
        }
        set
        {
            isVideo = value;
        }
    }

    public void Awake()
    {
    }

    /// <summary>
    /// Returns the part after the last "/". Example: "ui/icons/star" gives "star". A null file logs
    /// an error and gives an empty string.
    /// </summary>
    private string getFileName()
    {
		String _file = file;
		if (_file == null) 
		{
			Debug.LogError ("file is null of object " + this.gameObject.name + "of root " + transform.root.name);
			return string.Empty;
		}

		int index = _file.IndexOf ("/");
		while (index >= 0) {

			_file = _file.Substring (index + 1);
			index = _file.IndexOf ("/");

		}


        return _file;
    }

    public void Set()
    {
        // With no file, Set only caches an existing UITexture. This is the state SetTexture
        // leaves, so a runtime texture is never overwritten.
        if (string.IsNullOrEmpty(file))
        {
            if (texture == null)
            {
                texture = gameObject.GetComponent<UITexture>();
            }

            return;
        }
        try
        {
            String resolution = QualityManager.gui_theme_reselution;

            // Every UIWidget after the first is destroyed, so no more than one widget is left to
            // reuse or replace below.
            UIWidget[] component = this.GetComponents<UIWidget>();
            for (int i = 1; i < component.Length; i++)
                DestroyImmediate(component[i]);

            UIWidget temp = this.GetComponent<UIWidget>();

            if (atlas || !string.IsNullOrEmpty(atlasName))
            {

				if(atlas!=null)
				{
					atlasName = atlas.name;
					atlas =null;
				}

              // Example: resolution "HD" and atlasName "Buttons" load "theme1/HD/Buttons". If the
              // atlas fails to load, an error is logged and the widget is left as it is.
              string str =theme+"/" + resolution + "/" + atlasName;
              UIAtlas _atlas = (UIAtlas)Resources.Load(str, typeof(UIAtlas));
                if (_atlas == null)
                {
                    Debug.LogError("Can not load atlas "+str +" in object "+this.gameObject.name+" inside "+transform.root.gameObject.name,this.gameObject);
                    return;
                }

                if (temp)
                {
                    // A widget that is not a UISpritDynamic is removed, so that a sprite can be
                    // added in its place.
                    if (temp is UISpritDynamic) sprite = temp as UISpritDynamic;
                    else DestroyImmediate(temp);
                }

                // The sprite is filled in only while this component is enabled. When it is
                // disabled, the atlas path returns after the load.
                if (this.enabled)
                {
                    // The local scale is saved here and put back after the sprite is set up, so
                    // the object keeps its size.
                    Vector3 osScale = this.transform.localScale;

                    if (sprite == null)
                    {
                        sprite = this.gameObject.AddComponent<UISpritDynamic>();
                    }

                    sprite.SaveMaterial = false;
                    sprite.depth = depth;
                    string fileName = getFileName();

                    sprite.atlas = _atlas;
                    sprite.pivot = pivot;
                    sprite.color = color;
                    // Picks the atlas sprite whose name equals the last segment of file. If
                    // several match, the last one wins. If none match, spriteName is left
                    // unchanged.
                    foreach (var s in _atlas.spriteList)
                    {
                        if (s.name.Equals(fileName))
                        {
                            sprite.spriteName = fileName;
                            sprite.sprite = s;
                        }
                    }

                    this.transform.localScale = osScale;
					
                    if ( ! sprite.enabled ) sprite.enabled = true;
                }

                return;
            }

            if (temp)
            {
                if (temp is UITexture) texture = temp as UITexture;
                else DestroyImmediate(temp);
            }

            if (texture == null)
            {
                texture = this.gameObject.AddComponent<UITexture>();
            }

            Debug.LogWarning(file + " Is Not Atlas Fix It Please.",this.gameObject);

            // The texture widget is enabled only when this component is enabled.
            texture.enabled = this.enabled;

            texture.pivot = pivot;
            texture.color = color;
            texture.SaveMaterial = false;

            // AlwaysHD forces the "HD" folder, but only on this texture path, not for atlases.
            if (AlwaysHD)
            {
                resolution = "HD";
            }

            // Example: file "menu/bg", resolution "HD", localize on and language EN give
            // "theme1/HD/menu/bg_EN".
            string path = theme + "/" + resolution + "/" + file;

            if (localize)
            {
                path = theme + "/" + resolution + "/" + file + "_" + Translations.CurrentLanguage;
            }

            // If the texture is not found, the widget keeps whatever material it already had and
            // nothing is logged.
            Texture2D buttonTexture = (Texture2D)Resources.Load(path, typeof(Texture2D));

            if (buttonTexture != null)
            {
                if (shader == "Unlit/Transparent Cutout")
                {
                    Debug.LogWarning(" object " + this.gameObject.name + " root is " + this.gameObject.transform.root.name
                     + " uses Unlit/Transparent Cutout, please change it");
                }

                Shader s = Shader.Find(shader);

                if (s == null)
                {
                    Debug.LogError("shader " + shader + " is not found ");
                    return;
                }

                // Each successful load creates a new material built from the configured shader.
                Material m = new Material(s);

                m.mainTexture = buttonTexture;

                texture.material = m;
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }

    }

    /// <summary>
    /// Keeps x and sets y from the video's aspect ratio. Example: 1280×720 with scale.x 640 gives y
    /// 360. A width of 0 leaves the scale unchanged.
    /// </summary>
    public void SetVideoSize(int width, int height)
    {
        if (width != 0)
        {
            Vector3 scale = transform.localScale;
            scale.y = (scale.x * height) / width;
            transform.localScale = scale;
        }
    }

    /// <summary>
    /// texture must already be set, either by Set, SetTexture or OnEnable.
    /// </summary>
    public void SetMaterial(Material m)
    {
        texture.material = m;
    }

    public void SetTexture(Texture t)
    {
        file = string.Empty;

        // Removes any atlas sprite, then reuses or adds a UITexture so the runtime texture has a
        // widget to show it.
        if (sprite != null) DestroyImmediate(sprite);

        texture = this.gameObject.GetComponent<UITexture>();

        if (texture == null)
        {
            texture = this.gameObject.AddComponent<UITexture>();
        }

        texture.pivot = pivot;
        texture.color = color;
        texture.SaveMaterial = false;

        // A material is created only when none exists, so repeated calls swap the texture on one
        // shared material.
        if (texture.material == null)
        {
            if (shader == "Unlit/Transparent Cutout")
            {
                Debug.LogWarning(" object " + this.gameObject.name + " root is " + this.gameObject.transform.root.name
                    + " uses Unlit/Transparent Cutout, please change it");
            }

            Shader s = Shader.Find(shader);

            if (s == null)
            {
                Debug.LogError("shader " + shader + " is not exists");
            }
            else
            {
                Material m = new Material(s);

                texture.material = m;
            }
        }

        if (t != null)
        {
            texture.material.mainTexture = t;
        }
        else
        {
            // A null texture is replaced by a blank 2×2 texture rather than cleared.
            texture.material.mainTexture = new Texture2D(2, 2);
        }
    }

    public Texture2D getTexture()
    {
        if (texture != null && texture.material != null)
        {
            return (Texture2D)texture.material.mainTexture;
        }

        return null;
    }

    void Start()
    {
    }

    void OnEnable()
    {
        // Rebuilds before enabling. For a sprite, it refreshes UVs and makes sure a panel exists.
        Set();

        if (texture != null)
        {
            texture.enabled = true;
        }
        if (sprite)
        {
            sprite.enabled = true;
            sprite.UpdateUVs(true);
            sprite.CreatePanel();
        }
    }

    void OnDisable()
    {
        if (texture)
        {
            // The material is dropped only for file-based images, so a texture set through
            // SetTexture keeps its material across disable and enable.
            if (!string.IsNullOrEmpty(File))
            {
                texture.material = null;
            }
            texture.enabled = false;
        }
        texture = null;

        if (sprite != null)
        {
            sprite.enabled = false;
            // Clearing the atlas means the sprite has no texture until Set runs again, which the
            // aspect-ratio methods check for.
            sprite.atlas = null;
        }
    }

    void OnDestroy()
    {
    }

    public void ChangeWidthToAspectRatio()
    {
        if (texture)
        {
            texture.ChangeWidthToAspectRatio();
        }
        else if (sprite)
        {
            // A sprite whose atlas was cleared by OnDisable is rebuilt with Set before its size is
            // measured.
            if (sprite.mainTexture == null)
            {
                Set();
            }

            sprite.ChangeWidthToAspectRatio();
        }
    }

    public void ChangeHeightToAspectRatio()
    {
        if (texture)
        {
            texture.ChangeHeightToAspectRatio();
        }
        else if (sprite)
        {
            if (sprite.mainTexture == null)
            {
                Set();
            }
            sprite.ChangeHeightToAspectRatio();
        }
    }

    public void MarkAsChanged()
    {
        if (texture != null) texture.MarkAsChanged();
        if (sprite != null) sprite.MarkAsChanged();
    }

    void OnLevelWasLoaded()
    {
    }

    /// <summary>
    /// Forces an immediate Update on whichever widget exists.
    /// </summary>
    public void Refresh()
    {
        if (texture != null)
        {
            texture.Update();
        }
        if (sprite != null)
        {
            sprite.Update();
        }
    }
}
