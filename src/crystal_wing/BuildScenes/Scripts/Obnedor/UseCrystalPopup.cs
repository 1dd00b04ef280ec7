/*
 * Popup window that states the crystal cost and sends the player's choice back to
 * UseCrystalOperation once the window has closed. Each button handler first disables the button
 * colliders so a second tap cannot queue another handler. It then subscribes the matching
 * operation method to onCloseFinish and closes the window. Opening fades the widget in over half a
 * second. Closing enables the serialized tweeners, which stay off from Awake until then, and waits
 * for the one that ends last.
 */
using UnityEngine;
using System.Collections;

namespace Obnedor
{
public class UseCrystalPopup : WindowAnimationBase
{
	[SerializeField]
	private UILabel			NeedText;
	[SerializeField]
	private UIWidget		widget;
	[SerializeField]
	private GameObject		message;
	[SerializeField]
	private GameObject		button;
	[SerializeField]
	private UITweener[]		tweeners;

	private DataManager dataManager;
	
	private Obnedor.UseCrystalOperation UCO;

	private UIWindow window;
	private bool tweening = false;

	private void Awake()
	{
		window = this.GetComponent<UIWindow>();
		
		dataManager = DataManager.GetDataManager();

		//一度無効にしておいて、ウィンドウを閉じるタイミングで有効にする
		for(int a = 0; a < tweeners.Length; a++)
		{
			tweeners[a].enabled = false;
		}
	}
	
	private void Start()
	{
	}
	
	private void Update()
	{
	}
	
	public void InitParameter(Obnedor.UseCrystalOperation uco)
	{
		UCO = uco;

		// The [FF0000] and [FFFFFF] tags colour only the count; with need 5 the red part reads
		// "5個".
		NeedText.text = string.Format("打開門將需要藍寶石。\n使用藍寶石打開門\n消費了[FF0000]{0}個[FFFFFF]藍寶石", uco.need);
	}

	public void OnOK()
	{
		buttonDisable();

		// Without a prior InitParameter call, UCO is null and the window closes with nothing
		// subscribed.
		if(UCO != null){window.onCloseFinish += UCO.YesUseCrystal;}

		window.Close(UIWindow.AnimationType.CustomAnimation);
	}
	
	public void OnCancel()
	{
		buttonDisable();

		if(UCO != null){window.onCloseFinish += UCO.NoUseCrystal;}

		window.Close(UIWindow.AnimationType.NoAnimation);
	}

	public void OnCrystalShop()
	{
		buttonDisable();

		// The tab name is stored before the shop scene loads, so the shop can read it; OnWingShop
		// stores "wing" instead.
		dataManager.nextSceneParam["shop_tab"] = "crystal";
		
		if(UCO != null){window.onCloseFinish += UCO.toShop;}
		
		window.Close(UIWindow.AnimationType.NoAnimation);
	}

	public void OnWingShop()
	{
		buttonDisable();
		
		dataManager.nextSceneParam["shop_tab"] = "wing";
		
		if(UCO != null){window.onCloseFinish += UCO.toShop;}
		
		window.Close(UIWindow.AnimationType.NoAnimation);
	}


	override public void Initialize()
	{
		widget.alpha = 0.0f;
	}
	
	/// <summary>
	/// The coroutine waits until TweenEnd clears the tweening flag; TweenEnd is bound by its name
	/// string, so renaming that method breaks the wait.
	/// </summary>
	override public IEnumerator OpenAnimation()
	{
		tweening = true;

		widget.alpha = 0.0f;
		TweenAlpha ta = TweenAlpha.Begin(this.gameObject, 0.5f, 1.0f);
		ta.method = UITweener.Method.Linear;
		ta.AddOnFinished(new EventDelegate(this, "TweenEnd"));
		
		while(tweening){yield return null;}
		
		// Removes the TweenAlpha component once the fade has finished.
		Destroy(ta);
	}
	public void TweenEnd()
	{
		tweening = false;
	}


	override public IEnumerator CloseAnimation()
	{
		tweening = true;

		UITweener[] controllTweener = tweeners;

		UITweener tw = null;
		float maxTime = 0.0f;

		// Picks the tweener with the largest delay plus duration; with <= a tie goes to the later
		// one, e.g. 0.2+0.3 and 0+0.5 both give 0.5, so the second is chosen.
		for(int i = 0; i < controllTweener.Length; i++)
		{
			controllTweener[i].enabled = true;

			float findMax = controllTweener[i].delay + controllTweener[i].duration;
			if(maxTime <= findMax)
			{
				tw = controllTweener[i];
				maxTime = findMax;
			}
		}

		// With an empty tweeners array no tweener is chosen, so the flag is cleared at once and
		// closing does not wait.
		if(tw == null)
		{
			TweenEnd();
		}
		else
		{
			tw.AddOnFinished(new EventDelegate(this, "TweenEnd"));
		}

		while(tweening){yield return null;}
	}
	
	/// <summary>
	/// Rewinds every tweener and plays it again from the start.
	/// </summary>
	public void TweenRe()
	{
		for(int a = 0; a < tweeners.Length; a++)
		{
			tweeners[a].ResetToBeginning();
			tweeners[a].Play();
		}
	}
	
	private void buttonDisable()
	{
		// GetComponentsInChildren without an argument skips inactive children, so colliders on
		// hidden objects stay enabled.
		Collider[] cols = button.GetComponentsInChildren<Collider>();
		for(int a = 0; a < cols.Length; a++)
		{
			cols[a].enabled = false;
		}
	}
}
}
