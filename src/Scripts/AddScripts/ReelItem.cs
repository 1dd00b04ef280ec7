using UnityEngine;

public class ReelItem : MonoBehaviour
{
    [SerializeField] private UISprite sprite;
    [SerializeField] private UICustomFontLabel label;

    // Use this for initialization
    void Start()
    {
        
    }
    
    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// MakePixelPerfect resizes the sprite to the new image's native size.
    /// </summary>
    public void imageName( string name){
        sprite.spriteName = name;
        sprite.MakePixelPerfect();
    }
    public void num( int n){
        label.text = n.ToString();
    }
}
