/*
 * Reuses FadeIn_op0's strip and fade, replacing the speed table with 0.25, 0.5 and 1 after the
 * base setup.
 */
namespace ScenarioEngine
{
	// op0 の速い版
	public class FadeIn_op3 : FadeIn_op0 {
		protected override void OnAwake(){
			base.OnAwake();
			speed = new float[]{0.25f,0.5f,1.0f};
		}
	}
}
