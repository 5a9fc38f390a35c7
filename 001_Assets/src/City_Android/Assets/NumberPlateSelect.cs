/*
 * Drives one number-plate list item. SetupNumberPlate stores the plate and fills the number label,
 * the price label and a flag texture looked up by the plate's country code. SetupNumber shows only
 * a number and its flag, through a UITextureDynamic. Awake links the item's drag component to a
 * draggable camera higher in the hierarchy, and Start wires the child sell and buy buttons to
 * OnSellEvent and OnBuyEvent. The select and click messages raise the matching events with this
 * item as sender.
 */
using UnityEngine;
using System.Linq;
using LorleMex;

public class NumberPlateSelect : MonoBehaviour
{	private Wizard.NumberPlate nPlate;
    public delegate void ChangeHandler(NumberPlateSelect sender);
    public event ChangeHandler OnSelectItemEvent;
    public event ChangeHandler OnClickEvent;
    public event ChangeHandler OnBuyEvent;
    public event ChangeHandler OnSellEvent;
    
    Action sell; Action buy;
    
    public void PlayNumberPlateAssignAnimation()
    {
		// The clip plays only when the animation holds a state with that name.
		if(animation["NumberPlateAssign"]){
        	animation.Play("NumberPlateAssign");
		}
    }
	
    public Wizard.NumberPlate NPlate{
		get{
			return nPlate;
		}
	}
	
	private string numberPlate = string.Empty;
	public  string NumberPlate{
		get{
			return numberPlate;
		}
	}
	
	/// <summary>
	/// Country code derived from the stored number; both flag lookups match it against the country
	/// list.
	/// </summary>
	public string Code{get{return GameRules.NumberPlateCode( numberPlate );}}
	
	public void SetupNumberPlate( Wizard.NumberPlate np )
	{	nPlate = np;
		numberPlate = np.number;
		
		Transform tNumberLabel = this.transform.FindChild("label(number)");
		UILabel labelNumber = tNumberLabel.gameObject.GetComponent<UILabel>();
		Transform tPriceLabel = this.transform.FindChild("label(price)");
		UILabel labelPrice = tPriceLabel.gameObject.GetComponent<UILabel>();
		
		string number = GameRules.NumberPlateNumber(numberPlate);
		labelNumber.text = number;
		
		// Money takes priority over gems: a plate costing 0 money and 20 gems shows 20, and one
		// with neither shows FREE.
		if(nPlate.money > 0)
			labelPrice.text = nPlate.money.ToString();
		else if(nPlate.gems > 0)
			labelPrice.text = nPlate.gems.ToString();
		else
			labelPrice.text = "FREE";
		Transform tFlag = this.transform.FindChild("texture(flag)");
		if(tFlag != null )
		{	UITexture tFlagTexture = tFlag.gameObject.GetComponent<UITexture>();
			if(tFlagTexture != null){
				GameRules.CountryInfo cFlag = null;
				try{
					// First throws when no country has this code. The exception is logged and
					// setup stops, so the labels already set stay but the flag is left unchanged.
					cFlag = GameRules.COUNTRY_INFOS.First( c => c.Code == Code );
				}catch(System.Exception e){Debug.LogException(e);return;}
				Texture2D tex = (Texture2D)Resources.Load(cFlag.Flag, typeof(Texture2D));
				if (tex != null)
				{
					// The material is copied before its texture changes, so other widgets sharing
					// the original material keep their own flag.
					tFlagTexture.material = new Material( tFlagTexture.material );
					tFlagTexture.material.mainTexture = tex;
				}
			}
		}
	}
	
	public void SetupNumber( string numberPlate )
	{	this.numberPlate = numberPlate;
		
		Transform tNumberLabel = this.transform.FindChild("label(number)");
		UILabel labelNumber = tNumberLabel.gameObject.GetComponent<UILabel>();
		
		string number = GameRules.NumberPlateNumber(numberPlate);
		labelNumber.text = number;
		
		Transform tFlag = this.transform.FindChild("texture(flag)");
		if(tFlag != null )
		{	UITextureDynamic tFlagTexture = tFlag.gameObject.GetComponent<UITextureDynamic>();
			if(tFlagTexture == null)
				tFlagTexture = tFlag.gameObject.AddComponent<UITextureDynamic>();
			
			if(tFlagTexture != null){
				GameRules.CountryInfo cFlag = null;
				try{
					cFlag = GameRules.COUNTRY_INFOS.First( c => c.Code == Code );
				}catch(System.Exception e){Debug.LogException(e);return;}
				// The path prefix is stripped before the file name is handed to the dynamic
				// texture.
				tFlagTexture.File = cFlag.Flag.Replace( "theme1/HD/", string.Empty);
			}
		}
	}
	
	void Awake()
	{	UIDragCamera drag = GetComponent<UIDragCamera>();
		// The draggable camera is searched for under the great-grandparent. The hierarchy must be
		// at least three levels deep, or dragging is left as it was.
		if(drag != null && transform.parent != null &&
			transform.parent.parent != null && transform.parent.parent.parent != null)
		{	UIDraggableCamera	uiDraggCamera = transform.parent.parent.parent.GetComponentInChildren<UIDraggableCamera>();
		 	if(uiDraggCamera != null){
				drag.draggableCamera = uiDraggCamera;
				drag.enabled = true;
			}
		}
	}
	
	// Use this for initialization
	void Start ()
	{	sell = utiles.findChildByName<Action>(transform, "button(sell)");
		if(sell){
			sell.OnClicked += delegate(Action self, object data){
				if( OnSellEvent != null)
					OnSellEvent( this );
			}; }
		
		buy = utiles.findChildByName<Action>(transform, "button(buy)");
		if(buy){
			buy.OnClicked += delegate(Action self, object data){
				if( OnBuyEvent != null)
					OnBuyEvent( this );
			}; }
	}

	// Update is called once per frame
	void Update ()
	{
	}
	
	void OnSelectItem()
    {
        if (OnSelectItemEvent != null)
            OnSelectItemEvent(this);
    }
    
    void OnUnSelectItem()
    { }
    
        
	void OnClick()
    {
        if (OnClickEvent != null)
            OnClickEvent(this);
    }
}
