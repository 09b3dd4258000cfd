/*
 * Switches Unity scenes for the game through one lazily created instance. A fade switch stores the
 * target name, adds tramiScene on top, and uses a throwaway object's DOTween move as a timer; when
 * it completes, every scene except tramiScene is unloaded. gotoScene loads a scene in single mode
 * and adds chapterUI on top unless the target is GameStartScene. The other methods look up loaded
 * scenes by name to add or unload tramiScene and chapterUI.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;


public class ChangeSceneManager {

	static ChangeSceneManager _inc;
	public static ChangeSceneManager inc
	{
		get
		{
			if (_inc == null)	_inc = new ChangeSceneManager ();
			return _inc;
		}
	}
	
	string nextSceneName;
	public void gotoSceneByFade(string sceneName)
	{
		// The name is kept so that gotoScene() with no argument, or getNextSceneName, can use it
		// later.
		nextSceneName = sceneName;
		SceneManager.LoadScene ("tramiScene" , LoadSceneMode.Additive);
		// The empty object's move to the origin only serves as a timer whose length is
		// tramiScene.getShowTime().
		GameObject obj = new GameObject ();
		obj.transform.DOMove (new Vector3(0,0,0) , tramiScene.getShowTime ()).OnComplete (()=>{
			removePreScene ();
		});;
	}
	
	public void addUIScene()
	{
		// Checking first keeps a second copy of chapterUI from being added.
		if (!isHasUIView ())
			SceneManager.LoadScene ("chapterUI" , LoadSceneMode.Additive);
	}
	
	bool isHasUIView()
	{
		int sceneCount = SceneManager.sceneCount;
		for (int i = 0 ; i < sceneCount ; i++)
		{
			Scene scene = SceneManager.GetSceneAt (i);
			if (scene.name == "chapterUI")
			{
				return true;
			}
		}
		return false;
	}
	
	void removePreScene()
	{
		int sceneCount = SceneManager.sceneCount;
		// The count is read once before unloading starts, since UnloadSceneAsync only queues the
		// unload.
		for (int i = 0 ; i < sceneCount ; i++)
		{
			Scene scene = SceneManager.GetSceneAt (i);
			if (scene.name != "tramiScene")
			{
				SceneManager.UnloadSceneAsync (scene);
			}
		}
	}
	
	
	public void removeTramiScene()
	{
		int sceneCount = SceneManager.sceneCount;
		for (int i = 0 ; i < sceneCount ; i++)
		{
			Scene scene = SceneManager.GetSceneAt (i);
			if (scene.name == "tramiScene")
			{
				SceneManager.UnloadSceneAsync (scene);
				break;
			}
		}
	}
	
	void removeOldScene()
	{
		int sceneCount = SceneManager.sceneCount;
		if (sceneCount == 1) return ;
		for (int i = 0 ; i < sceneCount ; i++)
		{
			Scene scene = SceneManager.GetSceneAt (i);
			if (scene.name != "chapterUI")
			{
				SceneManager.UnloadSceneAsync (scene);	
			}
		}
	}

	
	public void gotoScene(string sceneName = null)
	{

		if (sceneName == null) {
			// Single mode replaces every loaded scene, so chapterUI has to be added again
			// afterwards.
			SceneManager.LoadScene (nextSceneName);
		} else {
			SceneManager.LoadScene (sceneName);
		}
		
		if ((sceneName ?? nextSceneName) != "GameStartScene") {
			SceneManager.LoadScene ("chapterUI" , LoadSceneMode.Additive);
		}
	}
	
	
	public void removeUIScene()
	{
		int sceneCount = SceneManager.sceneCount;
		for (int i = 0 ; i < sceneCount ; i++)
		{
			Scene scene = SceneManager.GetSceneAt (i);
			if (scene.name == "chapterUI")
			{
				SceneManager.UnloadSceneAsync (scene);	
				break;
			}
		}
	}
	
	
	public string getNextSceneName()
	{
		return nextSceneName;
	}


}
