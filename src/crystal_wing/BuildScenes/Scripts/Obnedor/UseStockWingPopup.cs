/*
 * Confirmation popup for spending one stock wing. Start shows the current count and the count
 * after spending. OK and Cancel close the window and immediately call UseWingOperation, which must
 * already be set through InitParameter.
 */
using UnityEngine;

namespace Obnedor
{
public class UseStockWingPopup : MonoBehaviour
{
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
		int nowStock = dataManager.limiterItems.StockWingNum;
		// With 3 stock wings the label reads "3⇒[FF0000]2[FFFFFF]", where only the new count is
		// red.
		stockNum.text = nowStock.ToString() + "⇒[FF0000]" + (nowStock - 1).ToString() + "[FFFFFF]";
	}
	
	private void Update()
	{
	}
	
	public void InitParameter(Obnedor.UseWingOperation uwo)
	{
		UWO = uwo;
	}
	
	/// <summary>
	/// Unlike the crystal popup, the operation is called right away rather than after the close
	/// finishes.
	/// </summary>
	public void OnOK()
	{
		window.Close(UIWindow.AnimationType.NoAnimation);
		UWO.YesUseStockWing();
	}
	
	public void OnCancel()
	{
		window.Close(UIWindow.AnimationType.Scale);
		UWO.NoUseStokWing();
	}
}
}
