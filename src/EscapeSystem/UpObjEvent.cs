namespace EscapeSystem
{
	/// <summary>
	/// アップ画面上のタップできる物(UpCamera で拾われる).
	/// </summary>
	public class UpObjEvent : BgObjEvent
	{
	}
}
