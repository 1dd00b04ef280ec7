namespace ScenarioEngine
{
	// フェードインのワイプ。API は FadeOutBase と同じ（覆った状態から始めて開ける）
	public abstract class FadeInBase : FadeOutBase {
	}
}
