namespace EscapeSystem
{
	/// <summary> 参照オブジェクトのイベント型. </summary>
	public static class Event
	{
		/// <summary> 照らされた時. </summary>
		public delegate void Show();
		/// <summary> 消えた時. </summary>
		public delegate void Close();
	}
}
