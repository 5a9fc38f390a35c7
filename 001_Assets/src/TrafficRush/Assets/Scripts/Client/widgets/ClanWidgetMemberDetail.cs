/*
 * References for one face row that ClanWidget fills with a chat photo.
 */
using UnityEngine;

public class ClanWidgetMemberDetail : MonoBehaviour 
{
    public UITextureDynamic faceTexture;
    public UITextureDynamic actionIcon;
    public UILabelDynamic nameLabel;

    void Start () 
    {
	}
}
