/*
 * Shows the sprite as a Scene view icon at this object's position: always when onSelected is
 * false, and only while the object is selected when it is true.
 */
using UnityEngine;

#region DisplayGizmo
public class DisplayGizmo : MonoBehaviour
{
    public Sprite gizmo;
    public bool onSelected;
    public bool allowScale;
    private bool drawGUITexture;
    private float scale = 5f;

    void Start()
    {
    }
    void Update()
    {
    }
    void OnDrawGizmos()
    {
        if (!onSelected)
        {
            if (gizmo != null)
            {
                if (drawGUITexture)
                {
                    Texture texture = gizmo.texture;
                    // Centers a 5×5 rectangle: x is position.x - 2.5, y is position.y + 2.5, and
                    // the negative height runs it down to position.y - 2.5.
                    float x = transform.position.x - scale * 0.5f;
                    float y = transform.position.y + scale * 0.5f;
                    Rect position = new Rect(x, y, scale, -scale);
                    Gizmos.DrawGUITexture(position, texture);
                }
                else
                {
                    // Only the texture's name is passed, so the icon is found by file name rather
                    // than from the sprite.
                    Gizmos.DrawIcon(transform.position, gizmo.texture.name, allowScale);
                }
            }
        }
        
    }
    void OnDrawGizmosSelected()
    {
        if (onSelected && gizmo != null)
        {
            Gizmos.DrawIcon(transform.position, gizmo.texture.name, allowScale);
        }
    }
}
#endregion
