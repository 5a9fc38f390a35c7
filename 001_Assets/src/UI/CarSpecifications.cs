/// <summary>
/// Holds the icon, name label, value label and progress bar for one car specification row.
/// </summary>
public class CarSpecification : UnityEngine.MonoBehaviour
{
    public UITextureDynamic Icon;
    public UILabel Name;
    public UILabel Value;
    public UISlider ProgressBar;
    
    // Use this for initialization
    void Awake ()
    {
        
    }

    void Start()
    {
        
    }
}
