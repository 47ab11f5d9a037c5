/*
 * Briefly swaps every collected renderer's shader to an unlit shader and then restores the
 * originals, as a hit flash. HitShaderAniPlay gathers the renderers once, cancels a flash that is
 * still running, and starts the RendererAni coroutine. The ShaderChange flag marks a running flash
 * between these calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HitShader : MonoBehaviour {

	public bool ShaderChange;
	public List<Renderer> RendererList = new List<Renderer>();
	/// <summary>
	/// Kept in step with RendererList: entry i is the shader RendererList[i] had when it was
	/// collected.
	/// </summary>
	public List<Shader> RendererShader = new List<Shader>();
	
	public void HitShaderAniPlay (GameObject obj) 
	{
		GetChildRenderer(obj);

		// A flash still running is cut short by putting the saved shaders back first, so a
		// repeated hit restarts the 0.15 s flash cleanly.
		if (ShaderChange)
		{
			for (int i = 0; i < RendererList.Count; i++)
			{
				RendererList[i].material.shader = RendererShader[i];
			}

			StopCoroutine("RendererAni");
			ShaderChange = false;
		}

		if(!ShaderChange)
		{
			StartCoroutine("RendererAni");
		}
	}

	public void GetChildRenderer(GameObject obj)
	{
		// Renderers are cached only on the first call, so later calls reuse that first object's
		// renderers, whatever obj is passed.
		if (RendererList.Count == 0)
		{
			Transform[] trans = obj.GetComponentsInChildren<Transform>();

			foreach (Transform t in trans)
			{
				if((t.gameObject.name != "3D_MagicCircle_01(Clone)") && 
				   (t.gameObject.name != "Aura") && 
				   (t.gameObject.name != "MagicCircle") && 
				   (t.gameObject.name != "Drop Circle") && 
				   (t.gameObject.name != "Ray") && 
				   (t.gameObject.name != "Sparkles"))
				{
					Renderer renderer = t.GetComponent<Renderer>();

					if (renderer != null)
					{
						// Particle renderers are left out of the flash.
						if (renderer.GetType().IsAssignableFrom(typeof(ParticleRenderer)))
						{
							continue;
						}
						if (renderer.GetType().IsAssignableFrom(typeof(ParticleSystemRenderer)))
						{
							continue;
						}
						
						RendererList.Add(renderer);
						RendererShader.Add(renderer.material.shader);
					}
				}
			}
		}
	}

	public IEnumerator RendererAni()
	{
		ShaderChange = true;
		
		string shaderName = "Custom/UnlitDiffuse";
		Shader shader = Shader.Find(shaderName);

		for (int i = 0; i < RendererList.Count; i++)
		{
			RendererList[i].material.shader = shader;
		}
		// After 0.15 seconds the saved shaders go back by index.
		yield return new WaitForSeconds(0.15f);

		for (int i = 0; i < RendererList.Count; i++)
		{
			RendererList[i].material.shader = RendererShader[i];
		}
		ShaderChange = false;
	}
}
