/*
 * Card merge screen. It picks a donor card from the player's reserve with the same type and
 * evolution as the main card, shows the merge cost, and offers the upgrade button only when the
 * merge rules are met. The rules are: both cards at the main card's maximum level, evolution still
 * able to rise, and enough money. PopulateWithCardInfo is the entry point; it sets MainCard, which
 * LoadProperPair and the cost check then read. The upgrade sends both card ids and copies the
 * returned stats into the main card. It then reloads the screen and fetches the player again to
 * refresh the reserve view.
 */
using System;
using CCGKit;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using Random = System.Random;

namespace Priririo_Main.Scripts.GUI
{
    public class MergingManager : MonoBehaviour
    {
        public CardFull_UI CardDonor;
        public GameObject ResourcesPrefab;
        public Transform Slot;

        public Button UpgradeButton;
        public ParticleSystem WowEffect;
        public Button ClearButton;

        public TextMeshProUGUI Cost;

        public GameObject CardsScrollView;

        public IndicatingBar Money;

        public CardView card;

        public int improvementCardCostModifier;

        public RuntimeCard MainCard;
        public RuntimeCard DonorCard;

        public TextMeshProUGUI UnAvailableText;

        public void LoadProperPair(List<RuntimeCard> allCards, RuntimeCard card)
        {
            // Candidates share the card type and MainCard's evolution, and the card itself is
            // excluded by instance id. Type and exclusion come from the card argument but
            // evolution from MainCard, so the shown caller passes MainCard as card.
            var possibleMaterials = allCards.FindAll(x => x.CardTypeId == card.CardTypeId
                        && x.namedStats["Evolution"].baseValue == MainCard.namedStats["Evolution"].baseValue && x.Id != card.Id);

            if (possibleMaterials.Count > 0)
            {
                // Sorts by LEVEL descending so the highest-level candidate becomes the donor.
                // Example: levels 3, 7 and 5 give the level 7 card.
                possibleMaterials.Sort((x, x1) => x1.namedStats["LEVEL"].baseValue.CompareTo(x.namedStats["LEVEL"].baseValue));

                DonorCard = possibleMaterials[0];
                CardDonor.SetUnAvailable(false);
            }
            else
            {
                // With no candidate, a new card built from the main card's type definition, with
                // its evolution copied, is shown and marked unavailable.
                var dummyCard = new RuntimeCard(Player.Instance.config.cardTypes.Find(x => x.CardTypeId == MainCard.CardTypeId));
                dummyCard.namedStats["Evolution"].baseValue = card.namedStats["Evolution"].baseValue;

                DonorCard = dummyCard;
                CardDonor.SetUnAvailable(true);
            }

            CardDonor.PopulateWithInfo(DonorCard);

            bool canMerge = CheckStatsAndResources();

            Cost.transform.parent.gameObject.SetActive(canMerge);
            UpgradeButton.gameObject.SetActive(canMerge);
            UnAvailableText.gameObject.SetActive(!canMerge);

            // Clearing first keeps repeated loads from stacking upgrade handlers; the handler
            // passes no result callback.
            UpgradeButton.onClick.RemoveAllListeners();
            UpgradeButton.onClick.AddListener(()=> SyncUpgradeWithServer(null));
        }

        private bool CheckStatsAndResources()
        {
            // Level text turns red on either card still below the main card's maximum level.
            card.MarkLevelStatRed(MainCard.namedStats["LEVEL"].effectiveValue < MainCard.namedStats["LEVEL"].maxValue);
            CardDonor.MarkLevelStatRed(DonorCard.namedStats["LEVEL"].effectiveValue < MainCard.namedStats["LEVEL"].maxValue);

            // Cost = (main evolution + donor rarity + main level + donor level) × modifier.
            // Example: evolution 1, rarity 2, levels 10 and 10, modifier 5 gives 23 × 5 = 115.
            int cost = (MainCard.namedStats["Evolution"].effectiveValue + DonorCard.namedStats["Rarity"].effectiveValue + MainCard.namedStats["LEVEL"].effectiveValue
                        + DonorCard.namedStats["LEVEL"].effectiveValue) * improvementCardCostModifier;

            Cost.text = cost.ToString();

            RuntimeResource money = Player.Instance.namedResources["Money"];
            RuntimeResource premiumMoney = Player.Instance.namedResources["Premium money"];

            // Each check adds one more money icon under Slot; PopulateWithCardInfo and a
            // successful upgrade clear Slot beforehand.
            var moneyObject = Instantiate(ResourcesPrefab, Slot, false);
            var moneyIcon = moneyObject.GetComponent<RewardIconUI>();
            moneyIcon.PopulateWithInfo(money);

            bool IsMoneyEnough = cost <= money.namedStats["Amount"].baseValue;

            // Both levels are compared with the main card's maximum, not the donor's own.
            return MainCard.namedStats["LEVEL"].effectiveValue >= MainCard.namedStats["LEVEL"].maxValue &&
                   DonorCard.namedStats["LEVEL"].effectiveValue >= MainCard.namedStats["LEVEL"].maxValue 
                   && MainCard.namedStats["Evolution"].effectiveValue < MainCard.namedStats["Evolution"].maxValue && IsMoneyEnough;
        }

        public void PopulateWithCardInfo(CardView card)
        {
            this.card = card;

            MainCard = this.card.card;
            // The cost modifier is read again from config on each populate.
            improvementCardCostModifier = Player.Instance.config.ImprovementCardCostModifier;

            foreach (Transform child in Slot)
            {
                Destroy(child.gameObject);
            }

            var allCards = Player.Instance.cardsInReserv;

            LoadProperPair(allCards, MainCard);
        }

        private void OpenInfo(RuntimeCard card)
        {
            var fullInfo = FindObjectOfType<PopupFullCardInfo>();

            if (fullInfo == null)
            {
                GameController.Instance.scene.OpenPopup<PopupFullCardInfo>("PopUpCardInfo", popup => { popup.LoadCardInfo(card); });
            }
        }

        /// <summary>
        /// Opens a loading popup and sends TransformCard.do with both ids only once that popup
        /// exists. On success it updates the main card, reloads the screen and calls api/GetPlayer;
        /// the loader closes inside that last callback. On failure it shows an error popup, passes
        /// false to result and closes the loader.
        /// </summary>
        public void SyncUpgradeWithServer(Action<bool> result)
        {
            var data = new MergeCardsData()
            {
                transformCardID1 = MainCard.Id.ToString(),
                transformCardID2 = DonorCard.Id.ToString()
            };

            GameController.Instance.scene.OpenPopup<PopupLoading>("PopupLoading", popupLoad =>
            {
                popupLoad.text.text = "Updating card data...";
                StartCoroutine(IOManager.Instance.SendRequest<ImproveCardResponse>("TransformCard.do", data, answer =>
                {
                    // The effect object is shown only when Success parses as true.
                    WowEffect.gameObject.SetActive(Boolean.Parse(answer.Success));

                    if (answer.Success == "true")
                    {
                        // A merge returns a new id for the main card, and every value arrives as a
                        // string that is parsed to an int.
                        MainCard.Id = Int32.Parse(answer.Card.id);

                        MainCard.namedStats["LEVEL"].baseValue = Int32.Parse(answer.Card.levelAfter);
                        MainCard.namedStats["LEVEL"].maxValue = Int32.Parse(answer.Card.levelMaxAfter);
                        MainCard.namedStats["ATTACK"].baseValue = Int32.Parse(answer.Card.attackAfter);
                        MainCard.namedStats["HEALTH"].baseValue = Int32.Parse(answer.Card.healthAfter);
                        MainCard.namedStats["EXPERIENCE"].baseValue = Int32.Parse(answer.Card.expAfter);
                        MainCard.namedStats["Evolution"].baseValue = Int32.Parse(answer.Card.evolutionAfter);

                        // Every stat's modifiers are reset to a single Modifier(0, 0), so
                        // effective values restart from the new bases.
                        foreach (var stat in MainCard.namedStats.Values)
                        {
                            stat.modifiers.Clear();
                            stat.AddModifier(new Modifier(0, 0));
                        }

                        foreach (Transform child in Slot)
                        {
                            Destroy(child.gameObject);
                        }

                        WowEffect.Play();
                        Debug.Log("wow");

                        this.card.PopulateWithInfo(MainCard);
                        // Reloading picks a new donor and reruns the cost check for the upgraded
                        // card.
                        PopulateWithCardInfo(this.card);

                        IOManager.Instance.SendNewRequest<EmptyResponse>("api/GetPlayer", new SimpleData(), resp =>
                        {
                            var reserv = FindObjectOfType<ReserveUI>();

                            if (reserv != null)
                            {
                                Debug.Log("UPDATE RESERVE UI");

                                reserv.LoadReservCards(Player.Instance.cardsInReserv);

                                // After the reserve reloads, the view switches to the reserve's
                                // own card object with the same id, when one is found.
                                RuntimeCard reserveCard = Player.Instance.cardsInReserv.Find(x => x.Id == MainCard.Id);

                                if (reserveCard != null)
                                {
                                    this.card.PopulateWithInfo(reserveCard);
                                }
                            }
                            popupLoad.Close();
                        });
                    }
                    else
                    {
                        GameController.Instance.scene.OpenPopup<PopupOneButton>("PopUpOneButton",
                            popup => { popup.Message.text = ("Something went wrong... Change cards in squad and try again."); });

                        result?.Invoke(false);
                        popupLoad.Close();
                    }
                }));
            });

            Debug.Log("Result =" + result);
        }

        public void ClearScrollView()
        {
            foreach (Transform child in CardsScrollView.transform)
            {
                Destroy(child.gameObject);
            }
        }

        /// <summary>
        /// Clears the red level marking on the main card view whenever the screen is disabled.
        /// </summary>
        private void OnDisable()
        {
            if (card != null)
            {
                card.MarkLevelStatRed(false);
            }
        }
    }
}
