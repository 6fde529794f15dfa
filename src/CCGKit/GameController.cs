/*
 * A persistent singleton keeps cross-scene state: the active scene, the scene hidden during an
 * additive load, the battle starter, world navigation data and timers ticked once a second.
 * Setting scene fires SceneIsChanged. LoadScene hides the current scene, remembers it as
 * PreviousScene and can run an action when scene is next set. UnloadAddictiveScene undoes that and
 * makes PreviousScene current again, so it must follow an additive LoadScene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CCGKit;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace CCGKit
{
    public class SceneChangeEvent : UnityEvent<BaseScene>
    {
        
    }


    public class GameController : MonoBehaviour
    {
        public class WorldsNavigation
        {
            public bool NeededScrollToLastLocation;
            public int LastWorldId;
            public int LastLocationId;
        }

        /// <summary>
        /// UpdateTimers ticks this list, and Awake resets it on the persistent instance.
        /// </summary>
        public List<RuntimeTimer> InGameTimers = new List<RuntimeTimer>();

        public WorldsNavigation WorldsData = new WorldsNavigation();
        public BattleStarter BattleStarter = new BattleStarter();

        private static GameController instance;

        /// <summary>
        /// With no instance yet, this creates a GameObject and adds the component. Unity runs Awake
        /// inside AddComponent, which sets instance, so later calls return the same object.
        /// </summary>
        public static GameController Instance
        {
            get
            {
                return instance ?? new GameObject("PlayerController").AddComponent<GameController>();
            }
        }

        public SceneChangeEvent SceneIsChanged = new SceneChangeEvent();

        private BaseScene _scene;
        /// <summary>
        /// The setter fires SceneIsChanged on every assignment, even when the value is unchanged.
        /// </summary>
        public BaseScene scene
        {
            get { return _scene; }
            set
            {
                _scene = value;
                SceneIsChanged.Invoke(_scene);
            }
        }

        /// <summary>
        /// Static, so the collection found or added by the first instance's Awake is the one every
        /// access returns.
        /// </summary>
        private static GraphicCollection _graphics;

        public GraphicCollection graphics
        {
            get { return _graphics; }
        }

        /// <summary>
        /// Set by LoadScene and read by UnloadAddictiveScene to bring the hidden scene back.
        /// </summary>
        public BaseScene PreviousScene;

        private void Awake()
        {
            // Later copies stop here, without timers or DontDestroyOnLoad, and leave the shared
            // static graphics on the persistent one, as they are destroyed with their scene.
            if (instance != null) return;

            _graphics = gameObject.GetComponent<GraphicCollection>() ?? gameObject.AddComponent<GraphicCollection>();

            instance = this;
            DontDestroyOnLoad(instance);

            InGameTimers=new List<RuntimeTimer>();
            StartCoroutine(UpdateTimers());
        }

        private void OnEnable()
        {
        }


        /// <summary>
        /// Ticks every timer after each second of scaled time, for as long as the persistent object
        /// lives.
        /// </summary>
        private IEnumerator UpdateTimers()
        {
            while (true)
            {
                yield return new WaitForSeconds(1);
                foreach (var timer in InGameTimers)
                {
                    timer.DoTick();
                }
            }
        }


        /// <summary>
        /// Hides the current scene's camera and canvas and blocks its input before loading. The
        /// listener runs the action with the scene cast to T the next time scene is set, then
        /// clears every listener on the event, so the action runs once.
        /// </summary>
        public void LoadScene<T>(string sceneName, LoadSceneMode loadMode = LoadSceneMode.Single, Action<T> afterLoadAction = null) where T : BaseScene
        {
            scene.camera.gameObject.SetActive(false);
            scene.GetCanvas().gameObject.SetActive(false);
            scene.GetCanvasGroup().interactable = false;
            scene.GetCanvasGroup().blocksRaycasts = false;

            PreviousScene = scene;

            // Without an after-load action no listener is added, so none is left on the event.
            if (afterLoadAction != null)
            {
                SceneIsChanged.AddListener((loadedScene) =>
                {
                    afterLoadAction(loadedScene as T);
                    SceneIsChanged.RemoveAllListeners();
                });
            }

            SceneManager.LoadScene(sceneName, loadMode);
        }

        /// <summary>
        /// Re-enables the hidden scene and brings its open popup to the front. Assigning scene
        /// fires SceneIsChanged, which also runs any action still pending from LoadScene.
        /// </summary>
        public void UnloadAddictiveScene(string sceneName)
        {
            PreviousScene.camera.gameObject.SetActive(true);
            PreviousScene.GetCanvas().gameObject.SetActive(true);
            PreviousScene.GetCanvasGroup().interactable = true;
            PreviousScene.GetCanvasGroup().blocksRaycasts = true;
            PreviousScene.currentPopup?.transform.SetAsLastSibling();
            scene = PreviousScene;

            SceneManager.UnloadSceneAsync(sceneName);
        }
    }
}
