/// <summary>
/// Which volume a sound follows; Sfx is another name for SFX.
/// </summary>
public enum AudioTypeJava
{
	SFX = 0,
	Music = 1,
	Sfx = SFX,
}
