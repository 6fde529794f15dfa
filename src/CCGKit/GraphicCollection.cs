/*
 * Downloads and looks up the game's Unity asset bundles. LoadGameAssets and LoadSpecialGameAssets
 * first fetch the platform manifest through AssetManifestLoader, which stores it in Manifest.
 * AssetBundlesLoader then opens the bundles whose manifest hash is already cached. If any bundle
 * is not cached, it asks CheckFileSize for the download size, shows a confirmation popup and hands
 * the bundles to AssetsDownloader. On a network failure, both the manifest step and the download
 * step show a reconnect popup instead of reporting completion. The Get methods search the
 * currently loaded bundles by name and load sprites, materials, prefabs or text, falling back to
 * default names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

namespace CCGKit
{
    public class GraphicCollection : MonoBehaviour
    {
        public string BaseLocation { get; set; } = "graphic";
        /// <summary>
        /// Prefix for per-card bundle names: card "x" lives in bundle "cardsgraphic/cards/x", with
        /// "cardsgraphic/cards/_base" as the fallback bundle.
        /// </summary>
        public string cardsImagesBundle { get; set; } = "cardsgraphic/cards/";
        public string cardsIconcBundle { get; set; } = "cardsgraphic/icons/";

        public string itemBundle = "items";
        public string achievBundle = "achievements";
        public string offersBundle = "offers";
        public string teamAbilBundle = "teamabillities";
        /// <summary>
        /// Prefix for background bundle names, searched by GetBackGroundImage in the same way as
        /// the card prefix.
        /// </summary>
        public string backgroundsBundle = "backgrounds/";
        /// <summary>
        /// Single bundle holding every boss prefab; GetBossFull looks it up by this exact name.
        /// </summary>
        public string bossesPrefabsBundle = "bosses/prefabs";
        /// <summary>
        /// Prefix for per-boss sprite bundles; GetBossFull appends the boss name, or "egill" as the
        /// fallback.
        /// </summary>
        public string bossesImagesBundle = "bosses/images/";
        public string cardsGraphicCollection { get; set; } = "graphic/Cards/";
        public string iconsCollection { get; set; } = "graphic/Icons/";
        public string itemsCollection { get; set; } = "graphic/Items/";
        public string locationsGraphicCollection { get; set; } = "graphic/Locations/";
        public string bossesGraphicCollection { get; set; } = "graphic/Bosses/";
        public string summonsGraphicCollection { get; set; } = "graphic/Summon/";
        public string worldsCollection { get; set; } = "graphic/Worlds/";
        public string capchaGraphicCollection { get; set; } = "graphic/Cards/";
        public string achievmentsGraphicCollection { get; set; } = "graphic/Icons/Achievments/";
        public string dailyBonusGraphicCollection { get; set; } = "GUI/daily_bonus/";
        public string speakersCollection { get; set; } = "graphic/Speakers/";

        /// <summary>
        /// Set by AssetManifestLoader. It must be set before AssetBundlesLoader and
        /// AssetsDownloader run, because both read bundle lists and hashes from it.
        /// </summary>
        public AssetBundleManifest Manifest;
        /// <summary>
        /// Receives each bundle as it is opened from cache or downloaded; both Load methods replace
        /// it with an empty list before loading starts.
        /// </summary>
        public List<AssetBundle> AllGraphicAssets = new List<AssetBundle>();
        public List<string> BundlesNames;

        public void LoadGameAssets(string bundlesAddress, Action<UnityWebRequest> whileLoadAction,
            Action<bool> isDone, TextMeshProUGUI popupText = null)
        {
            // With bundlesAddress "base/" and platform "Android", this gives the folder
            // "base/Android/"; every bundle URL is this folder plus the bundle name.
            string manifestAddress = bundlesAddress + Player.Instance.config.Platform + "/";
            // Clears the list on the shared GameController graphics instance, so it holds only the
            // bundles opened by this run.
            GameController.Instance.graphics.AllGraphicAssets = new List<AssetBundle>();

            // The bundle loader starts only from the manifest callback, which is invoked only
            // after a successful manifest download, so a failed manifest never reaches isDone.
            StartCoroutine(AssetManifestLoader(manifestAddress, manifest =>
            {
                Debug.Log("Manifest!" + manifest.GetAllAssetBundles().Length);
                // The loader's completion flag is ignored; isDone always receives true once the
                // loader reports back.
                StartCoroutine(AssetBundlesLoader(manifestAddress, whileLoadAction, callback => { isDone(true); },
                    popupText));
            }));
        }

        public void LoadSpecialGameAssets(string bundlesAddress, List<string> bundlesNames,
            Action<UnityWebRequest> whileLoadAction, Action<bool> isDone, TextMeshProUGUI popupText = null)
        {
            // Same flow as LoadGameAssets, but only the named bundles are loaded instead of every
            // bundle listed in the manifest.
            string manifestAddress = bundlesAddress + Player.Instance.config.Platform + "/";
            GameController.Instance.graphics.AllGraphicAssets = new List<AssetBundle>();

            StartCoroutine(AssetManifestLoader(manifestAddress, manifest =>
            {
                Debug.Log("Manifest!" + manifest.GetAllAssetBundles().Length);
                StartCoroutine(AssetBundlesLoader(manifestAddress, whileLoadAction, callback => { isDone(true); },
                    popupText, bundlesNames));
            }));
        }

        private IEnumerator AssetManifestLoader(string manifestAddress, Action<AssetBundleManifest> manifest)
        {
            // Unloads every loaded bundle, keeping objects already taken from them, so the same
            // bundles can be loaded again without a name clash.
            AssetBundle.UnloadAllAssetBundles(false);
            // The manifest bundle is named after the platform and sits inside the platform folder,
            // so the platform appears twice: "base/Android/Android".
            string bundlesPath = manifestAddress + Player.Instance.config.Platform;

            using (UnityWebRequest request = UnityWebRequestAssetBundle.GetAssetBundle(bundlesPath))
            {
                Debug.Log("Manifest adress is " + bundlesPath);
                // A CRC of 0 skips the checksum test on the manifest bundle.
                request.downloadHandler = new DownloadHandlerAssetBundle(bundlesPath, 0);
                yield return request.SendWebRequest();

                if (request.isNetworkError || request.isHttpError)
                {
                    var scene = GameController.Instance.scene;
                    // Closes every loading popup so the reconnect popup is not hidden behind a
                    // spinner.
                    var popupLoadings = FindObjectsOfType<PopupLoading>();
                    foreach (var popupLoading in popupLoadings)
                    {
                        popupLoading.Close();
                    }

                    scene.OpenPopup<PopupOneButton>("PopUpOneButton", popup =>
                    {
                        popup.Message.text = "Cannot connect to server... Please try reconnect.";
                        popup.buttonText.text = "Reconnect";
                        // Existing listeners are removed first, so Reconnect only reloads the
                        // "Loading" scene, which restarts loading from the beginning.
                        popup.button.onClickEvent.RemoveAllListeners();
                        popup.button.onClickEvent.AddListener(delegate
                        {
                            SceneManager.LoadScene("Loading");
                            popup.Close();
                        });
                    }, true);
                    Debug.Log(request.error);
                }
                else
                {
                    Debug.Log("Manifest adress is LOADED");
                    AssetBundle bundle = DownloadHandlerAssetBundle.GetContent(request);
                    // Unity stores a build's manifest under the asset name "AssetBundleManifest"
                    // inside the bundle that has the platform's name.
                    Manifest = bundle.LoadAsset("AssetBundleManifest") as AssetBundleManifest;
                    // The callback runs before the manifest bundle is unloaded. Unload(false)
                    // keeps the loaded manifest object, so Manifest stays usable afterwards.
                    manifest(Manifest);
                    bundle.Unload(false);
                }
            }
        }

        /// <summary>
        /// Sends a HEAD request for each bundle name in turn and collects the Content-Length
        /// values, keyed by name, for the download prompt.
        /// </summary>
        private IEnumerator CheckFileSize(List<string> names, Action<Dictionary<string, long>> isDone)
        {
            Dictionary<string, long> result = new Dictionary<string, long>();
            for (int i = 0; i < names.Count; i++)
            {
                // The URL is built from config.MainAssetBundlesLink, not from the address passed
                // to the loaders.
                string bundlesPath = Player.Instance.config.MainAssetBundlesLink
                                     + Player.Instance.config.Platform + "/" + names[i];
                UnityWebRequest webRequest = UnityWebRequest.Head(bundlesPath);
                webRequest.Send();
                // Polls once per frame rather than yielding on the request, so the coroutine
                // resumes the frame after the HEAD response arrives.
                while (!webRequest.isDone)
                {
                    yield return null;
                }

                // A failed request or a missing header counts as size 0; the download itself then
                // shows whether the bundle can be had.
                long.TryParse(webRequest.GetResponseHeader("Content-Length"), out long size);
                webRequest.Dispose();
                // Dictionary.Add throws on a repeated key, so the names passed in must be
                // distinct.
                result.Add(names[i], size);
                Debug.Log("File size Of " + names[i] + ": " + size);
            }

            isDone(result);
        }

        private IEnumerator AssetBundlesLoader(string address, Action<UnityWebRequest> whileLoadAction,
            Action<bool> isDone, TextMeshProUGUI popupText = null, List<string> bundlesNames = null)
        {
            // The Caching API cannot be queried until the cache system reports ready.
            while (!Caching.ready)
                yield return null;
            List<string> bundlesToDownload = new List<string>();
            // A null bundlesNames list means every bundle in the manifest, so LoadGameAssets loads
            // all of them.
            foreach (var name in bundlesNames ?? Manifest.GetAllAssetBundles().ToList())
            {
                // A bundle counts as cached only if the cached copy has the exact hash in the
                // current manifest; a bundle with a new hash goes to the download list.
                if (Caching.IsVersionCached(address + name, Manifest.GetAssetBundleHash(name)))
                {
                    // Opening through the URL with the same hash serves the bundle from the local
                    // cache. CRC 0 skips the checksum test.
                    var request = UnityWebRequestAssetBundle.GetAssetBundle(address + name,
                        Manifest.GetAssetBundleHash(name), 0u);
                    yield return request.SendWebRequest();
                    AssetBundle assetBundle = DownloadHandlerAssetBundle.GetContent(request);
                    GameController.Instance.graphics.AllGraphicAssets.Add(assetBundle);
                    // After the current version is opened, older cached versions of the bundle are
                    // deleted.
                    Caching.ClearOtherCachedVersions(name, Manifest.GetAssetBundleHash(name));
                    request.Dispose();
                }
                else 
                    bundlesToDownload.Add(name);
            }

            // When everything was cached, loading finishes at once without a popup or a size
            // check.
            if (bundlesToDownload.Count <= 0)
            {
                Debug.Log(AssetBundle.GetAllLoadedAssetBundles().ToList().Count + " Assets Loaded at all");
                Resources.UnloadUnusedAssets();
                isDone(true);
            }
            else
            {
                // Only the bundles that still need downloading are sized; the resulting dictionary
                // later also serves as the download list.
                StartCoroutine(CheckFileSize(bundlesToDownload, assesSizes =>
                {
                    long size = 0;
                    foreach (var asssetsSize in assesSizes.Values)
                    {
                        size += asssetsSize;
                    }

                    GameController.Instance.scene.OpenPopup<PopupOneButton>("PopupWithMascote", popupDownload =>
                    {
                        popupDownload.Title.text = "Content Download Require";
                        // Bytes are shown as whole megabytes by integer division. For example,
                        // 3,145,728 + 1,048,576 = 4,194,304 bytes shows "4MB", while a total under
                        // 1,048,576 bytes shows "0MB".
                        popupDownload.Message.text =
                            "Welcome to the World of  Scandinavian Myths! Before " +
                            "we can start you must download some files with overall size <br>" + size / 1048576 +
                            "MB <br>Please confirm download and wait a little bit.";
                        popupDownload.buttonText.text = "Download";
                        popupDownload.button.onClickEvent.AddListener(delegate
                        {
                            // Download starts only when the player presses the button. With no
                            // press, loading waits at this popup and isDone is never called.
                            StartCoroutine(AssetsDownloader(address, assesSizes, whileLoadAction,
                                isDonedwn =>
                                {
                                    Debug.Log(AssetBundle.GetAllLoadedAssetBundles().ToList().Count +
                                              " Assets Loaded at all");
                                    Resources.UnloadUnusedAssets();
                                    isDone(true);
                                }, popupText));
                            popupDownload.Close();
                        });
                    }, true);
                }));
            }
        }

        /// <summary>
        /// Downloads the given bundles one after another, in the dictionary's key order; the size
        /// values are not used here.
        /// </summary>
        private IEnumerator AssetsDownloader(string address, Dictionary<string, long> assetsToDownload,
            Action<UnityWebRequest> whileLoadAction, Action<bool> isDone, TextMeshProUGUI popupText = null)
        {
            Debug.Log("Start Download " + assetsToDownload.Count);

            for (int i = 0; i < assetsToDownload.Count; i++)
            {
                // Key i of the dictionary picks the i-th bundle; the keys are rebuilt as a list on
                // each pass.
                string asset = assetsToDownload.Keys.ToList()[i];
                // Passing the manifest hash stores the download in the cache under that version,
                // so the next launch finds it through IsVersionCached.
                var request = UnityWebRequestAssetBundle.GetAssetBundle(address + asset,
                    Manifest.GetAssetBundleHash(asset), 0u);
                request.chunkedTransfer = true;
                if (popupText != null)
                    popupText.text = "Downloading " + (i + 1) + " package of " + assetsToDownload.Count;
                request.SendWebRequest();
                // While the request runs, whileLoadAction receives it about every 0.1 seconds so
                // callers can show progress; a fast download may finish before the first call.
                while (!request.isDone)
                {
                    whileLoadAction.Invoke(request);
                    yield return new WaitForSeconds(0.1f);
                }

                // A failed bundle stops the load and offers a reconnect, as a failed manifest does;
                // isDone is not reported with art missing.
                if (request.error != null)
                {
                    Debug.Log("www.error " + request.error);
                    foreach (var popupLoading in FindObjectsOfType<PopupLoading>())
                    {
                        popupLoading.Close();
                    }

                    GameController.Instance.scene.OpenPopup<PopupOneButton>("PopUpOneButton", popup =>
                    {
                        popup.Message.text = "Cannot connect to server... Please try reconnect.";
                        popup.buttonText.text = "Reconnect";
                        popup.button.onClickEvent.RemoveAllListeners();
                        popup.button.onClickEvent.AddListener(delegate
                        {
                            SceneManager.LoadScene("Loading");
                            popup.Close();
                        });
                    }, true);
                    yield break;
                }
                else
                {
                    AssetBundle assetBundle = DownloadHandlerAssetBundle.GetContent(request);
                    Debug.Log(assetBundle.name + " Asset is Loaded");
                    GameController.Instance.graphics.AllGraphicAssets.Add(assetBundle);
                    // Same cleanup as for cached bundles: older cached versions of the
                    // just-downloaded bundle are removed.
                    Caching.ClearOtherCachedVersions(asset, Manifest.GetAssetBundleHash(asset));
                }
            }

            // Reached only when every bundle downloaded without error.
            isDone(true);
        }

        /// <summary>
        /// Finds the card's own bundle, or the "_base" card bundle, and loads the sprite and
        /// material named after the card. A missing material becomes a new material using the
        /// "Sprites/Default" shader.
        /// </summary>
        public Tuple<Sprite, Material> GetCardImage(string cardGraphicName)
        {
            try
            {
                // Bundles are matched by their loaded name, which is the prefix plus the graphic
                // name, so only bundles already loaded by the loaders can be found.
                var bundle = AssetBundle.GetAllLoadedAssetBundles().ToList()
                    .Find(x => x.name == cardsImagesBundle + cardGraphicName)
                             ?? AssetBundle.GetAllLoadedAssetBundles().ToList()
                                 .Find(x => x.name == cardsImagesBundle + "_base");
                // Execution continues after this log. With no bundle, the LoadAsset call below
                // throws, and the catch turns that into a null result.
                if (bundle == null)
                {
                    Debug.Log("Failed to load AssetBundle!");
                }

                Sprite cardImage = bundle.LoadAsset<Sprite>(cardGraphicName);
                Material cardImageMaterial = bundle.LoadAsset<Material>(cardGraphicName) ??
                                             new Material(Shader.Find("Sprites/Default"));

                return new Tuple<Sprite, Material>(cardImage, cardImageMaterial);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Same lookup as GetCardImage, but without the default-material fallback or the try/catch,
        /// so the material may be null and lookup errors reach the caller.
        /// </summary>
        public Tuple<Sprite, Material> GetCardImageUI(string cardGraphicName)
        {
            var bundle = AssetBundle.GetAllLoadedAssetBundles().ToList()
                             .Find(x => x.name == cardsImagesBundle + cardGraphicName)
                         ?? AssetBundle.GetAllLoadedAssetBundles().ToList()
                             .Find(x => x.name == cardsImagesBundle + "_base");
            if (bundle == null)
            {
                Debug.Log("Failed to load AssetBundle!");
            }

            Sprite cardImage = bundle.LoadAsset<Sprite>(cardGraphicName);
            Material cardImageMaterial = bundle.LoadAsset<Material>(cardGraphicName);

            return new Tuple<Sprite, Material>(cardImage, cardImageMaterial);
        }
        /// <summary>
        /// All summon graphics come from one bundle named "summons". The sprite and material are
        /// loaded by the same name, and any exception yields null.
        /// </summary>
        public Tuple<Sprite, Material> GetSummonImageUI(string graphicName)
        {
            try
            {
                var bundle = AssetBundle.GetAllLoadedAssetBundles().ToList()
                    .Find(x => x.name == "summons");
                if (bundle == null)
                {
                    Debug.Log("Failed to load AssetBundle!");
                }

                Sprite summonImage = bundle.LoadAsset<Sprite>(graphicName);
                Material summonImageMaterial = bundle.LoadAsset<Material>(graphicName);

                return new Tuple<Sprite, Material>(summonImage, summonImageMaterial);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Looks up backgrounds like card images. A missing sprite is replaced by the sprite named
        /// "503" from the same bundle, and a missing material by a "Sprites/Default" material.
        /// </summary>
        public Tuple<Sprite, Material> GetBackGroundImage(string backGraphicName)
        {
            var bundle =
                AssetBundle.GetAllLoadedAssetBundles().ToList()
                    .Find(x => x.name == backgroundsBundle + backGraphicName)
                ?? AssetBundle.GetAllLoadedAssetBundles().ToList()
                    .Find(x => x.name == backgroundsBundle + "_base");
            if (bundle == null)
            {
                Debug.Log("Failed to load AssetBundle!");
            }

            Sprite backImage = bundle.LoadAsset<Sprite>(backGraphicName);
            if (backImage == null)
                backImage = bundle.LoadAsset<Sprite>("503");
            Material backImageMaterial = bundle.LoadAsset<Material>(backGraphicName) ??
                                         new Material(Shader.Find("Sprites/Default"));

            return new Tuple<Sprite, Material>(backImage, backImageMaterial);
        }

        /// <summary>
        /// Icons come from the card's own bundle, not a separate icon bundle, under the asset name
        /// card name + "_icon". For card "x", this is asset "x_icon" in bundle
        /// "cardsgraphic/cards/x".
        /// </summary>
        public Tuple<Sprite, Material> GetCardIcon(string cardGraphicName)
        {
            var bundle =
                AssetBundle.GetAllLoadedAssetBundles().ToList()
                    .Find(x => x.name == cardsImagesBundle + cardGraphicName)
                ?? AssetBundle.GetAllLoadedAssetBundles().ToList()
                    .Find(x => x.name == cardsImagesBundle + "_base");
            if (bundle == null)
            {
                Debug.Log("Failed to load AssetBundle!");
            }

            // If the icon sprite is missing, "hoa_icon" is tried in the same bundle, so the log
            // below fires only when both are absent.
            var cardIcon = bundle.LoadAsset<Sprite>(cardGraphicName + "_icon") ??
                           bundle.LoadAsset<Sprite>("hoa_icon");
            if (cardIcon == null)
            {
                Debug.Log("CannotLoad Sprite from bunlk " + cardsImagesBundle + " Spitename " +
                          cardGraphicName + "_icon");
            }

            // The material has no fallback and may be null.
            Material cardIconMaterial = bundle.LoadAsset<Material>(cardGraphicName + "_icon");

            return new Tuple<Sprite, Material>(cardIcon, cardIconMaterial);
        }

        /// <summary>
        /// Items share one bundle; if it is missing, the "_base" card bundle is searched instead, and
        /// with neither loaded there is no icon.
        /// </summary>
        public Tuple<Sprite, Material> GetItemIconUI(string ItemGraphicName)
        {
            var bundle =
                AssetBundle.GetAllLoadedAssetBundles().ToList().Find(x => x.name == itemBundle)
                ?? AssetBundle.GetAllLoadedAssetBundles().ToList()
                    .Find(x => x.name == cardsImagesBundle + "_base");
            if (bundle == null)
            {
                Debug.Log("Failed to load AssetBundle!");
                return null;
            }

            // The fallback icon is "hoa_icon" from whichever bundle was found, item or "_base".
            Sprite itemIcon = bundle.LoadAsset<Sprite>(ItemGraphicName);
            if (itemIcon == null)
                itemIcon = bundle.LoadAsset<Sprite>("hoa_icon");

            Material itemIconMaterial = bundle.LoadAsset<Material>(ItemGraphicName);

            return new Tuple<Sprite, Material>(itemIcon, itemIconMaterial);
        }

        /// <summary>
        /// Combines a prefab from the shared boss-prefab bundle with a sprite and material from the
        /// boss's own image bundle. Any exception, including a missing bundle, is logged and
        /// returns null.
        /// </summary>
        public Tuple<GameObject, Sprite, Material> GetBossFull(string bossGraphicPart)
        {
            try
            {
                var bundlePrefabs =
                    AssetBundle.GetAllLoadedAssetBundles().ToList()
                        .Find(x => x.name == bossesPrefabsBundle);
                if (bundlePrefabs == null)
                {
                    Debug.Log("Failed to load AssetBundle!");
                }

                var bundleSprite =
                    AssetBundle.GetAllLoadedAssetBundles().ToList()
                        .Find(x => x.name == bossesImagesBundle + bossGraphicPart)
                    ?? AssetBundle.GetAllLoadedAssetBundles().ToList()
                        .Find(x => x.name == bossesImagesBundle + "egill");
                if (bundleSprite == null)
                {
                    Debug.Log("Failed to load AssetBundle!");
                }

                // A missing prefab falls back to the generic "bossprefab" asset in the same
                // bundle.
                GameObject bossPrefab = bundlePrefabs.LoadAsset<GameObject>(bossGraphicPart);
                if (bossPrefab == null)
                    bossPrefab = bundlePrefabs.LoadAsset<GameObject>("bossprefab");

                // The sprite falls back to "egill", and the material to a new "Sprites/Default"
                // material.
                Sprite bossSprite = bundleSprite.LoadAsset<Sprite>(bossGraphicPart) ??
                                    bundleSprite.LoadAsset<Sprite>("egill");
                Material bossMaterial = bundleSprite.LoadAsset<Material>(bossGraphicPart) ??
                                             new Material(Shader.Find("Sprites/Default"));


                return new Tuple<GameObject, Sprite, Material>(bossPrefab, bossSprite, bossMaterial);
            }
            catch
            {
                Debug.Log("BossPREFAB NOT FInded!" + bossesImagesBundle + "/" + bossGraphicPart);
                return null;
            }
        }

        /// <summary>
        /// Loads the "Comics" prefab and its localisation text from the "comics" bundle, and lists
        /// every loaded bundle in the log first.
        /// </summary>
        public Tuple<GameObject, TextAsset> GetComics()
        {
            try
            {
                foreach (var loadedAssetBundle in AssetBundle.GetAllLoadedAssetBundles())
                {
                    Debug.Log(loadedAssetBundle.name);
                }

                var bundle = AssetBundle.GetAllLoadedAssetBundles().ToList()
                    .Find(x => x.name == "comics");
                if (bundle == null)
                {
                    Debug.Log("Failed to load AssetBundle!");
                }

                GameObject comicsPrefab = bundle.LoadAsset<GameObject>("Comics");
                // The text asset is tried as "localisation.json" and then as "localisation". A
                // null result is returned together with the prefab, not treated as an error.
                var textAsset = bundle.LoadAsset<TextAsset>("localisation.json") ??
                                bundle.LoadAsset<TextAsset>("localisation");

                if (textAsset == null)
                {
                    Debug.Log("Failed to load JSON!");
                }
                else
                    Debug.Log("JSON is OK");

                return new Tuple<GameObject, TextAsset>(comicsPrefab, textAsset);
            }
            catch
            {
                return null;
            }
        }
    }
}
