/*
 * Holds the widgets of a reward popup, set in the editor, for other code to fill; it has no logic
 * of its own.
 */
using UnityEngine;

public class CollectRewardMessage : MonoBehaviour
{
    public UILabel titleLabel;
    public UILabel message;
    public UITextureDynamic image;
    public UILabelDynamic imageLabel;
    public UILabel priceLabel;
    public UITextureDynamic priceIcon;
    public Action button;
}
