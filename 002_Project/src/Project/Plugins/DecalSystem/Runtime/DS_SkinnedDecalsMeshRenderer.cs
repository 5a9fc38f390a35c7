/*
 * Subclass of the skinned decals mesh renderer, adding no members.
 */
using Edelweiss.DecalSystem;
using UnityEngine;

public class DS_SkinnedDecalsMeshRenderer : SkinnedDecalsMeshRenderer 
{

}
