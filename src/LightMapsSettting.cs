/*
 * When F1 is pressed, this loads one texture from Resources for each name in light_map_name. It
 * installs them, in the same order, as the scene's far lightmaps.
 */
using UnityEngine;

public class LightMapsSettting : MonoBehaviour
{
	public LightmapData[] m_LightMapData;
	public string[] light_map_name = new string[] { "" };

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.F1))
		{
			LightMapSetting();
		}
	}
	void LightMapSetting()
	{

		m_LightMapData = new LightmapData[light_map_name.Length];
		for (int i = 0; i < m_LightMapData.Length; ++i)
		{
			m_LightMapData[i] = new LightmapData();
			m_LightMapData[i].lightmapFar = Resources.Load(light_map_name[i]) as Texture2D;
		}
		LightmapSettings.lightmaps = m_LightMapData;
	}
}
