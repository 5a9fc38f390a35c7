/*
 * Overrides renderer creation so skinned decals get this project's DS_SkinnedDecalsMeshRenderer
 * component.
 */
using UnityEngine;
using Edelweiss.DecalSystem;

public class DS_SkinnedDecals : SkinnedDecals
{
	protected override SkinnedDecalsMeshRenderer AddSkinnedDecalsMeshRendererComponentToGameObject(GameObject a_GameObject)
	{
		SkinnedDecalsMeshRenderer _Renderer = a_GameObject.AddComponent<DS_SkinnedDecalsMeshRenderer>();

		return _Renderer;
	}
}
