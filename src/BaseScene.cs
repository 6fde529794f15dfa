using System;
using System.Collections;
using CCGKit;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


/// <summary>
/// Base for every scene: owns the popup stack, a queue of deferred popups, scene music and async
/// loading. Registers itself as the active scene on enable.
/// </summary>
public class BaseScene : MonoBehaviour
{
	public Camera camera;
	public AudioClip SceneMusic;
	[SerializeField]
	protected Canvas canvas;
	[SerializeField]
	protected CanvasGroup panelCanvasGroup;
	[SerializeField]
	protected bool isChatNeeded;
	public Popup currentPopup { get; protected set; }

	/// <summary>
	/// Сцене необходимо хранить лист информации, которая загружается ( и подгружается при запросе ) при старте сцены. К ней относится информация о картах, игроке, колоде и т.д.
	/// </summary>
	public List<IEnumerator> SceneData = new List<IEnumerator>();
	private bool isPopupOpeningNow = false;
	private AudioSource musicSource;

	List<Popup> existPopups = new List<Popup>();

	/// <summary>
	/// Marks an opening in progress before the coroutine starts, so OpenPopupUsingQue calls made
	/// during the async load are queued instead of opening in parallel.
	/// </summary>
	public void OpenPopup<T>(string name, Action<T> onOpened = null, bool darkenBackground = true) where T : Popup
	{
		isPopupOpeningNow = true;
		StartCoroutine(OpenPopupAsync(name, onOpened, darkenBackground));
	}
	public Canvas GetCanvas()
	{
		return canvas;
	}
	public CanvasGroup GetCanvasGroup()
	{
		return panelCanvasGroup;
	}

	void Awake()
	{
		// Frees assets left over from the previous scene before this one adds its own.
		Resources.UnloadUnusedAssets();
	}

	void OnEnable()
	{
		// Whichever scene was enabled last becomes GameController's scene, so an additive scene
		// takes over popup handling from the one below it.
		CCGKit.GameController.Instance.scene = this;
		existPopups = new List<Popup>();
		camera = Camera.main;
		if (SceneMusic != null)
		{
			// A new AudioSource is added to the main camera on every enable; OnDisable removes it.
			musicSource = camera.gameObject.AddComponent<AudioSource>();
			musicSource.clip = SceneMusic;
			musicSource.volume = 0.8f;
			musicSource.loop = true;
			musicSource.Play();
		}
		// Loading, Battle and TestScene may run without a logged-in player; any other scene sends
		// the player back to Loading.
		if (!Player.Instance.isLoggedIn&&
			SceneManager.GetActiveScene().name!="Loading"&&
			SceneManager.GetActiveScene().name != "Battle"&&
			SceneManager.GetActiveScene().name != "TestScene")
		{
			UnityEngine.SceneManagement.SceneManager.LoadScene("Loading");
			// This check sits inside the not-logged-in branch, so as written CheckChat is not
			// reached from here.
			if (Player.Instance.isLoggedIn)
			{
				CheckChat();
			}
		}

	}
	void OnDisable()
	{
		// The scene's music stops with it; OnEnable adds it again if the scene comes back.
		if (musicSource != null)
			Destroy(musicSource);
	}
	public void CheckChat()
	{
		if (isChatNeeded)
		{
			ChatManager.Instance.StartChat();
			ChatManager.Instance.scene = this;
			ChatManager.Instance.ShowChat(true);
		}
		else
			ChatManager.Instance.ShowChat(false);
	}

	/// <summary>
	/// Закрытие самого верхнего попапа на сцене.
	/// </summary>
	public void ClosePopup()
	{
		UnityEngine.Debug.Log ("CLOSE POPUP");
		if (currentPopup == null)   // if no popup open, we don't have to close it
			return;

		// Destroy is deferred to the end of the frame, so currentPopup is still a live reference
		// while OnPopupClosed runs.
		Destroy(currentPopup.gameObject);
		OnPopupClosed(currentPopup);
	}

	/// <summary>
	/// Открывает попап с использованием очереди: если уже открыт другой попап, открытие откладывается до его закрытия.
	/// </summary>
	/// <param name="name">Name.</param>
	/// <param name="onOpened">On opened.</param>
	/// <param name="darkenBackground">If set to <c>true</c> darken background.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public void OpenPopupUsingQue<T>(string name, Action<T> onOpened = null, bool darkenBackground = true) where T :  Popup
	{
		// Defers the open while any popup is tracked, one is still loading or one is shown; the
		// queued coroutine starts from OnPopupClosed once the stack is empty.
		if ((existPopups != null && existPopups.Count > 0) || isPopupOpeningNow || currentPopup !=null)
		{
			PopupQue.Add(OpenPopupAsync(name, onOpened, darkenBackground));
			return;
		}
		OpenPopup(name, onOpened, darkenBackground);
	}

	/// <summary>
	/// Popups load from Resources/_Popups/{name}. If a popup of type T already exists nothing
	/// opens, and the opening ends there.
	/// </summary>
	protected IEnumerator OpenPopupAsync<T>(string name, Action<T> onOpened, bool darkenBackground) where T :  Popup
	{
		string FolderPath = "_Popups/";
		ResourceRequest request = Resources.LoadAsync<GameObject>(FolderPath + name);

		while (!request.isDone)
		{
			yield return null;
		}
		if (FindObjectOfType<T>() == null)
		{
			// Gathers every popup in the scene, including ones opened outside this class, so all
			// of them are dimmed and blocked under the new one.
			foreach (var popup in FindObjectsOfType<Popup>())
			{
				if (!existPopups.Contains(popup))
				{
					existPopups.Add(popup);
				}
			}
			// Every popup in existPopups must carry a CanvasGroup; GetComponent is not
			// null-checked here.
			foreach (var existing in existPopups)
			{
				CanvasGroup existingGroup = existing.GetComponent<CanvasGroup>();
				existingGroup.interactable = false;
				existingGroup.blocksRaycasts = false;
				existingGroup.DOKill();
				// DOKill first so a fade still running from an earlier close does not fight this
				// one.
				existingGroup.DOFade(0.7f, 0.5f);
			}
			var popupObject = Instantiate(request.asset) as GameObject;
			// The new popup is not added to existPopups; it is picked up on the next open, when
			// FindObjectsOfType finds it.
			currentPopup = popupObject.GetComponent<T>();
			if (popupObject.transform)
			{
				popupObject.transform.SetParent(canvas.transform, false);
			}
			var cg = popupObject.GetComponent<CanvasGroup>();
			if (cg == null)
			{
				cg = popupObject.AddComponent<CanvasGroup>();
			}
			cg.interactable = true;
			cg.blocksRaycasts = true;

			currentPopup.GetComponent<Popup>().parentScene = this;
			if (darkenBackground)
			{
				// The shared panel stops taking input while a popup is up; OnPopupClosed gives it
				// back once no popup is left.
				panelCanvasGroup.blocksRaycasts = false;
				panelCanvasGroup.interactable = false;
				panelCanvasGroup.GetComponent<Image>().DOKill();
				panelCanvasGroup.GetComponent<Image>().DOFade(0.5f, 0.5f);
			}
			isPopupOpeningNow = false;
			if (onOpened != null)
			{
				onOpened(popupObject.GetComponent<T>());
			}
		}
		else
		{
			isPopupOpeningNow = false;
		}
	}

	/// <summary>
	/// Метод возобновления работы сцены при закрытии попапа.
	/// </summary>
	/// <param name="popup">Popup.</param>
	public void OnPopupClosed(Popup popup)
	{
		Popup popupToRemove = existPopups.Find(x => x == popup);
		if (popupToRemove != null)
		{
			existPopups.Remove(popupToRemove);
		}
		// Drops entries whose objects were already destroyed. Unity's overloaded == treats those
		// as null.
		existPopups.RemoveAll(x => x == null);
		if (existPopups.Count > 0)
		{
			// The last tracked popup becomes active again; it is treated as the top of the stack.
			var cg = existPopups?.Last()?.GetComponent<CanvasGroup>();
			cg.interactable = true;
			cg.blocksRaycasts = true;
			cg.DOKill();
			cg.DOFade(1f, 0.1f);
			currentPopup = existPopups.Last();

		}
		else
		{
			currentPopup = null;
			panelCanvasGroup.blocksRaycasts = true;
			panelCanvasGroup.interactable = true;
			panelCanvasGroup.GetComponent<Image>().DOKill();
			panelCanvasGroup.GetComponent<Image>().DOFade(0f, 0.25f);
		}

		// Only one queued popup starts per close; the rest wait for later closes.
		if (PopupQue.Count > 0 && !isPopupOpeningNow && currentPopup == null)
		{
			StartCoroutine(PopupQue[0]);
			PopupQue.RemoveAt(0);
		}
	}

	/// <summary>
	/// Метод загружает данные, которые имеют метод SceneData.
	/// </summary>
	/// <returns>The scene data.</returns>
	/// <param name="callback">Callback.</param>
	public IEnumerator LoadSceneData(Action<bool> callback)
	{
		// Every SceneData enumerator runs in parallel under the group name "Loading Scene" and is
		// waited on as one group.
		foreach (var method in SceneData)
		{
			method.ParallelCoroutinesGroup(this, "Loading Scene");
		}

		while (CoroutineExtension.GroupProcessing("Loading Scene"))
		{
			yield return null;
		}

		if (!CoroutineExtension.GroupProcessing("Loading Scene"))
		{
			// Always true once the loop ends, so callback only ever receives true.
			callback(true);
		}
	}

	private List<IEnumerator> PopupQue = new List<IEnumerator>();

	/// <summary>
	/// Загрузка дочерней сцены, не стоит путать с загрузкой сцен из 1 сцены в другую. Если в scenemanager передать модификатор additive, то добавит сцену, которую можно закрыть методом из GameController.Instance.UnloadAddictiveScene(sceneName)
	/// </summary>
	/// <returns>The your async scene.</returns>
	/// <param name="sceneName">Scene name.</param>
	/// <param name="mode">Mode.</param>
	/// <param name="callback">Callback.</param>
	public void LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single, Action<BaseScene> callback = null)
	{
		StartCoroutine(LoadYourAsyncScene(sceneName, mode, callback));
	}
	IEnumerator LoadYourAsyncScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single, Action<BaseScene> callback = null)
	{
		AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(sceneName, mode);
		while (!asyncLoad.isDone)
		{
			yield return null;
		}
		Scene scene = SceneManager.GetSceneByName(sceneName);
		// Uses the first root object in the loaded scene with a BaseScene. First throws when there
		// is none; callback is optional.
		BaseScene _currentScene = scene.GetRootGameObjects().First(x => x.GetComponent<BaseScene>() != null)?.GetComponent<BaseScene>();
		callback?.Invoke(_currentScene);
	}
}
