/*
 * Holds analysis until a tap or downward flick: it shows the page cursor, stops analysis until
 * touch and registers one handler for both Flicker directions. The handler unregisters itself from
 * both, hides the cursor and resumes. Under forced text skip it only waits FORCE_SKIP_WAIT
 * seconds.
 */
using System.Collections.Generic;

namespace ScenarioEngine.Plugin {
public class TouchController : Plugin {
	private const float FORCE_SKIP_WAIT = 0.1f;
	private Cursor cursor;

	public TouchController (Actor actor) : base(actor)
	{
	}

	public override void Do (Dictionary<string, string> option, Actor.SystemOption systemOption)
	{
		if (actor.isForceTextSkip) {
			actor.StartWaitLoop(FORCE_SKIP_WAIT);
			return;
		}

		SetCursor(true);
		actor.StopAnalyzeUntilTouch();

		// Declared as null first so the lambda can refer to itself when unregistering.
		System.Action onTouch = null;
		onTouch = () => {
			Flicker.Unregister(Flicker.Direction.NoMove, onTouch);
			Flicker.Unregister(Flicker.Direction.Down, onTouch);
			SetCursor(false);
			actor.StartAnalyzeWithTouch();
		};
		Flicker.Register(Flicker.Direction.NoMove, onTouch);
		Flicker.Register(Flicker.Direction.Down, onTouch);
	}

	// 改ページカーソル（PageCursorレイヤーがある時だけ）
	private void SetCursor (bool isShow)
	{
		CursorLayer layer = LayerManager.GetPageCursorLayer();
		if (layer == null) {
			return;
		}
		if (cursor == null) {
			cursor = Utility.InstantiatePrefabFromResource<Cursor>(layer.prefabName, layer.gameObject);
		}
		if (isShow) {
			cursor.OnStartAnimation();
		} else {
			cursor.OnEndAnimation();
		}
	}
}
} // end of namesapce
