/*
 * Runs the scene for one location of a region, where the player searches for cards and rewards.
 * Start first calls UpdateCurrentLocationInfo, which restores the region and location IDs from
 * PlayerPrefs and sets world and Location. It then builds the background, the step progress bar,
 * one icon per location card, and the next-location, offer and boss buttons. OnSearchButtonClick
 * loops a background animation while the request is in flight. ResponseHandler then updates
 * progress, marks found cards through the FindedCards map and spawns jumping reward prefabs. When
 * the steps reach the total, it refreshes regions and rebinds the buttons. OnDestroy removes the
 * listeners that Start and UpdateCurrentLocationInfo add to long-lived player events.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using CCGKit;
using System.Linq;
using TMPro;
using DG.Tweening;
using CCGKit.Shop;

namespace CCGKit
{
    // Controls the scene that shows the locations of a world where players can search for new cards.
    public class SearchScene : BaseScene
    {
        /// <summary>
        /// Region picked from Player.Instance.AvailableRegions by ID in UpdateCurrentLocationInfo;
        /// AfterBuyBooster reads and changes its Offers list.
        /// </summary>
        public Region world;
        /// <summary>
        /// Location picked from world.Locations by ID; its Cards, step counts, name and background
        /// drive the whole scene.
        /// </summary>
        public Location Location;
        public GameObject Background;
        public IndicatingBar ProgressBar;
        public TextMeshProUGUI LocName;
        public GameObject RewardPrefab;
        public HorizontalLayoutGroup cardsBar;
        public GameObject CardIconPrefab;
        public Button NextLocation;
        public Button OfferButton;
        public Button BossesButton;
        /// <summary>
        /// Maps each location card object to the icon Image created for it in Start, so a search
        /// answer can swap in the artwork once that card is obtained.
        /// </summary>
        private Dictionary<RegionCard, Image> FindedCards = new Dictionary<RegionCard, Image>();

        private int regionID;
        private int locationID;
        /// <summary>
        /// Captured in Start, after layout, so the search jump animation both targets and returns
        /// to the original background position.
        /// </summary>
        private Vector3 BackStartPosition;
        public Transform RewardStartPosition;
        /// <summary>
        /// Set to false when a search is sent and to true once its answer callback has run;
        /// BackgroundSequense checks it.
        /// </summary>
        private bool answerRecieved;

        void Start()
        {
            CheckChat();
            // Must run before the lines below, because they read Location and world, which it
            // assigns.
            UpdateCurrentLocationInfo();
            ProgressBar.CreateStat("Steps", Location.PlayerSteps, 0, Location.TotalSteps, false);
            ProgressBar.PopulateWithInfo();
            //configure Background image
            var backGroundInfo = GameController.Instance.graphics.GetBackGroundImage(Location.BackImageName);
            // GetBackGroundImage yields a sprite and material pair or null; on null the background
            // keeps the prefab's image and only a log line is written.
            if (backGroundInfo == null)
            {
                Debug.Log("Failed to load AssetBundle!");
            }
            else
            {
                Background.GetComponent<Image>().sprite = backGroundInfo.Item1;
                Background.GetComponent<Image>().material = backGroundInfo.Item2;
            }
            //configure name of Location
            LocName.text = Location.Name;
            //configure Panel of found cards
            foreach (var card in Location.Cards)
            {
                // Each new icon is moved to the front with SetAsFirstSibling, so icons show in
                // reverse list order: cards A, B, C appear as C, B, A.
                var newIconGO = Instantiate(CardIconPrefab);
                newIconGO.transform.SetParent(cardsBar.transform, false);
                newIconGO.transform.localScale = new Vector3(1.4f, 1.4f);
                var newIcon = newIconGO.GetComponent<RoundIconUI>().icon;
                FindedCards.Add(card, newIcon);
                newIconGO.transform.SetAsFirstSibling();
                // Only cards already obtained get their real artwork here; the rest keep the
                // prefab's default icon until a search finds them.
                if (newIcon != null && card.Obtained)
                {
                    var cardType = Player.Instance.config.cardTypes.Find(x => x.CardTypeId == card.TypeID);
                    if (cardType != null)
                    {
                        var graphicResult = GameController.Instance.graphics.GetCardIcon(cardType.GraphicPartName);

                        if (graphicResult != null)
                        {
                            newIcon.sprite = graphicResult.Item1;
                            newIcon.material = graphicResult.Item2;
                        }
                    }
                }
            }
            //check if we can go to another location or if we should fight a boss
            NextLocation.onClick.AddListener(() => { });
            // Shown only once the player's steps reach the location total; its click action was
            // already bound in UpdateCurrentLocationInfo.
            NextLocation.gameObject.SetActive(Location.PlayerSteps >= Location.TotalSteps);

            BackStartPosition = Background.transform.position;
            //Hide Bosses Button if locatin has not any boss
            CheckBosses();

            // Re-evaluates the boss button whenever the player's boss list changes; OnDestroy
            // unsubscribes it.
            Player.Instance.AvailableBossesChanged.AddListener(CheckBosses);
        }
        public void CheckBosses()
        {
            // A boss counts only when it is Available and its timer has time left; the click
            // handler applies the same filter again, so the popup lists the bosses as they stand
            // when clicked.
            bool hasAvailableBosses = Player.Instance.AvailableBosses.FindAll(x => x.Available && x.Timer.TimeRemain > 0).Count > 0;
            // Clearing before adding keeps a single click handler, even though
            // AvailableBossesChanged can call this method many times.
            BossesButton.onClick.RemoveAllListeners();
            BossesButton.onClick.AddListener(() => {
                OpenPopup<PopupAvailableBosses>("PopupAvailableBosses", (popup) =>
                {
                    popup.PopulateWithInfo(Player.Instance.AvailableBosses.FindAll(x => x.Available && x.Timer.TimeRemain > 0));
                }, true);
            });
            BossesButton.gameObject.SetActive(hasAvailableBosses);
        }
        private void UpdateCurrentLocationInfo()
        {
            // GetInt returns 0 for a missing key; the stored pair is checked with
            // IsLocationAvailable and replaced by the player's furthest available location when it
            // fails.
            regionID = PlayerPrefs.GetInt("LastRegionID");
            locationID = PlayerPrefs.GetInt("LastLocationID");
            if (!Player.Instance.IsLocationAvailable(regionID, locationID))
            {
                Debug.Log("Wrong Location was Saved find new!");
                var result = Player.Instance.GetMaxAvailableLocation();
                regionID = result.Item1;
                locationID = result.Item2;
            }

            // Records the chosen IDs for the worlds scene; the scroll flag is cleared here and set
            // again by OnBackButtonClick.
            GameController.Instance.WorldsData.NeededScrollToLastLocation = false;
            GameController.Instance.WorldsData.LastLocationId = locationID;
            GameController.Instance.WorldsData.LastWorldId = regionID;
            world = Player.Instance.AvailableRegions.Find(x => x.ID == regionID);
            Location = world.Locations.Find(x => x.ID == locationID);
            //Change next location button action
            if (world.Locations.Find(x => x.ID == locationID + 1) != null)
            {
                Debug.Log("Next Loacatio  OK!" + (locationID + 1) + world.ID);
                NextLocation.onClick.RemoveAllListeners();
                NextLocation.onClick.AddListener(() =>
                {
                    PlayerPrefs.SetInt("LastLocationID", locationID + 1);
                    SceneManager.LoadScene("SearchScene");
                });
            }
            else if (world.FinalBoss.Available)
            {
                Debug.Log("Boss OK!");
                NextLocation.onClick.RemoveAllListeners();
                NextLocation.onClick.AddListener(() => { OnBackButtonClick(); });
            }
            else { NextLocation.onClick.RemoveAllListeners(); }
            //configure Offer button
            var currentOffer = world.Offers.Find(x => x.BuyCount > 0 || x.IsInfinite);
            if (currentOffer != null)
            {
                // A non-premium offer is shown only when its purchaseID is listed in the config's
                // inAppsList; otherwise the button is hidden and the return skips binding. Premium
                // offers skip this check.
                if (!currentOffer.ForPremium)
                    if (!Player.Instance.config.inAppsList.Contains(currentOffer.purchaseID))
                    {
                        //hide buutton
                        OfferButton.gameObject.SetActive(false);
                        return;
                    }
                //For premium show button always
                OfferButton.onClick.RemoveAllListeners();
                OfferButton.onClick.AddListener(() =>
                {
                    OpenPopup<PopupOfferInfo>("PopupOfferInfo", (info) =>
                    {
                        info.PopulateWithInfo(currentOffer);
                    }, true);
                });
                OfferButton.gameObject.SetActive(true);
                // Called each time an offer button is set up, and subscribed once; RemoveListener
                // in OnDestroy takes it away.
                Player.Instance.config.iapManager.OfferIsBought.RemoveListener(AfterBuyBooster);
                Player.Instance.config.iapManager.OfferIsBought.AddListener(AfterBuyBooster);
                // Returning here keeps the final hide below for the case where no offer matched.
                return;
            }
            OfferButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// Detaches from the two player-owned events, so they stop calling into this scene once it
        /// is destroyed.
        /// </summary>
        void OnDestroy()
        {
            Player.Instance.config.iapManager.OfferIsBought.RemoveListener(AfterBuyBooster);
            Player.Instance.AvailableBossesChanged.RemoveListener(CheckBosses);
        }
        public void OnSearchButtonClick()
        {
            SearchRequestData newData = new SearchRequestData();
            newData.regionID = world.ID;
            newData.locationID = Location.ID;
            answerRecieved = false;
            // Background animation: a 0.8 s jump, a 0.4 s grow by 0.3 at time 0, a 0.2 s shrink
            // back at 1.0 s, then a 0.2 s move appended at 1.2 s, for 1.4 s in all.
            var sequence = DOTween.Sequence();
            var stand = Background.transform.localScale;
            var to = stand + new Vector3(0.3f, 0.3f, 1);
            sequence.Append(Background.transform.DOJump(BackStartPosition, -1f, 1, 0.8f));
            sequence.Insert(0, Background.transform.DOScale(to, 0.4f));
            sequence.Insert(1, Background.transform.DOScale(stand, 0.2f));
            sequence.Append(Background.transform.DOMove(BackStartPosition, 0.2f));
            // Blocks the canvas while the search is pending, so the button cannot send a second
            // request.
            sequence.OnStart(() => { if (GetCanvasGroup().interactable) GetCanvasGroup().interactable = false; });
            // Restarting on complete loops the animation until the server answers.
            sequence.OnComplete(() => { sequence.Restart(); });
            sequence.Play();
            // The answer callback replaces OnComplete, so the running cycle finishes first, then
            // re-enables the canvas and kills the sequence instead of looping again.
            StartCoroutine(IOManager.Instance.SendRequest<SearchResponse>("api/SearchInLocation", newData, (answer) => { ResponseHandler(answer);
                sequence.OnComplete(() => { if(!GetCanvasGroup().interactable) GetCanvasGroup().interactable = true; sequence.Kill(); });
                answerRecieved = true;}));
        }

        public void OnHomeButtonClick()
        {
            SceneManager.LoadScene("City");
        }

        public void OnBackButtonClick()
        {
            // The regions refresh request and the async scene load start together; the load does
            // not wait for the refresh callback.
            GameController.Instance.WorldsData.NeededScrollToLastLocation = true;
            IOManager.Instance.SendNewRequest<ShowRegionsResponse>("/api/ShowRegions",
                new SimpleData(), data => {
                    Player.Instance.UpdateAvailebleRegions(data.Regions);
                });
            LoadSceneAsync("WorldsScene");
        }

        private void ResponseHandler(SearchResponse answer)
        {
            // Clears reward prefabs left from the previous search before spawning new ones.
            foreach (Transform child in RewardStartPosition)
            {
                Destroy(child.gameObject);
            }
            // Success arrives as a string and is compared with "true".
            if (answer.Success == "true")
            {
                var instantiatedObjects = new List<GameObject>();
                //change experience
                if (answer.Progress != null)
                {
                    // The server's step count becomes the bar stat's base value.
                    ProgressBar.stat.baseValue = answer.Progress.PlayerSteps;
                }
                ProgressBar.stat.AddModifier(new Modifier(0));
                //Add Reward Cards
                if (answer.ObtainedCards != null)
                {
                    foreach (var foundedCard in answer.ObtainedCards)
                    {
                        // The first location card of this type, or null when the location has
                        // none.
                        var founded = FindedCards.Keys.FirstOrDefault(x => x.TypeID == foundedCard.CardTypeID);
                        if (founded != null)
                        {
                            // Matching is by card type, taking the first location card of that
                            // type; cards already obtained are left as they are.
                            if (!founded.Obtained)
                            {
                                var cardType = Player.Instance.config.cardTypes.Find(x => x.CardTypeId == foundedCard.CardTypeID);
                                if (cardType != null)
                                {
                                    var graphicResult = GameController.Instance.graphics.GetCardIcon(cardType.GraphicPartName);
                                    if (graphicResult != null)
                                    {
                                        FindedCards[founded].sprite = graphicResult.Item1;
                                        FindedCards[founded].material = graphicResult.Item2;
                                    }
                                    // Obtained is set whenever the card type exists, even if no
                                    // icon graphic was found.
                                    founded.Obtained = true;
                                    // Location may have been replaced by UpdateCurrentLocationInfo
                                    // after a regions refresh, so the matching card in the current
                                    // list is marked too.
                                    var listFound = Location.Cards.Find(x => x.TypeID == foundedCard.CardTypeID);
                                    if (listFound != null)
                                    {
                                            if (!listFound.Obtained)
                                                listFound.Obtained = true;
                                    }
                                }
                            }
                        }
                    }
                }
                //Create Reward prefabs
                if (answer.LocationRewards != null)
                {
                    foreach (var reward in answer.LocationRewards)
                    {
                        if (reward != null)
                            if (reward.Type != "Card")
                            {
                                GameObject newPrefab = Instantiate(RewardPrefab);
                                newPrefab.GetComponent<JumpReward>().PopulateWithInfo(reward.Amount.baseValue.ToString(), reward.Type);
                                instantiatedObjects.Add(newPrefab);
                            }

                    }
                }
                //congifigure transosts and jump them
                for (int i = 0; i < instantiatedObjects.Count; i++)
                {
                    var reward = instantiatedObjects[i].transform;
                    reward.SetParent(RewardStartPosition.transform);
                    reward.localScale = new Vector3(0.5f, 0.5f, 0f);
                    reward.localPosition = new Vector3(0f, -400f, 0f);
                    var sequence = DOTween.Sequence();
                    float sequenceNumber = (i + 1);
                    float angle = ((180f / (instantiatedObjects.Count + 1)) * sequenceNumber) * Mathf.PI / 180f;
                    float x = Mathf.Cos(angle) * 500f;
                    Debug.Log("x = " + x);
                    Debug.Log("Rewards " + sequenceNumber + "Angel = 180 / " + (instantiatedObjects.Count+1) + " = " + angle + " cosinus = " + Mathf.Cos(angle));
                    float y = Mathf.Sin(angle) * 400f;
                    Debug.Log("Y = " + y);
                    sequence.Append(reward.DOLocalJump(new Vector3(x, y, 0f), 3f, 1, 0.5f));
                    // The scale runs for the jump time plus 0.5 s, which is 1.0 s, and the fade
                    // appended afterward runs from 1.0 s to 1.7 s.
                    sequence.Insert(0, reward.DOScale(new Vector3(1.5f, 1.5f, 1), sequence.Duration() + 0.5f));
                    sequence.Append(reward.GetComponent<CanvasGroup>().DOFade(0, 0.7f));
                }
            }
            // If Progress is null, both sides are null, and a lifted <= on nulls is false, so this
            // runs only with progress present and steps reaching the count.
            if (answer.Progress?.StepCount <= answer.Progress?.PlayerSteps)
            {
                // The button is shown at once, before the refresh returns; the callback then
                // reruns UpdateCurrentLocationInfo so the button's action matches the new region
                // data.
                if (!NextLocation.gameObject.active)
                {
                    IOManager.Instance.SendNewRequest<ShowRegionsResponse>("/api/ShowRegions",
                    new SimpleData(), data => {
                        Player.Instance.UpdateAvailebleRegions(data.Regions);
                        UpdateCurrentLocationInfo();
                        Debug.Log("Loaded " + Player.Instance.AvailableRegions.Count);
                    });
                    NextLocation.gameObject.SetActive(true);
                                              
                }
            }
        }

        /// <summary>
        /// Handles the older response, whose numbers arrive as strings and go through int.Parse,
        /// which throws FormatException on non-numeric text.
        /// </summary>
        public void ResponceOldHandler(OldSearchResponse answer)
        {
            // Removes every JumpReward under the canvas, not only those from one parent.
            foreach (var reward in canvas.transform.GetComponentsInChildren<JumpReward>())
            {
                Destroy(reward.gameObject);
            }
            if (answer.Success == "true")
            {
                var instantiatedObjects = new List<GameObject>();
                // The modifier adds the step difference before Location.PlayerSteps is updated.
                // For example, 5 stored and "7" received give Modifier(2), and then PlayerSteps
                // becomes 7.
                ProgressBar.stat.AddModifier(new Modifier((int.Parse(answer.Progress) - Location.PlayerSteps)));
                Location.PlayerSteps = int.Parse(answer.Progress);
                if (answer.BaseExperience != null)
                {
                    //change experience
                    Player.Instance.namedStats["EXPERIENCE"]?.AddModifier(new Modifier(int.Parse(answer.BaseExperience)));
                    GameObject NewText = Instantiate(RewardPrefab);
                    NewText.GetComponent<JumpReward>().PopulateWithInfo(answer.BaseExperience, "Exp");
                    instantiatedObjects.Add(NewText);
                }
                //add reward money
                if (answer.BaseMoney != null)
                {
                    Player.Instance.namedResources["Money"]?.namedStats["Amount"].AddModifier(new Modifier(int.Parse(answer.BaseMoney)));
                    GameObject NewText = Instantiate(RewardPrefab);
                    NewText.GetComponent<JumpReward>().PopulateWithInfo(answer.BaseMoney, "Money");
                    instantiatedObjects.Add(NewText);
                }
                //Add Reward
                if (answer.Reward != null)
                {
                    if(answer.Reward.Type != "Card")
                    {
                        GameObject newPrefab = Instantiate(RewardPrefab);
                        newPrefab.GetComponent<JumpReward>().PopulateWithInfo(answer.Reward.Count, answer.Reward.Type);
                        instantiatedObjects.Add(newPrefab);
                    }
                    else
                    {
                        // A card reward opens a queued popup with the card; it closes on the card
                        // view event or on a Button added to popup.button at runtime.
                        OpenPopupUsingQue<PopupFindCard>("PopupFindCard", (popup) =>
                        {
                            popup.card = new RuntimeCard(Player.Instance.config.cardTypes.Find(x => x.CardTypeId == int.Parse(answer.Reward.CardTypeID)));
                            popup.LoadCardInfo(popup.card);
                            popup.CardGO._cardViewEvent.AddListener((RuntimeCard card) =>
                            {
                                popup.Close();
                            });
                            popup.button.AddComponent<Button>().onClick.AddListener(() => { popup.Close(); });
                        }, true);
                        //Try to mark founded card
                        var tryFinded = FindedCards.Keys.FirstOrDefault(x => x.TypeID == int.Parse(answer.Reward.CardTypeID));
                        if (tryFinded != null)
                        {
                            if (!tryFinded.Obtained)
                            {
                                //get Card Type
                                var cardType = Player.Instance.config.cardTypes.Find(x => x.CardTypeId == int.Parse(answer.Reward.CardTypeID));
                                if (cardType != null)
                                {
                                    //find Icon
                                    var graphicResult = GameController.Instance.graphics.GetCardIcon(cardType.GraphicPartName);
                                    if (graphicResult != null)
                                    {
                                        FindedCards[tryFinded].sprite = graphicResult.Item1;
                                        FindedCards[tryFinded].material = graphicResult.Item2;
                                    }
                                    tryFinded.Obtained = true;
                                    var listFound = Location.Cards.Find(x => x.TypeID == int.Parse(answer.Reward.CardTypeID));
                                    if (listFound != null)
                                    {
                                        if (!listFound.Obtained)
                                            listFound.Obtained = true;
                                    }
                                }
                            }
                        }
                    }
                }
                //congifigure transosts and jump them
                for(int i = 0; i < instantiatedObjects.Count; i++)
                {
                    var reward = instantiatedObjects[i].transform;
                    reward.SetParent(canvas.transform);
                    reward.localScale = new Vector3(0.5f, 0.5f, 0f);
                    reward.localPosition = new Vector3(0f, -400f, 0f);
                    var sequence = DOTween.Sequence();
                    if(i == 0)
                    {
                        sequence.Append(reward.DOLocalJump(new Vector3(-350f, -200f, 0f), 100f, 1, 0.5f));
                    }
                    else if(i == 1)
                    {
                        sequence.Append(reward.DOLocalJump(new Vector3(350f, -200f, 0f), 100f, 1, 0.5f));
                    }
                    else
                    {
                        sequence.Append(reward.DOLocalJump(new Vector2(0f, 0f), 3f, 1, 0.5f));
                    }
                    sequence.Insert(0, reward.DOScale(new Vector3(1.5f, 1.5f, 1), sequence.Duration() + 0.5f));
                    sequence.Append(reward.GetComponent<CanvasGroup>().DOFade(0, 0.7f));
                }
                // After a successful search that names a defender or boss, one open Popup is
                // closed and a battle is prepared with the default army; a defender takes
                // precedence over a boss.
                if (answer.Defender != null || answer.Boss != null)
                {
                    var popup = FindObjectOfType<Popup>();
                    //close popup
                    if (popup)
                    {
                        popup.Close();
                    }
                    BattleRequest request = new BattleRequest();
                    request.armyIndex = Player.Instance.defaultArmy.armyId;
                    //get ID of Defender or Boss To attack
                    if(answer.Defender != null)
                    {
                        request.enemyID = int.Parse(answer.Defender);
                        request.enemyType = "D";
                    }
                    else if(answer.Boss != null)
                    {
                        request.enemyID = int.Parse(answer.Boss);
                        request.enemyType = "B";
                    }
                    GameController.Instance.BattleStarter.PrepareBattle(request);
                }
            }
            else
            {
                // On failure, only LOCATION_PROTECTED with a defender ID starts a battle.
                if (answer.ErrorCode == "LOCATION_PROTECTED" && answer.Defender != null)
                {
                    BattleRequest request = new BattleRequest();
                    request.armyIndex = Player.Instance.defaultArmy.armyId;
                    request.enemyID = int.Parse(answer.Defender);
                    request.enemyType = "D";

                    GameController.Instance.BattleStarter.PrepareBattle(request);
                }
            }
            // Progress and TotalStepsInLocation are compared as strings, so the button unlocks
            // only on exact text equality.
            if (answer.Progress == answer.TotalStepsInLocation && answer.Progress != null)
            {
                if (!NextLocation.gameObject.active)
                {
                    IOManager.Instance.SendNewRequest<ShowRegionsResponse>("/api/ShowRegions",
                    new SimpleData(), data => {
                        Player.Instance.UpdateAvailebleRegions(data.Regions);
                        UpdateCurrentLocationInfo();
                        Debug.Log("Loaded " + Player.Instance.AvailableRegions.Count);
                    });
                    NextLocation.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Runs on OfferIsBought with the bought lot's ID and updates only offers of the current
        /// world. A finite lot loses one purchase and is removed when it falls below 1; for
        /// example, BuyCount 1 goes to 0 and the lot is dropped. The button then shows the next
        /// matching offer without the inAppsList check.
        /// </summary>
        public void AfterBuyBooster(int lotID)
        {
            var boughtLot = world.Offers.Find(x => x.OfferID == lotID);
            // Lots not found in this world, and infinite ones, leave the offers unchanged.
            if (boughtLot == null || boughtLot.IsInfinite)
            {
                return;
            }
            boughtLot.BuyCount -= 1;
            if(boughtLot.BuyCount < 1)
            {
                world.Offers.Remove(boughtLot);
            }
            if (world.Offers.Count > 0)
            {
                var currentOffer = world.Offers.Find(x => x.BuyCount > 0 || x.IsInfinite);
                if (currentOffer != null)
                {
                    Debug.Log("WE HAVE AN OFFER");
                    OfferButton.onClick.RemoveAllListeners();
                    OfferButton.onClick.AddListener(() =>
                    {
                        OpenPopup<PopupOfferInfo>("PopupOfferInfo", (info) =>
                        {
                            info.PopulateWithInfo(currentOffer);
                        }, true);
                    });
                    OfferButton.gameObject.SetActive(true);
                }
                else
                    OfferButton.gameObject.SetActive(false);
            }
            else
                OfferButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// Builds the same 1.4 s background animation; before an answer it restarts it and waits
        /// one duration, and after an answer Kill(true) completes it at once.
        /// </summary>
        public IEnumerator BackgroundSequense()
        {
            var sequence = DOTween.Sequence();
            var stand = Background.transform.localScale;
            var to = stand + new Vector3(0.3f, 0.3f, 1);
            sequence.Append(Background.transform.DOJump(BackStartPosition, -1f, 1, 0.8f));
            sequence.Insert(0, Background.transform.DOScale(to, 0.4f));
            sequence.Insert(1, Background.transform.DOScale(stand, 0.2f));
            sequence.Append(Background.transform.DOMove(BackStartPosition, 0.2f));
            if (!answerRecieved)
            {
                sequence.Restart();
                Debug.Log("Courutine waiting" + sequence.Duration());
                yield return new WaitForSeconds(sequence.Duration());
            }
            else
                sequence.Kill(true);
        }
    }
}
