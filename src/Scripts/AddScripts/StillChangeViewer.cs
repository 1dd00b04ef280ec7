/*
 * Background slideshow that starts at a random entry of filePath and shows each image for viewTime
 * seconds in order, wrapping at the end. LoadTexture strips the extension and loads from
 * Resources, first as a Texture and else as a TextAsset decoded with LoadImage. A successful load
 * restarts the timer. A failed load sets waitTime to 0, which stops Update from advancing.
 */
using UnityEngine;

public class StillChangeViewer : MonoBehaviour
{
    [SerializeField] private UITexture uitexture;
    public float viewTime = 2f;
    public string basePath = "ScenarioResources/Image/backgrounds/";
    public string[] filePath = new string[0];

    private float waitTime;

    private int index;

    // Use this for initialization
    void Start()
    {
        waitTime = 0;
        // filePath needs at least one entry, since NextStill indexes it directly.
        index = Random.Range(0,filePath.Length);
        NextStill();
    }
    
    // Update is called once per frame
    void Update()
    {
        if(waitTime > 0){
            waitTime -= Time.deltaTime;
            if( waitTime <= 0){
                NextStill();
            }
        }
    }

    public void NextStill()
    {
        // Wraps here rather than after the increment, so index can equal Length between calls.
        if( index >= filePath.Length){
            index = 0;
        }
        LoadTexture(filePath[index]);
        index++;
    }

    public void LoadTexture(string fn)
    {
        Resources.UnloadUnusedAssets();
        Texture tex;
        string path = basePath + fn;
        // Example: "a/b.png" becomes "a/b", as Resources paths omit extensions.
        int idx = path.LastIndexOf('.');
        if (idx > 0)
        {
            path = path.Substring(0, idx);
        }
        tex = Resources.Load(path, typeof(Texture)) as Texture;
        if (tex == null)
        {
            TextAsset textData = Resources.Load(path, typeof(TextAsset)) as TextAsset;
            if (textData != null)
            {
                Texture2D tex2D = new Texture2D(0, 0, TextureFormat.RGB24, false);
                tex2D.LoadImage(textData.bytes);
                tex = tex2D;
            }
        }
        if (tex != null)
        {
            uitexture.mainTexture = tex;
            uitexture.MakePixelPerfect();
            waitTime = viewTime;
        }
        else
        {
            waitTime = 0f;
        }
    }
}
