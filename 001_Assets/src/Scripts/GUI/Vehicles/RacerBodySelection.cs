/*
 * Looks up body materials by name in body_textures and finds the texture that follows the current
 * one.
 */
using System;
using UnityEngine;
using LorleMex;

public class RacerBodySelection : MonoBehaviour {
	
	public Material[] body_textures;
	public GameObject bodyMesh;
	private String current_body_texture;
	
	void Start () {
        Debug.LogError("fix this");
    }
	
	/// <summary>
	/// Linear search by exact name; returns null when no material matches.
	/// </summary>
	private Material getBodyMaterial(String name)
	{
		for (int i = 0; i < this.body_textures.Length; i++) {
			if(body_textures[i].name.Equals(name))
				return body_textures[i];
		}
		return null;
	}
	
	private String getBodyTextureNextTo(String name)
	{
		int nextIndex = 0;
		for (int i = 0; i < this.body_textures.Length; i++) {
			if(body_textures[i].name == current_body_texture){
				if(i < body_textures.Length - 1){
					nextIndex = i + 1;
				}
				break;
			}
		}
		// nextIndex stays 0 when the match is the last entry or there is no match, so the first
		// entry's name is returned.
		return body_textures [nextIndex].name;
	}
}
