/*
 * Plays one clip on an AudioSource a set number of times or in an endless loop, and resets the
 * source when playback ends or FinishSound is called. Update counts the finished plays and, while
 * a finish is pending, waits for the sound to stop or fade to zero volume. Pitch can be set
 * directly or by picking a note from the table.
 */
namespace Obnedor
{
	using UnityEngine;

public class SoundPlayAndDestroy : MonoBehaviour
{
	[SerializeField] private AudioSource AS;
	[SerializeField] private float FadeTime	= 2.0f;
	public	bool			isPlaying{get;private set;}
	private int				loopCounter;
	private bool			bFinishing;
	private bool			bMute;
	/// <summary>
	/// Thirteen ratios covering one octave, from 1.0 up to 2.0.
	/// </summary>
	private float[]			pitch =
	{
		1.0f			,// "C"
		1.0594630943592953f	,// "C#"
		1.122462048309373f	,// "D"
		1.189207115002721f	,// "D#"
		1.2599210498948732f	,// "E"
		1.3348398541700344f	,// "F"
		1.4142135623730951f	,// "F#"
		1.4983070768766815f	,// "G"
		1.5874010519681994f	,// "G#"
		1.6817928305074293f	,// "A"
		1.7817974362806788f	,// "A#"
		1.8877486253633879f	,// "B"
		2.0f				,
	};
	
    void Start()
	{
	}

	void Update()
	{
		if( this.bFinishing )
		{
			if( ( !this.AS.isPlaying ) || ( this.AS.volume <= 0.0f ) )
			{
				this.DestroyClip( );
			}
		}
		else if( ( this.AS.isPlaying == false ) && ( this.loopCounter > 0 ) )
		{
			this.loopCounter--;
			if( this.loopCounter == 0 )
			{
				this.DestroyClip( );
			}
			else
			{
				this.AS.Play( );
			}
		}
	}
	
    void OnDestroy()
	{
		this.AS		= null;
	}
	
	/// <summary>
	/// A count above zero plays the clip that many times; zero or a negative count loops it until
	/// FinishSound. Calling this also cancels any pending finish.
	/// </summary>
	public void InitParameter( AudioClip ac , int lcount , FinishOp op )
	{
		bFinishing		= false;
		this.AS.clip = ac;
		this.loopCounter	= lcount;
		if( this.loopCounter > 0 )
		{
			this.AS.loop = false;
		}
		else
		{
			this.AS.loop = true;
		}
		switch( op )
		{
		case FinishOp.Now:
		default:
			break;
		case FinishOp.Wait:
			break;
		case FinishOp.FadeOut:
			this.AS.volume = 0.01f;
			TweenVolume.Begin( this.gameObject , this.FadeTime , 1.0f );//目標値にすぐ到達するので時間指定
			break;
		}
		this.AS.enabled = true;
		this.AS.time = 0.0f;
		this.AS.Play( 0 );
		this.isPlaying = true;
	}

	public void SetPitch( float fPitch )
	{
		this.AS.pitch = fPitch;
	}

	/// <summary>
	/// The index is clamped to the table: -3 gives 1.0 and 15 gives 2.0.
	/// </summary>
	public void SetOnkai( int onkai )
	{
		if( onkai < 0 )
		{
			onkai = 0;
		}
		if( onkai >= this.pitch.Length )
		{
			onkai = this.pitch.Length - 1;
		}
		this.AS.pitch = this.pitch[ onkai ];
	}

	/// <summary>
	/// Wait lets the current play run to its end, and FadeOut lowers the volume to zero; in both
	/// cases Update resets the source afterwards.
	/// </summary>
	public void FinishSound( FinishOp op )
	{
		switch( op )
		{
		case FinishOp.Now:
		default:
			this.DestroyClip();
			this.bFinishing		= true;
			break;
		case FinishOp.Wait:
			this.bFinishing		= true;
			this.AS.loop		= false;
			break;
		case FinishOp.FadeOut:
			this.bFinishing		= true;
			TweenVolume.Begin( this.gameObject , this.FadeTime , 0.0f );//目標値にすぐ到達するので時間指定
			break;
		}
	}

	/// <summary>
	/// Resets the source to its defaults and clears isPlaying, but keeps the GameObject.
	/// </summary>
	void DestroyClip( )
	{
		if( this.AS == null )
		{
			return;
		}
		this.isPlaying = false;
		this.AS.Stop( );
		this.AS.clip = null;
		this.AS.mute = false;
		this.AS.volume = 1.0f;
		this.AS.loop = false;
		this.AS.pitch = 1.0f;
		return;
	}

	public void SetMute( bool mute )
	{
		// Writes to the source only when the value actually changes.
		if( bMute != mute )
		{
			this.bMute = mute;
			this.AS.mute = this.bMute;
		}
	}
}
}
