/*
 * Confirmation popup for spending one pocket wing. It shows the pocket count before and after,
 * plus the unchanged stock count. OK and Cancel close the window and then call UseWingOperation,
 * which must already be set through InitParameter.
 */
using UnityEngine;

namespace Obnedor
{
public class UseWingPopup : MonoBehaviour
{
	[SerializeField]
	private UILabel			pocketNum;
	[SerializeField]
	private UILabel			stockNum;

	private DataManager dataManager;
	
	private Obnedor.UseWingOperation UWO;

	private UIWindow window;

	private void Awake()
	{
		window = this.GetComponent<UIWindow>();
		
		dataManager = DataManager.GetDataManager();
	}
	
	private void Start()
	{
		int nowPocket = dataManager.limiterItems.WingNum;
		// With 2 pocket wings the label reads "2⇒[FF0000]1[FFFFFF]", where only the new count is
		// red.
		pocketNum.text = nowPocket.ToString() + "⇒[FF0000]" + (nowPocket - 1).ToString() + "[FFFFFF]";
		// The stock count is shown as-is because only a pocket wing is spent on this path.
		stockNum.text = dataManager.limiterItems.StockWingNum.ToString();
	}
	
	private void Update()
	{
	}
	
	public void InitParameter(Obnedor.UseWingOperation uwo)
	{
		UWO = uwo;
	}
	
	public void OnOK()
	{
		window.Close(UIWindow.AnimationType.NoAnimation);
		UWO.YesUseWing();
	}
	
	public void OnCancel()
	{
		window.Close(UIWindow.AnimationType.Scale);
		UWO.NoUseWing();
	}
}
}
