/*
 * Forces a material, or the first material of the renderer, to a set render queue each frame, then
 * removes itself once level time has started advancing.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LV0_RQChanger : MonoBehaviour {

    public Material _mat;
    public int _renderQueue;

    public MeshRenderer _meshRender;

    void Update()
    {
        if(_meshRender != null)
            _mat = _meshRender.materials[0];
        if(_mat != null)
        {
            if (Time.timeSinceLevelLoad > 0f)
            {
                Destroy(this);
                return;
            }
            _mat.renderQueue = _renderQueue;
        }
    }
}
