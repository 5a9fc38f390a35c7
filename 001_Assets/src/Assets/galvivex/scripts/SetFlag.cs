/*
 * Picks a flag texture name for a car and shows it on the flag mesh. The name is either given or
 * drawn at random from the six-entry regional list or the full list. setFlagTextureTo resolves the
 * name before sending it, so every peer receives the same choice. In multiplayer the owner sends
 * it through a buffered RPC to all; otherwise receiveFlag runs locally. receiveFlag loads the
 * texture from "theme1/HD/" in Resources into a new Unlit/Texture material, falls back to
 * defaultFlagTexture, assigns the material to the flag's SkinnedMeshRenderer and crossfades the
 * "wave" animation.
 */
using UnityEngine;

public class SetFlag : MonoBehaviour {
	/// <summary>
	/// Must carry a SkinnedMeshRenderer and have a parent with a "wave" animation; if unset, it is
	/// looked up as the child "pole".
	/// </summary>
	public Transform carflag;
	
	/// <summary>
	/// When an empty name is passed, true draws from the regional list instead of allFlags.
	/// </summary>
	public bool randomGCC = false;
    /// <summary>
    /// Resource name used when the requested texture is not found under theme1/HD.
    /// </summary>
    public string defaultFlagTexture = "flag_Uae";
    private string[] gccFlags = new string[]{"flag_Uae","flag_Qatar","flag_Oman","flag_Bahrain","flag_Kuwait","flag_Saudi"};
	private string[] allFlags = new string[]{"flag_Afghanistan","flag_Albania","flag_Alderney","flag_Algeria","flag_AmericanSamoa","flag_Andorra","flag_Angola","flag_Antigua","flag_Argentina","flag_Armenia","flag_Aruba","flag_Asean","flag_Auguilla","flag_Australia","flag_Austria","flag_Azerbaijan","flag_Bahamas","flag_Bahrain","flag_Bangladesh","flag_Barbados","flag_Belarus","flag_Belguim","flag_Belize","flag_Benin","flag_Bermuda","flag_Bhutan","flag_Bolivia","flag_Bosnia","flag_Botswana","flag_Brazil","flag_Brunei","flag_Bulgaria","flag_Burkina Faso","flag_Burma","flag_Burundi","flag_CAfricanRepublic","flag_Caledonia","flag_Cambodia","flag_Cameroon","flag_Canada","flag_CapeVerdeGrunge","flag_Caricom","flag_Cayman","flag_Chad","flag_Chile","flag_China","flag_ChristmasIsland","flag_Cocos","flag_Colombia","flag_Comoros","flag_costa","flag_Croatia","flag_Cuba","flag_Curacao","flag_Cyprus","flag_Czech_Republic","flag_Denmark","flag_Djibouti","flag_Dominica","flag_DominicanRepublic","flag_Ecuator","flag_EGuinea","flag_Egypt","flag_Elsalvador","flag_Enezuela","flag_England","flag_Eritrea","flag_Estonian","flag_Ethiopia","flag_Falkland","flag_Faroes","flag_Fiji","flag_Finland","flag_France","flag_Frenchplysia","flag_FSAntarctic","flag_Gabon","flag_Gambia","flag_Georgia","flag_Germany","flag_Ghana","flag_Gibraltar","flag_Greece","flag_Greenland","flag_Grenada","flag_Guadeloupe","flag_Guam","flag_Guatemala","flag_Guernsey","flag_Guinea","flag_Guyana","flag_Haiti","flag_Helena","flag_Holland","flag_Honduras","flag_hong-kong","flag_Hungary","flag_Iceland","flag_India","flag_Indonesia","flag_Iran","flag_Iraq","flag_Ireland","flag_Italy","flag_IvoryCoast","flag_Jamaica","flag_Japan","flag_Jersey","flag_Jordan","flag_Kazakhstan","flag_Kenya","flag_kiribati","flag_Kosovo","flag_Kuwait","flag_Kyrgyzstan","flag_Laos","flag_Latvia","flag_lebanon","flag_Lesotho","flag_Liberia","flag_Libya","flag_Liechtenstein","flag_Lithuania","flag_Luxembourg","flag_Maarten","flag_Macedonia","flag_Madagascar","flag_Malawi","flag_Malaysia","flag_Maldives","flag_Mali","flag_Malta","flag_Marshall","flag_Mauritanian","flag_Mauritius","flag_Mayotte","flag_Mexico","flag_Micronesia","flag_Midway","flag_Moldova","flag_Monaco","flag_Mongolia","flag_Montenegro","flag_Montserrat","flag_Morocco","flag_Mozambique","flag_Myanmar","flag_Namibia","flag_Nauru","flag_NCyprus","flag_Netherlands","flag_New-zealand","flag_Nicaragua","flag_Niger","flag_Nigeria","flag_NIreland","flag_Niue","flag_Nkorea","flag_Norfolk","flag_Norway","flag_Oman","flag_Pakistan","flag_Palau","flag_Palestine","flag_Panama","flag_PapuaGuinea","flag_Peru","flag_Philippines","flag_Pitcairn","flag_Poland","flag_Portugal","flag_PuertoRico","flag_Qatar","flag_Romania","flag_Russia","flag_Rwanda","flag_SaintLucia","flag_SaintPierre","flag_Sami","flag_Samoa","flag_Sanmarino","flag_SaoTome","flag_Sark","flag_Saudi","flag_Scotland","flag_Seborga","flag_Senegal","flag_Serbia","flag_Seychelles","flag_SierraLeone","flag_Singapore","flag_Skorea","flag_Slovakia","flag_Slovenia","flag_Solomon","flag_Somalia","flag_Somaliland","flag_SouthAfrica","flag_SouthGeorgia","flag_SouthKorea","flag_SouthSudan","flag_Spain","flag_Srilanka","flag_StVincent","flag_Sudan","flag_Suriname","flag_Swaziland","flag_Sweden","flag_Switzerland","flag_Syria","flag_Taiwan","flag_Tajikistan","flag_Tanzania","flag_Thailand","flag_Tibet","flag_TimorLeste","flag_Togo","flag_Tonga","flag_Trinidad","flag_Tunisia","flag_Turkey","flag_Turkmenistan","flag_TurksCaicos","flag_Tuvalu","flag_Uae","flag_Uganda","flag_Uk","flag_Ukraine","flag_Uruguay","flag_US","flag_Usa","flag_Uzbekistan","flag_Vanuatu","flag_Venezuela","flag_vietnam","flag_Wales","flag_Yemen","flag_Yugoslavia","flag_Zaire","flag_Zambia","flag_Zimbabwe"};
	
	/// <summary>
	/// Last flag name applied or sent; both sender and receivers store it.
	/// </summary>
	public string selectedFlag=string.Empty;
	
	void Awake()
	{
		networkView.group = 10;
	}
	void Start()
	{
		if(carflag==null)
		{
			carflag = transform.FindChild("pole");
		}
	}
	public void setFlagTextureTo(string f)
	{
		// An empty name means "choose at random", and the choice is made here before any network
		// send.
		if(f==string.Empty)
		{
			if(randomGCC)
				selectedFlag= gccFlags[Random.Range(0,gccFlags.Length-1)];
			else 
				selectedFlag = allFlags[Random.Range(0,allFlags.Length-1)];
		}
		else
			selectedFlag = f;

        // AllBuffered also delivers the call to peers that connect later. Non-owners and
        // single-player games apply the flag only locally.
        if (networkView != null && NetworkSystem.IsMultiplayer() && networkView.isMine)
        {
            networkView.RPC("receiveFlag", RPCMode.AllBuffered, selectedFlag);
		}else{
			receiveFlag (selectedFlag);

		}
		

	}
	
	[RPC]
	private void receiveFlag(string f)
	{
		// Repeats the Start lookup because an RPC can arrive before Start has run.
		if(carflag==null)
		{
			carflag = transform.FindChild("pole");
		}
		
		string location =string.Empty;
		if(f == string.Empty)
		{
			if(randomGCC)
				selectedFlag= gccFlags[Random.Range(0,gccFlags.Length-1)];
			else 
				selectedFlag = allFlags[Random.Range(0,allFlags.Length-1)];
			
			location = "theme1/HD/" + selectedFlag;
		}
		else
		{
			selectedFlag = f;
			location = "theme1/HD/" + f;
		}
		
		
        // A new material is built on every call, so each car gets its own texture.
        Material Mat = new Material(Shader.Find("Unlit/Texture"));
		Texture2D tex = (Texture2D) Resources.Load(location, typeof(Texture2D));
        // If the default texture is also missing, tex stays null and the material has no texture.
        if (tex == null)
        {
            location = "theme1/HD/" + defaultFlagTexture;
			tex = (Texture2D) Resources.Load(location, typeof(Texture2D));
		}
		
		Mat.mainTexture = tex  ;
		
		SkinnedMeshRenderer pole = carflag.GetComponent<SkinnedMeshRenderer>();
		
		if( Mat != null && pole != null)
		{
			pole.renderer.material = Mat;
		}
		// The wave animation lives on the pole's parent, not on the pole itself.
		if(carflag){
			carflag.parent.gameObject.animation.CrossFade("wave");
		}
	}
	
}
