/*
 * Subclass of the skinned decal projector group, adding no members.
 */
using Edelweiss.DecalSystem;

public class DS_SkinnedDecalProjectorGroup : SkinnedDecalProjectorGroup 
{
	
}
