namespace EscapeSystem
{
	/// <summary> タップ対象の種類. </summary>
	public enum ObjectType
	{
		/// <summary> 普通の物. </summary>
		Object,
		/// <summary> 脱出ドア(連打を受け付けない). </summary>
		Door,
	}

	/// <summary>
	/// InputEventTrigger から呼ばれるタップ対象.
	/// </summary>
	public interface IObjEvent
	{
		/// <summary> 押した時のイベントを受け付けるか. </summary>
		bool IsButtonDown { get; }
		/// <summary> 離した時のイベントを受け付けるか. </summary>
		bool IsButtonUp { get; }
		ObjectType type { get; }
		void ButtonDown();
		void ButtonUp();
		void ButtonMove();
		void ButtonMoved();
		void ButtonStay();
	}
}
