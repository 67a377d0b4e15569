namespace UI
{
	/// <summary> UIManager の Init で初期化される UI 部品. </summary>
	public interface IUIObject
	{
		/// <summary>
		/// Gets the game manager of the scene the UI part belongs to.
		/// </summary>
		void Init(BaseGameManager manager);
	}
}
