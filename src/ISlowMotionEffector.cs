namespace Gardador.SBW
{
	/// <summary>
	/// Slows game time for a while by setting timeScale.
	/// </summary>
	public interface ISlowMotionEffector
	{
		/// <summary>
		/// スローモーションを実行します
		/// </summary>
		/// <param name="scale">timeScale に反映される.0~1f  0.5->0.5倍速  0.1->10倍速  0.01->100倍速</param>
		void Execute(float duration, float scale = 0.15f);
	}
}
