/*
 * Declares a project subclass of DecalProjectorGroup that adds no members of its own.
 */
using Edelweiss.DecalSystem;

public class DS_DecalProjectorGroup : DecalProjectorGroup 
{

}
