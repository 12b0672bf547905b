/*
 * Runs the loading screen. Awake makes sure objects named GameManager and AudioManager exist by
 * instantiating their prefabs from Resources. It shows one panel only for the Chinese language and
 * only once per UserManager lifetime, then unloads unused assets. Start turns
 * GameManager.nextScene into a scene name and starts a coroutine that begins an asynchronous load
 * at the end of the frame. While that runs, Update copies the load progress into the percent text
 * and the fill image.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

public class LoadingUI : MonoBehaviour {


	public Image loadProgerss;
	public Text precentText;

	private AsyncOperation _async;
	private GameManager manager;
	void Awake()
	{
		// The managers are created before the panel check, because that check reads the current
		// language from GameManager.
		if(GameObject.Find("GameManager") == null)
		{
			var resPrefab = Resources.Load ("Prefabs/Managers/GameManager") as GameObject;
			var resInstance = GameObject.Instantiate (resPrefab);
			resInstance.transform.SetParent (null, false);
			resInstance.name = "GameManager";
		}

		if(GameObject.Find("AudioManager") == null)
		{
			var resPrefab = Resources.Load ("Prefabs/Managers/AudioManager") as GameObject;
			var resInstance = GameObject.Instantiate (resPrefab);
			resInstance.transform.SetParent (null, false);
			resInstance.name = "AudioManager";
		}

		Transform JKYX = transform.Find ("Panel/JKYX");
		if(JKYX != null)
		{
			bool iscn = MonoSingleton<GameManager>.Instance().CurLanguageID == LanguageID.Chinese;
			// Setting isShowedWarning here makes later loading screens hide the panel even when
			// the language is still Chinese.
			if (iscn && !UserManager.instance.isShowedWarning)
			{
				UserManager.instance.isShowedWarning = true;
				JKYX.gameObject.SetActive (true);
			}else
			{
				JKYX.gameObject.SetActive (false);
			}
		}

		_async = null;
		UnityEngine.Object[] objs = Resources.FindObjectsOfTypeAll(typeof(UnityEngine.Object));
		for (int i = 0; i < objs.Length; i++)
		{
			objs[i] = null;
		}
		Resources.UnloadUnusedAssets();

		GC.Collect();
	}
	private string _currentSceneName;
	void Start () {
		manager = MonoSingleton<GameManager> .Instance();
		switch( manager.nextScene)
		{
		case Common.SceneType.GameScene:
			_currentSceneName = "GameScene";
			break;
		case Common.SceneType.None:
		case Common.SceneType.HomeScene:
			_currentSceneName = "HomeScene";
			break;
		case Common.SceneType.Level:
			// Level scenes are named by index, so levelIndex 3 loads Level3.
			_currentSceneName = "Level" + manager.levelIndex;
			break;
		}
		StartCoroutine ("LoadScene");
	}

	IEnumerator LoadScene()
	{
		yield return new WaitForEndOfFrame ();
		_async = SceneManager.LoadSceneAsync(_currentSceneName);
		yield return _async;
	}

	void Update()
	{
		if (_async != null)
		{
			// The 0.1 offset is added to both the text and the fill, so progress 0.5 shows 60% and
			// a 0.6 fill.
			precentText.text = (int)(((0.1f + _async.progress * 1.0f)) * 100) + "%";
			loadProgerss.fillAmount = 0.1f + _async.progress * 1.0f;
		}

	}


	void OnDestroy()
	{
		_async = null;
		UnityEngine.Object[] objs = Resources.FindObjectsOfTypeAll(typeof(UnityEngine.Object));
		for (int i = 0; i < objs.Length; i++)
		{
			objs[i] = null;
		}
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}
}
