/*
 * A post effect that reports its resources as ready and copies each frame through unchanged.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class CameraDummyEffect : PostEffectsBase
{
	public override bool CheckResources()
	{
		return true;
	}

	void OnRenderImage (RenderTexture source, RenderTexture destination)
	{
		Graphics.Blit(source, destination);
	}
}
