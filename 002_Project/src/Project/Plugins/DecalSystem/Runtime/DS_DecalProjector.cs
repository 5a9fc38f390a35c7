/*
 * Subclass of the decal projector component that adds no members of its own.
 */
using Edelweiss.DecalSystem;

public class DS_DecalProjector : DecalProjectorComponent 
{

}
