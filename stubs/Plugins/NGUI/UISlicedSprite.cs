// Stand-in of NGUI 2.x UISlicedSprite (Tasharen): a sprite drawn in nine slices; here a plain UISprite.
public class UISlicedSprite : UISprite
{
}
