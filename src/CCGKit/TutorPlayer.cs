using System;
using CCGKit.GUI;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CCGKit
{
    /// <summary>
    /// Runs the tutorial steps that dialog messages start: the barracks open in tutorial mode (the
    /// tab bar left hidden, the reserve not loaded) on the stash tab alone, with the given card
    /// picked: the stash's own entry of that card, so that what is done to it shows in the list.
    /// </summary>
    public sealed class TutorPlayer
    {
        private TutorPlayer() { }

        private static readonly TutorPlayer instance = new TutorPlayer();

        public static TutorPlayer Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Stash step: the card is shown and To Reserve acts on it.
        /// </summary>
        public void StartTutorStash(RuntimeResource card)
        {
            OpenStash(card, stash => { });
        }

        /// <summary>
        /// Disenchant step: as the stash step, then the card's disenchant popup opens as Sell opens
        /// it.
        /// </summary>
        public void StartTutorDisenchant(RuntimeResource card)
        {
            OpenStash(card, stash => stash.SellButton.onClick.Invoke());
        }

        /// <summary>
        /// The flag is set from LoadScene's callback, which runs when the barracks become the current
        /// scene and so before their Start reads it.
        /// </summary>
        private void OpenStash(RuntimeResource card, Action<StashManager> step)
        {
            GameController.Instance.LoadScene<BarracksScene>("BarracksScene", LoadSceneMode.Single, barracks =>
            {
                barracks.tutorMode = true;
                barracks.GetComponentInChildren<ReserveUI>(true).tutorMode = true;
                foreach (GameObject tab in barracks.TabsBar.GetComponent<TabController>().ContentTabs)
                    tab.SetActive(tab == barracks.Stash);

                StashManager stash = barracks.Stash.GetComponent<StashManager>();
                RuntimeResource stashed = Player.Instance.cardsInStash.Find(x => x.cardType.CardTypeId == card.cardType.CardTypeId) ?? card;
                stash.PopulateWithCardInfo(new RuntimeCard(stashed));
                stash.UpdateButtons(stashed);
                step(stash);
            });
        }
    }
}
