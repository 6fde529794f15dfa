/*
 * Runs the barracks army screen, which has an overview tab showing one army's squads in fixed
 * holders and an edit tab where reserve cards move into and out of one squad's slots. OnEnable
 * loads the player's default army, and a squad panel's button calls SwitchTabState to start
 * editing that squad. While editing, currentArmy, currentSquadIndex and the squadMembers icon list
 * are shared state: clicks and drags change the army data, the squad's wasUpdated event lays the
 * slots out again, and switching squads or going back first sends the squad to the server. The
 * clear methods destroy the built UI before each rebuild so panels and icons don't pile up.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CCGKit.GUI;
using UnityEngine.Events;
using System;
using CCGKit.Priririo_Main.Scripts.GUI;

namespace CCGKit
{
    public class ArmyManager : MonoBehaviour
    {

        /// <summary>
        /// Found in OnEnable; used to open and close popups, and handed to every squad panel this
        /// class builds.
        /// </summary>
        [HideInInspector]
        public BarracksScene scene;

        public GameObject CardPrefab;
        public GameObject CardIconPrefab;
        public GameObject SquadPanelPrefab;
        public GameObject Overview;
        public GameObject EditSquad;
        public Button SaveSquadButton;
        public GameObject CardsScrollView;

        /// <summary>
        /// Holders for squad panels, one per squad position; their count caps how many squads the
        /// overview shows, and the first holder past the army's squads gets the "Add Squad" panel.
        /// </summary>
        public List<GameObject> Squads;
        /// <summary>
        /// Slots of the squad being edited; slot i holds member i, the slot after the last member
        /// is the one activated for a new card, and a selected slot makes a reserve click add the
        /// card instead of showing info.
        /// </summary>
        public List<SlotContainer> saveSlots;

        public SwitchBar squadSwitcher;
        public SwitchBar playerArmiesSwitchBar;

        public TextMeshProUGUI attackText;
        public TextMeshProUGUI healthText;

        public GameObject AbilityIconPrefab;
        public GameObject AbilitiesPanel;
        public IndicatingBar ManaCostIndicator;

        public enum TabState { Reserv, Overview }

        /// <summary>
        /// Assigned from Player.Instance.Armies and written back there after a successful sync or
        /// swap.
        /// </summary>
        Army currentArmy;
        int currentArmyIndex;
        /// <summary>
        /// Index into currentArmy.armySquads of the squad shown in the edit tab; UpdateSlotsState
        /// and the card reorder listener read it when they run.
        /// </summary>
        int currentSquadIndex;
        /// <summary>
        /// Icons of the edited squad in slot order; UpdateSlotsState reorders this list to match
        /// the squad's member order.
        /// </summary>
        List<CardIconUI> squadMembers;

        Stat attackStat;
        Stat healthStat;

        /// <summary>
        /// Read from config in OnEnable; AddCardToSquad refuses a card once squadMembers holds this
        /// many.
        /// </summary>
        int squadSize;

        public TabState currentTabState;


        /// <summary>
        /// Clears everything first so a re-enabled screen starts from the overview of the default
        /// army, then builds panels, the mana indicator and the army buttons.
        /// </summary>
        void OnEnable()
        {
            Debug.Log("Start Army");
            scene = FindObjectOfType<BarracksScene>();
            playerArmiesSwitchBar.ClearBar();
            squadSwitcher.ClearBar();
            ClearScrollView();
            ClearArmyInfo();
            Overview.SetActive(true);
            EditSquad.SetActive(false);
            squadSize = Player.Instance.config.maxSizeOfSquad;

            // The default army's armyId is used directly as its index into Armies.
            currentArmyIndex = Player.Instance.defaultArmy.armyId;
            currentArmy = Player.Instance.Armies[currentArmyIndex];
            Debug.Log("Player default army " + currentArmyIndex);

            PopulateWithArmyInfo(currentArmy);

            ManaCostIndicator.gameObject.SetActive(true);
            ManaCostIndicator.stat = currentArmy.ManaCostStat;
            ManaCostIndicator.PopulateWithInfo();

            ActivateArmiesButtons();
        }

        /// <summary>
        /// Builds one switch button per army slot up to MaxArmies, labelled from one. Example:
        /// MaxArmies 4 and ArmiesAmount 2 give working buttons "1" and "2", while "3" and "4" get
        /// the true flag and an event with no listener.
        /// </summary>
        public void ActivateArmiesButtons()
        {
            for (int i = 0; i < Player.Instance.MaxArmies; i++)
            {
                // Copied so each listener captures its own index; the for loop's i would be
                // MaxArmies by the time a button is clicked.
                int index = i;
                if (index < Player.Instance.ArmiesAmount)
                {
                    Army thatArmy = Player.Instance.Armies[index];
                    UnityEvent newEvent = new UnityEvent();
                    // A click clears the squad panels, switches the current army, refreshes the
                    // mana indicator, rebuilds the panels and highlights the button.
                    newEvent.AddListener(() =>
                    {
                        ClearArmyInfo();
                        currentArmy = Player.Instance.Armies[index];
                        ManaCostIndicator.gameObject.SetActive(true);
                        ManaCostIndicator.stat = currentArmy.ManaCostStat;
                        ManaCostIndicator.PopulateWithInfo();
                        currentArmyIndex = index;
                        PopulateWithArmyInfo(currentArmy);

                        playerArmiesSwitchBar.SetActiveIndex(index);

                        // Only an army with at least one non-empty squad becomes the default; an
                        // army with no squads or a null squad list stays shown but the default
                        // doesn't change.
                        if (currentArmy.armySquads?.Find(x => x.squadMembers.Count > 0) != null)
                        {
                            Player.Instance.SetDefaultArmy(currentArmyIndex);
                        }

                    });

                    playerArmiesSwitchBar.AddButton("" + (i + 1), false, newEvent);

                    // Highlights the button of the army shown; only existing armies can be
                    // highlighted.
                    if (i == currentArmyIndex)
                    {
                        playerArmiesSwitchBar.SetActive(playerArmiesSwitchBar.buttons[i]);
                    }
                }
                else
                {
                    UnityEvent newEvent = new UnityEvent();
                    playerArmiesSwitchBar.AddButton("" + (i + 1), true, newEvent);
                }
            }

        }

        /// <summary>
        /// Puts one panel per squad into the matching holder and skips squads beyond the holders.
        /// Example: 5 holders and 3 squads give panels in holders 0 to 2 and an "Add Squad" panel
        /// in holder 3; with 5 squads there is no add panel.
        /// </summary>
        public void PopulateWithArmyInfo(Army army)
        {
            // Populate with info
            for (int i = 0; i < army.armySquads.Count; i++)
            {
                if (i < Squads.Count)
                {
                    RuntimeSquad runtimeSquad = army.armySquads[i];
                    GameObject panelIcon = Instantiate(SquadPanelPrefab);
                    panelIcon.AddComponent<CanvasGroup>();
                    ArmySquadUI panelSquad = panelIcon.GetComponent<ArmySquadUI>();
                    panelSquad.PopulateWithSquadInfo(runtimeSquad, false);
                    panelSquad.scene = scene;
                    panelSquad.transform.SetParent(Squads[i].transform);
                    panelSquad.GetComponent<RectTransform>().localPosition = new Vector2(0f, 0f);

                    // The click reads the squad number from the panel when it fires and opens the
                    // edit tab on that squad.
                    Button squadButton = panelSquad.ChangeButton.gameObject.AddComponent<Button>();
                    squadButton.onClick.AddListener(() => {
                        SwitchTabState(TabState.Reserv, panelSquad.GetComponent<ArmySquadUI>().squad.squadNumber);
                    });

                    panelSquad.transform.localScale = new Vector3(1f, 1f, 1f);
                    // Dragging a panel to another position reports (from, to), which MoveSquad
                    // sends to the server.
                    panelSquad.SquadChangePosition.AddListener(MoveSquad);
                }
            }

            if (army.armySquads.Count < Squads.Count)
            {
                // Add Button to add new squad
                GameObject addIcon = Instantiate(SquadPanelPrefab);
                ArmySquadUI panelSquad = addIcon.GetComponent<ArmySquadUI>();
                // Numbered with the current squad count, so it is the next position, and the
                // holder is chosen by that number.
                RuntimeSquad newEmptySquad = new RuntimeSquad(army.armySquads.Count);
                panelSquad.ChangeButton.GetComponentInChildren<TextMeshProUGUI>().text = "Add Squad";
                panelSquad.PopulateWithSquadInfo(newEmptySquad, true);
                panelSquad.scene = scene;
                panelSquad.transform.SetParent(Squads[newEmptySquad.squadNumber].transform);
                panelSquad.GetComponent<RectTransform>().localPosition = new Vector2(0f, 0f);

                Button squadButton = panelSquad.ChangeButton.gameObject.AddComponent<Button>();
                squadButton.onClick.AddListener(() => {
                    // The empty squad joins the army only when this panel is clicked, right before
                    // the edit tab opens on it.
                    army.armySquads.Add(newEmptySquad);
                    SwitchTabState(TabState.Reserv, panelSquad.GetComponent<ArmySquadUI>().squad.squadNumber);
                });

                panelSquad.transform.localScale = new Vector3(1f, 1f, 1f);
                panelSquad.SquadChangePosition.AddListener(MoveSquad);
            }

        }

        /// <summary>
        /// Adds one icon per given card to the scroll view and marks the edit tab as the current
        /// state.
        /// </summary>
        public void LoadReservCards(List<RuntimeCard> Cards)
        {
            // Load Scroll View
            foreach (RuntimeCard card in Cards)
            {
                GameObject cardIcon = Instantiate(CardIconPrefab);
                cardIcon.transform.SetParent(CardsScrollView.transform);
                cardIcon.GetComponent<CardIconUI>().PopulateWithInfo(card);
                // Reserve icons can't be dragged; AddListnersToCard turns dragging on once an icon
                // joins the squad.
                cardIcon.GetComponent<CardIconUI>().AllowDragIt = false;
                cardIcon.transform.localScale = new Vector2(1.2f, 1.2f);

                Button cardButton = cardIcon.AddComponent<Button>();
                cardButton.onClick.AddListener(() =>
                {
                    // Find gives the first selected slot or null, and Unity's object-to-bool
                    // conversion turns that into the test.
                    if (saveSlots.Find(x => x.GetComponent<SlotContainer>().isSelected))
                    {
                        //Добавить в армию
                        AddCardToSquad(cardIcon);
                    }
                    else
                    OpenInfo(card);
                    
                });

                
            }
            currentTabState = TabState.Reserv;
        }

        /// <summary>
        /// Opens nothing while a card info popup already exists, so repeated clicks don't stack
        /// popups.
        /// </summary>
        void OpenInfo(RuntimeCard card)
        {
            if (FindObjectOfType<PopupFullCardInfo>() == null)
            {
                scene.OpenPopup<PopupFullCardInfo>("PopUpCardInfo", popup => {
                    popup.LoadCardInfo(card);
                });
            }
        }

        void OpenAbillityInfo(TeamAbility teamAbility, RuntimeSquad squad)
        {
            if (FindObjectOfType<PopupFullCardInfo>() == null)
            {
                // Shows the first member whose card type equals the ability's first card type,
                // along with the ability.
                RuntimeCard card = squad.squadMembers.Find(x => x.CardTypeId == teamAbility.CardTypes[0]);

                scene.OpenPopup<PopupFullCardInfo>("PopUpCardInfo", popup =>
                {
                    popup.LoadCardInfo(card);
                    popup.LoadAbilityInfo(teamAbility);
                });
            }
        }

        /// <summary>
        /// Returns to the overview only when the server accepts the squad; on failure the edit tab
        /// stays open with the error popup.
        /// </summary>
        public void onBackButtonClick()
        {
            SyncSquadWithServer((result) => {
                if (result)
                    //если успешно - уйти
                    SwitchTabState(TabState.Overview, -1);
            });
        }

        /// <summary>
        /// Builds the update request for the edited squad, shows a loading popup and sends it. On
        /// success it writes currentArmy back into Player.Instance.Armies, closes the popup, sets
        /// the default army when a squad has members and calls result(true); otherwise it shows an
        /// error and calls result(false). The callback runs when the reply arrives, not before this
        /// method returns.
        /// </summary>
        public void SyncSquadWithServer(Action<bool> result)
        {
            // Built before the popup opens, so it holds the squad as it is at the time of the
            // call.
            UpdateSquadDataRequest data = currentArmy.GetUpdateSquadDataRequest(currentSquadIndex);

            scene.OpenPopup<PopupLoading>("PopupLoading", popupLoad =>
            {
                popupLoad.text.text = "Updating army data...";

                IOManager.Instance.SendNewRequest<UpdateSquadDataResponse>("UpdateArmy.do", data, (answer) =>
                {
                    // The server's success flag is compared as the string "true".
                    if (answer.Success == "true")
                    {
                        Player.Instance.Armies[currentArmy.armyId] = currentArmy;

                        scene.ClosePopup();
                        if (currentArmy.armySquads?.Find(x => x.squadMembers.Count > 0) != null)
                        {
                            Player.Instance.SetDefaultArmy(currentArmyIndex);
                        }
                        result(true);
                    }
                    else
                    {
                        scene.OpenPopup<PopupOneButton>("PopUpOneButton", popup =>
                        {
                            popup.Message.text = "Something went wrong... Change cards in squad and try again.";
                        });
                        scene.ClosePopup();
                        result(false);
                    }
                });
            });

            Debug.Log("Result =" + result);
        }

        /// <summary>
        /// Reserv builds the edit tab for squadNumber; Overview rebuilds the panels and army
        /// buttons and ignores squadNumber, which is why the back button passes -1.
        /// </summary>
        public void SwitchTabState(TabState tabState, int squadNumber)
        {
            switch (tabState)
            {
                case TabState.Reserv:
                    ClearArmyInfo();
                    // The army buttons are removed while editing, so the army can't change
                    // mid-edit; the Overview case builds them again.
                    playerArmiesSwitchBar.ClearBar();
                    ClearScrollView();
                    // The reserve lists the player's cards that are not in the current army.
                    LoadReservCards(Player.Instance.GetReserveWithoutArmy(currentArmy));
                    Overview.active = false;
                    EditSquad.active = true;

                    // Set before the slots are filled, because UpdateSlotsState reads it.
                    currentSquadIndex = squadNumber;

                    // Each slot reports its own list index as its position.
                    for (int i = 0; i < saveSlots.Count; i++)
                    {
                        saveSlots[i].position = i;
                    }

                    
                    PopulateSaveSlotWithSquadInfo(currentSquadIndex);

                    // One button per squad; a click sends the edited squad first and moves to the
                    // clicked squad only on success. Example: editing squad 0 and clicking "2"
                    // sends squad 0, then clears the slots and shows squad 1.
                    for (int i = 0; i < currentArmy.armySquads.Count; ++i)
                    {
                        UnityEvent newEvent = new UnityEvent();
                        int buttonIndex = i;
                        newEvent.AddListener(() =>
                        {
                            SyncSquadWithServer((result) =>
                            {
                                if (result)
                                {
                                    Debug.Log(" Sended " + currentArmy.armyId + " Army " + squadNumber + "Squad");
                                    ClearSquadSlots();
                                    currentSquadIndex = buttonIndex;
                                    PopulateSaveSlotWithSquadInfo(currentSquadIndex);
                                }
                            });
                            
                        });

                        squadSwitcher.AddButton("" + (i + 1), false, newEvent);

                        if (squadNumber == i)
                        {
                            squadSwitcher.SetActive(squadSwitcher.buttons[i]);
                        }
                    }

                    break;
                case TabState.Overview:
                    squadSwitcher.ClearBar();
                    ClearSquadSlots();
                    ClearScrollView();
                    Overview.active = true;
                    EditSquad.active = false;
                    PopulateWithArmyInfo(currentArmy);
                    ActivateArmiesButtons();
                    break;
            }
        }

        /// <summary>
        /// Builds the slot icons for one squad and subscribes to its updates so the slots follow
        /// changes in the data; ClearSquadSlots, called first, drops the earlier subscription.
        /// </summary>
        public void PopulateSaveSlotWithSquadInfo(int squadNumber)
        {
            // The list is recreated before the null check, so the check always passes and
            // ClearSquadSlots then only drops the squads' listeners and clears leftover slot
            // children and ability icons.
            squadMembers = new List<CardIconUI>();

            //Очищаем иконки слотов если что-то уже там есть
            if (squadMembers != null)
                ClearSquadSlots();

            // One icon per member, in the squad's member order.
            foreach (RuntimeCard member in currentArmy.armySquads[squadNumber].squadMembers)
            {
                GameObject newCardIcon = CreateSinglSquadMember(member);
                squadMembers.Add(newCardIcon.GetComponent<CardIconUI>());
            }

            Debug.Log(" Load " + currentArmy.armyId + " Army " + squadNumber + "Squad");
            //Listnen to squad event
            currentArmy.armySquads[squadNumber].wasUpdated.AddListener(UpdateSlotsState);
            // Lays out the slots at once instead of waiting for the first update event.
            UpdateSlotsState();

            
        }
        /// <summary>
        /// The icon is not parented here; UpdateSlotsState moves it into its slot.
        /// </summary>
        public GameObject CreateSinglSquadMember(RuntimeCard member)
        {
            GameObject newCardIcon = Instantiate(CardIconPrefab);
            newCardIcon.GetComponent<CardIconUI>().PopulateWithInfo(member);
            newCardIcon.transform.localScale = new Vector2(1.5f, 1.5f);
            AddListnersToCard(newCardIcon);
            return newCardIcon;
        }

        /// <summary>
        /// Turns an icon into a squad member: draggable, with the drag, canvas group and button
        /// components added only when missing. A click opens card info, a drop back returns it to
        /// the reserve, and a position change reorders the squad.
        /// </summary>
        public void AddListnersToCard(GameObject cardIcon)
        {
            cardIcon.GetComponent<CardIconUI>().AllowDragIt = true;
            if (!cardIcon.GetComponent<ItemDragHandler>())
                cardIcon.AddComponent<ItemDragHandler>();
            if (!cardIcon.GetComponent<CanvasGroup>())
                cardIcon.AddComponent<CanvasGroup>().interactable = true;
            if (!cardIcon.GetComponent<Button>())
                cardIcon.AddComponent<Button>();

            // Old listeners are dropped first, so a former reserve icon loses its add-to-squad
            // click and repeated calls leave one listener per event.
            cardIcon.GetComponent<Button>().onClick.RemoveAllListeners();
            cardIcon.GetComponent<CardIconUI>().DropedBack.RemoveAllListeners();
            cardIcon.GetComponent<CardIconUI>().CardChangePosition.RemoveAllListeners();
            //Добавляем обратный клик
            cardIcon.GetComponent<Button>().onClick.AddListener(() =>
                OpenInfo(cardIcon.GetComponent<CardIconUI>().card)
            );

            // Moves the icon to the front of the reserve at reserve scale, removes its drag
            // components and its card from the army, and rearms it with the same click as
            // LoadReservCards.
            cardIcon.GetComponent<CardIconUI>().DropedBack.AddListener(() =>
            {
                if (cardIcon.transform.parent != CardsScrollView.transform)
                {
                    cardIcon.transform.SetParent(CardsScrollView.transform);
                    cardIcon.transform.localPosition = new Vector3(0f, 10f, 0f);
                }

                if (cardIcon.transform.GetSiblingIndex() != 0)
                {
                    cardIcon.transform.SetAsFirstSibling();
                }
                cardIcon.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
                cardIcon.GetComponent<CardIconUI>().AllowDragIt = false;
                cardIcon.GetComponent<ItemDragHandler>().enabled = false;
                cardIcon.GetComponent<ItemDragHandler>();
                Destroy(cardIcon.GetComponent<ItemDragHandler>());
                Destroy(cardIcon.GetComponent<CanvasGroup>());

                RemoveCardFromArmy(cardIcon.GetComponent<CardIconUI>().card);

                cardIcon.GetComponent<Button>().onClick.RemoveAllListeners();
                cardIcon.GetComponent<CardIconUI>().DropedBack.RemoveAllListeners();
                cardIcon.GetComponent<CardIconUI>().CardChangePosition.RemoveAllListeners();

                cardIcon.GetComponent<Button>().onClick.AddListener(() =>
                {
                    if (saveSlots.Find(x => x.GetComponent<SlotContainer>().isSelected))
                    {
                        //Добавить в армию
                        AddCardToSquad(cardIcon);
                    }
                    else
                        //infoPopup
                        OpenInfo(cardIcon.GetComponent<CardIconUI>().card);

                });
            });

            // currentSquadIndex is read when the event fires, so the move applies to whichever
            // squad is being edited at that moment.
            cardIcon.GetComponent<CardIconUI>().CardChangePosition.AddListener((startPosition, endPosition) =>
                MoveCardInSquad(startPosition, endPosition, currentArmy.armySquads[currentSquadIndex])
                );
        }

        /// <summary>
        /// Rebuilds the edit view from the squad data: every slot deactivated, icons reordered and
        /// placed in slots, the first free slot activated, ability icons rebuilt from the squad's
        /// combos, and ATTACK and HEALTH base values shown.
        /// </summary>
        public void UpdateSlotsState()
        {
            Debug.Log("UPDATING SLOTS STATE OF CURRENT SQUAD!!!!!!");

            foreach (var slot in saveSlots)
            {
                slot.ActivateSlot(false);
            }

            List<CardIconUI> bufferList = new List<CardIconUI>();
            foreach (var member in currentArmy.armySquads[currentSquadIndex].squadMembers)
            {
                // Matched by card Id. Example: members [B, A] and icons [A, B, C] give [B, A]; C
                // leaves the list but is not destroyed here.
                CardIconUI cardIcon = squadMembers.Find(x => x.card.Id == member.Id);
                if (cardIcon != null)
                    bufferList.Add(cardIcon);
            }
            squadMembers = bufferList;

            //Activate proper part of slots 
            for (int i = 0; i < squadMembers.Count; i++)
            {
                // The test is the same for every i; with more members than slots, no icon is
                // placed.
                if (saveSlots.Count >= squadMembers.Count)
                {
                    squadMembers[i].transform.SetParent(saveSlots[i].transform);
                    squadMembers[i].transform.localPosition = Vector3.zero + new Vector3(1f, 20f, 0f);
                    squadMembers[i].transform.localScale = new Vector2(1.2f, 1.2f);
                }
            }

            // Example: 4 slots and 2 members activate slot 2; with 4 members no slot is activated.
            if (saveSlots.Count > squadMembers.Count)
            {
                saveSlots[squadMembers.Count].GetComponent<SlotContainer>().ActivateSlot(true);
                saveSlots[squadMembers.Count].GetComponent<SlotContainer>().Button.GetComponent<Button>().onClick.AddListener(()=>
                {
                });
            }

            foreach (Transform child in AbilitiesPanel.transform)
            {
                Destroy(child.gameObject);
            }

            foreach (TeamAbility combo in currentArmy.armySquads[currentSquadIndex].combos)
            {
                GameObject abilityIcon = Instantiate(AbilityIconPrefab);
                abilityIcon.transform.SetParent(AbilitiesPanel.transform, false);
                abilityIcon.transform.SetAsLastSibling();
                abilityIcon.transform.localScale = new Vector2(0.7f, 0.7f);
                abilityIcon.GetComponent<TeamAbillityIcon>().PopulateWithInfo(combo);

                // Turns off the button's first Inspector-set listener so only the runtime listener
                // below opens the info; the prefab's button must carry a persistent listener at
                // index 0.
                abilityIcon.GetComponent<Button>().onClick.SetPersistentListenerState(0, UnityEventCallState.Off);
                abilityIcon.GetComponent<Button>().onClick.AddListener(() =>
                {
                    OpenAbillityInfo(combo, currentArmy.armySquads[currentSquadIndex]);
                });

                Debug.Log(combo.Description);
            }
            //Initialize and populate with info 

            attackStat = currentArmy.armySquads[currentSquadIndex].namedStats["ATTACK"];
            Debug.Log(currentArmy.armySquads[currentSquadIndex].squadNumber + " Squad Attack " + attackStat.baseValue);
            healthStat = currentArmy.armySquads[currentSquadIndex].namedStats["HEALTH"];
            attackText.text = attackStat.baseValue.ToString();
            healthText.text = healthStat.baseValue.ToString();
        }

        /// <summary>
        /// Checks the local count against squadSize, makes the icon a member, then asks the army to
        /// accept the card. A refusal removes the icon and sends it back to the reserve. Example:
        /// with squadSize 5 and 5 icons it returns false, with no change and no popup.
        /// </summary>
        public bool AddCardToSquad(GameObject cardIcon)
        {
            Debug.Log("Squad Size is" + squadMembers.Count + " TRY to ADD");
            if (squadMembers.Count < squadSize)
            {
                squadMembers.Add(cardIcon.GetComponent<CardIconUI>());
                AddListnersToCard(cardIcon);

                bool couldAdd = currentArmy.AddCardToSquad(cardIcon.GetComponent<CardIconUI>().card, currentSquadIndex);
                //если не получлось добавить - возвращаем обратно в список
                if (!couldAdd)
                {
                    squadMembers.Remove(cardIcon.GetComponent<CardIconUI>());
                    // Runs the handler AddListnersToCard just attached, returning the icon to the
                    // reserve and rearming its reserve click.
                    cardIcon.GetComponent<CardIconUI>().DropedBack.Invoke();
                    scene.OpenPopup<PopupOneButton>("PopupOneButton", popup =>
                    {
                        popup.Message.text = "Can't add that card in that army. One copy of this cards already in.";
                    });
                }

                return couldAdd;
            }

            return false;
        }

        /// <summary>
        /// Asks the server to swap two squads, sending positions one higher than the panel indices;
        /// example: from 0 to 2 sends 1 and 3. The local order changes only after the server
        /// accepts.
        /// </summary>
        private void MoveSquad(int from, int to)
        {
            SwapSquadData data = new SwapSquadData();
            data.armyIndex = currentArmyIndex;
            data.squadNumberDep = from + 1;
            data.squadNumberDest = to + 1;

            scene.OpenPopup<PopupLoading>("PopupLoading", popupLoad =>
            {
                popupLoad.text.text = "Updating army data...";

                // Runs the request as a coroutine on this component through SendRequest, unlike
                // SendNewRequest in SyncSquadWithServer.
                StartCoroutine(IOManager.Instance.SendRequest<UpdateSquadDataResponse>("SwapSquads.do", data, (answer) =>
                {
                    if (answer.Success == "true")
                    {
                        Player.Instance.Armies[currentArmy.armyId] = currentArmy;

                        currentArmy.ChangeSquadPosition(from, to);

                        scene.ClosePopup();
                    }
                    else
                    {
                        scene.OpenPopup<PopupOneButton>("PopUpOneButton", popup =>
                        {
                            popup.Message.text = "Something went wrong... Change cards in squad and try again."; 
                        });
                        scene.ClosePopup();
                    }
                }));
            });  
        }

        /// <summary>
        /// A drop past the last member is clamped to the last index; example: 3 members and an end
        /// of 4 give an end of 2.
        /// </summary>
        public void MoveCardInSquad(int startPosition, int endPosition, RuntimeSquad squad)
        {
            if (endPosition >= squadMembers.Count)
            {
                endPosition = squadMembers.Count - 1;
            }
        
            squad.ChangeMemberPosition(startPosition, endPosition);
            Debug.Log("CHANGE! from  " + startPosition + " To " + endPosition);
        }


        /// <summary>
        /// Removes the card from the whole army by Id, then drops its icon from squadMembers if one
        /// holds that card.
        /// </summary>
        public void RemoveCardFromArmy(RuntimeCard card)
        {
            currentArmy.RemoveCardWithID(card.Id);
            // Here the icon is matched by card reference, while UpdateSlotsState matches by Id.
            CardIconUI cardIcon = squadMembers.Find(x => x.GetComponent<CardIconUI>().card == card);
            if (cardIcon)
            {
                squadMembers.Remove(cardIcon);
                Debug.Log("Удалили!");
            }
        }

        /// <summary>
        /// Stops every squad of the current army from driving the slots, empties the icon list, and
        /// destroys card icons left in slots and all ability icons.
        /// </summary>
        public void ClearSquadSlots()
        {
            if (squadMembers != null)
            {
                // The slots stop following squad updates until PopulateSaveSlotWithSquadInfo
                // listens again.
                foreach (RuntimeSquad squad in currentArmy.armySquads)
                    squad.wasUpdated.RemoveListener(UpdateSlotsState);
                foreach (CardIconUI icon in squadMembers)
                {
                    Destroy(icon);
                }
                squadMembers.Clear();
            }
            foreach (SlotContainer slot in saveSlots)
            {
                // Only the first card icon found under each slot is destroyed.
                if (slot.GetComponentInChildren<CardIconUI>())
                {
                    Destroy(slot.GetComponentInChildren<CardIconUI>().gameObject);
                }
            }

            foreach (Transform child in AbilitiesPanel.transform)
            {
                Destroy(child.gameObject);
            }
        }

        /// <summary>
        /// Destroys the squad panel found in each holder, so PopulateWithArmyInfo can build fresh
        /// ones.
        /// </summary>
        public void ClearArmyInfo()
        {
            foreach (GameObject go in Squads)
            {
                if (go.transform.GetComponentInChildren<ArmySquadUI>())
                {
                    Destroy(go.transform.GetComponentInChildren<ArmySquadUI>().gameObject);
                }
            }
        }

        public void ClearScrollView()
        {
            foreach (Transform child in CardsScrollView.transform)
            {
                Destroy(child.gameObject);
            }
        }

        /// <summary>
        /// Undoes OnEnable: clears the bars, slots, reserve and panels, returns to the overview
        /// layout and hides the mana indicator.
        /// </summary>
        void OnDisable()
        {
            playerArmiesSwitchBar.ClearBar();
            squadSwitcher.ClearBar();
            ClearSquadSlots();
            ClearScrollView();
            ClearArmyInfo();
            Overview.active = true;
            EditSquad.active = false;
            ManaCostIndicator.gameObject.SetActive(false); 
        }



    }
}
