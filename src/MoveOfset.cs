/*
 * Scrolls the main texture horizontally, with an offset equal to game time multiplied by
 * scrollSpeed, on the renderer's own material instance.
 */
using UnityEngine;

public class MoveOfset : MonoBehaviour
{
    public Renderer rend;
    public float    scrollSpeed = 0.5f;

    void Start()
    {
        rend = GetComponent<Renderer>();
    }

    void Update()
    {
        float offset = Time.time * scrollSpeed;
        rend.material.SetTextureOffset("_MainTex", new Vector2(offset, 0));
    }
}
