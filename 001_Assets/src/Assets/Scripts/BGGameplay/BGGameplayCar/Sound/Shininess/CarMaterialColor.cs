/*
 * Builds a tinted copy of a base texture and puts it into matching materials on the car's
 * renderers. Update compares the tint colors and quality settings with cached copies, so the
 * per-pixel rebuild runs only after a change; Start calls Update so the texture exists from the
 * first frame. The mask's green and blue channels place Color1 and Color2, and its red channel
 * becomes the output alpha. A static method sets a cubemap on every active instance through the
 * same material-name matching.
 */
using UnityEngine;

public class CarMaterialColor : MonoBehaviour
{

    public Color Color1;
    public Color Color2;
    private Color lColor1;
    private Color lColor2;
    public Material[] materials;
    public Texture_Quality texture_Quality;
    public Texture2D texure;
    /// <summary>
    /// Separate instance filled through assign, so later edits to texture_Quality show up as a
    /// difference in Update.
    /// </summary>
    private Texture_Quality lQuality = new Texture_Quality();
    public Texture2D textureMask;
    /// <summary>
    /// Generated texture owned by this component; the previous one is destroyed before a new one is
    /// made, so repeated changes don't pile up textures.
    /// </summary>
    private Texture2D temp;

    [System.Serializable]
    public class Texture_Quality
    {
        public float IOS_Quality = 1;
        public float Android_Quality = 1;
        public float PC_Quality = 1;

        public bool Equals(Texture_Quality obj)
        {
            return IOS_Quality == obj.IOS_Quality && Android_Quality == obj.Android_Quality && PC_Quality == obj.PC_Quality;
        }
        public void assign(Texture_Quality obj)
        {
            IOS_Quality = obj.IOS_Quality;
            Android_Quality = obj.Android_Quality;
            PC_Quality = obj.PC_Quality;
        }
    }

    void Start()
    {
        Update();
    }

    private void createTexture()
    {
        if (texure == null || textureMask == null)
        {
            Debug.LogError("texture or textureMask or both is null!!!");
            return;
        }
        if (temp != null)
            Destroy(temp);
        temp = new Texture2D(texure.width, texure.height, TextureFormat.ARGB32, false);


        Color[] frame = texure.GetPixels();
        Color[] mask = textureMask.GetPixels();

        // Pixels are paired by index, so both textures need the same pixel count; on mismatch no
        // material is updated.
        if (frame.Length != mask.Length)
        {
            Debug.LogError("texture and textureMask must be the same size!...");
            return;
        }

        Color[] cache = new Color[frame.Length];

        for (int i = 0; i < frame.Length; i++)
        {
            Color maskPixel = mask[i];

            // Example: mask g = 1, b = 0 and Color1 alpha 0.5 give a tint halfway between white
            // and Color1, which then multiplies the base pixel; where g and b are 0 the tint stays
            // white and the base pixel is unchanged.
            Color pixel = Color.Lerp(Color.white, Color1, maskPixel.g * Color1.a);
            pixel = Color.Lerp(pixel, Color2, maskPixel.b * Color2.a);
            pixel = frame[i] * pixel;
            // Overrides whatever alpha the blends above produced.
            pixel.a = maskPixel.r;
            
            cache[i] = pixel;
        }

        temp.SetPixels(cache);
        temp.Apply();

        setTexture("_MainTex",temp);
        
    }


    void Update()
    {
        if (lColor1 == Color1 && lColor2 == Color2 && ((texture_Quality.Equals(lQuality))))
            return;

        lColor1 = Color1;
        lColor2 = Color2;
        lQuality.assign( texture_Quality);

        createTexture();

        StopCoroutine("createTexture");

        StartCoroutine("createTexture");
    }

    /// <summary>
    /// Runtime material copies carry a " (Instance)" suffix; every occurrence is stripped, so
    /// "Paint (Instance) (Instance)" becomes "Paint" and can match an asset name in materials.
    /// </summary>
    private string removeInstance(string str)
    {
        string instance = " (Instance)";
        int index = str.IndexOf(instance);
        while (index >= 0)
        {

            str = str.Remove(index, instance.Length);
            index = str.IndexOf(instance);
        }

        return str;
    }

    void setTexture(string textureName, Texture matTexture)
    {
        // Searching from the parent takes in sibling objects and their children; transform.parent
        // must not be null.
        Renderer[] renderers = transform.parent.GetComponentsInChildren<Renderer>();



        foreach (Material material in materials)
        {
            if (material != null)
            {
                string name = material.name;
                foreach (Renderer ren in renderers)
                {
                    // Renderer.materials gives this renderer's own material instances, so the
                    // texture goes onto those copies and not the shared asset.
                    foreach (Material material2 in ren.materials)
                    {
                        if (removeInstance(material2.name).Equals(name))
                        {
                            material2.SetTexture(textureName, matTexture);
                        }
                    }
                }
            }
        }
    }

    void setCubeMap(Cubemap _Cube)
    {
        setTexture("_Cube", _Cube);
    }

    public static void SetCubeMap(Cubemap _Cube)
    {
        CarMaterialColor[] gos = FindObjectsOfType(typeof(CarMaterialColor)) as CarMaterialColor[];

        foreach (CarMaterialColor go in gos)
        {
            go.setCubeMap(_Cube);
        }
    }


}
