/*
 * Makes one camera draw its scene with a replacement shader, matched by each shader's RenderType
 * tag, and renders that camera manually every frame.
 */
using UnityEngine;

public class RenderWithShader : MonoBehaviour 
{
    public Camera cameraToRender;
    public Shader replacementShader;
    
    void Start()
    {
        cameraToRender.SetReplacementShader(replacementShader, "RenderType");
    }

    void Update()
    {
        cameraToRender.Render();
    }
}
