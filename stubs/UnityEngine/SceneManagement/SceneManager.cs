// Stand-in for UnityEngine.SceneManagement.SceneManager (Unity engine): scenes are not written, so a
// load records the scene asked for (EngineLoop.Scenes) and, at the end of the frame, destroys every
// object not kept with DontDestroyOnLoad; the host then places the new scene's objects.
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string s)
		{
			EngineLoop.RequestScene(s, new AsyncOperation());
		}

		public static AsyncOperation LoadSceneAsync(string s)
		{
			AsyncOperation operation = new AsyncOperation();
			EngineLoop.RequestScene(s, operation);
			return operation;
		}
	}
}
