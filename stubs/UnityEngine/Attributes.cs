// Stand-in for Unity's UnityEngine (attributes): SerializeField, HideInInspector, ExecuteInEditMode, TextArea, PropertyAttribute, RuntimeInitializeOnLoadMethod.
namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public abstract class PropertyAttribute : Attribute { }

	public sealed class TextAreaAttribute : PropertyAttribute
	{
		public TextAreaAttribute() { }
		/// <summary>
		/// Both line counts are dropped here, while Unity's TextAreaAttribute keeps them as
		/// minLines and maxLines.
		/// </summary>
		public TextAreaAttribute(int minLines, int maxLines) { }
	}

	public enum RuntimeInitializeLoadType { AfterSceneLoad, BeforeSceneLoad }

	/// <summary> Host.Reset (か最初の Host.Frame) で呼ばれる. BeforeSceneLoad が先. </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute
	{
		public RuntimeInitializeOnLoadMethodAttribute() { }
		public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { this.loadType = loadType; }
		public RuntimeInitializeLoadType loadType { get; set; }
	}
}
