using UnityEngine;

public class TextureBytes : MonoBehaviour
{
    [SerializeField] private UITexture texture;
    [SerializeField] private TextAsset data;

    // Use this for initialization
    void Start()
    {
        // Decodes image bytes from a text asset at start. LoadImage replaces the 0x0 size.
        Texture2D tex = new Texture2D(0, 0, TextureFormat.RGB24, false);
        tex.LoadImage(data.bytes);
        texture.mainTexture = tex;
    }
    
    // Update is called once per frame
    void Update()
    {
        
    }
}
