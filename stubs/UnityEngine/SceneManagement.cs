// Stand-in for Unity's UnityEngine.SceneManagement: scenes are loaded by Host at the end of the frame, built by Host.SceneBuilders.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal Scene(string name) { this.name = name; }
		public string name { get; }
	}

	public static class SceneManager
	{
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		/// <summary> フレームの終わりに読み込む (Unity と同じ). Single なら DontDestroyOnLoad 以外を破棄. </summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { Host.RequestScene(sceneName, mode); }
		public static Scene GetActiveScene() { return Host.scene; }

		internal static void Loaded(Scene scene, LoadSceneMode mode) { sceneLoaded?.Invoke(scene, mode); }
		internal static void ClearEvents() { sceneLoaded = null; }
	}
}
