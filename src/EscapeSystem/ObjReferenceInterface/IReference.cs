namespace EscapeSystem.ObjReferenceInterface
{
	/// <summary> ObjReferenceGroup にまとめる参照オブジェクト. </summary>
	public interface IReference
	{
	}
}
