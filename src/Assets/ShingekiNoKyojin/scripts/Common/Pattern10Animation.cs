/*
 * Cycles an NGUI sprite through frames chosen by animSequence, one step every frameTime seconds.
 */
using UnityEngine;

namespace Obnedor
{
public class Pattern10Animation : MonoBehaviour {

	private UISprite AnimationObject;
	public string[] SpriteName;
	public string animSequence;
	private int[] indexList;
	private int currentIndex;
	private float dTime;
	public float frameTime = 0.1f;
    
	string IndexString = "0123456789abcdefghijklmnopqrstuvwxyz";

	public void Awake()
	{
		AnimationObject = gameObject.GetComponent<UISprite>();
	}

    public void Start ()
    {
		indexList = new int[animSequence.Length];
		for ( int i = 0; i < indexList.Length; i++ )
		{
			// Each character becomes its position in IndexString, so '0'-'9' give 0-9 and 'a'-'z'
			// give 10-35; any other character gives -1, which later leaves the sprite unchanged.
			indexList[i] = IndexString.IndexOf( animSequence.Substring( i, 1 ) );
		}			
		currentIndex = 0;
		dTime = frameTime;
	}
	
	// Update is called once per frame
	void Update ()
    {
		dTime -= Time.deltaTime;
		if ( dTime <= 0 )
		{
			// Adding keeps leftover time. The first tick already moves past index 0, so "0102"
			// shows SpriteName[1], [0], [2], then [0].
			dTime += frameTime;
			currentIndex++;
			if ( currentIndex >= indexList.Length )
			{
				currentIndex = 0;
			}

			int selected = indexList[currentIndex];
			if ( 0 <= selected && selected < SpriteName.Length )
			{
				AnimationObject.spriteName = SpriteName[selected];
				AnimationObject.MakePixelPerfect();
			}
		}
	}
}
}
