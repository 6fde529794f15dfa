/*
 * Shows every configured card type as a paged card library sorted by rarity. Start builds the card
 * list, then fills page 0 and counts the pages. When the player is not logged in, the static game
 * data loads behind a loading popup first. The next and previous buttons change the page, clear
 * the holders and fill them again from the list. Clicking a card opens its full info popup.
 */
using System.Collections.Generic;
using CCGKit;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CardLibraryScene : BaseScene
{
	public List<Transform> CardHolders;
	public GameObject CardPrefab;
	public Button NextPage;
	public Button PrivPage;
	public Button HomeButton;
	List<RuntimeCard> CardsLib = new List<RuntimeCard>();
	public TextMeshProUGUI PageText;
	private int currentPage;
	public int PagesCount;

	/// <summary>
	/// Setting the property also refreshes the label, shown 1-based: index 2 of 5 pages reads "Page
	/// 3 / 5". Start writes the field directly, so the label is set by hand there.
	/// </summary>
	public int CurrentPage
	{
		get
		{
			return currentPage;

		}
		set
		{
			currentPage = value;
			PageText.text = "Page " + (value+1) + " / "+PagesCount ;
		}
	}
	// Use this for initialization
	void Start()
	{
		HomeButton.onClick.RemoveAllListeners();
		HomeButton.onClick.AddListener(delegate ()
		{
			LoadSceneAsync("City");
		});
		currentPage = 0;		// 0-based
		if (!CCGKit.Player.Instance.isLoggedIn)
		{
			CCGKit.Player.Instance.config.LoadGameConfigurationAtRuntime();
			SceneData.AddRange(CCGKit.Player.Instance.config.staticDataGetters);
			OpenPopup<PopupLoading>("PopupLoading", delegate (PopupLoading popup)
			{
				popup.text.text = "Loading Game Configuration...";
				StartCoroutine(LoadSceneData((bool response) =>
				{
					popup.Close();
					foreach (var cardType in CCGKit.Player.Instance.config.cardTypes)
					{
						RuntimeCard rc = new RuntimeCard(cardType);
						CardsLib.Add(rc);
					}
					if (CardsLib.Count>0)
					{
						// Cards sort by ascending Rarity base value. Each card type needs a Rarity
						// stat or the lookup throws, and List.Sort does not keep the order of
						// equal rarities.
						CardsLib.Sort((x, x1) => x.namedStats["Rarity"].baseValue.CompareTo(x1.namedStats["Rarity"].baseValue));
					}
					
					PopulateOnePageWithInfo(0);
					// A partial last page counts as a page: 25 cards in 12 holders gives 3 pages.
					PagesCount = (CardsLib.Count + CardHolders.Count - 1) / CardHolders.Count;
					PageText.text = "Page " + (CurrentPage+1) + " / " + PagesCount;
				}));
			});
		}
		else
		{
			foreach (var cardType in CCGKit.Player.Instance.config.cardTypes)
			{
				RuntimeCard rc = new RuntimeCard(cardType);
				CardsLib.Add(rc);
			}
			if (CardsLib.Count > 0)
			{
				CardsLib.Sort((x, x1) => x.namedStats["Rarity"].baseValue.CompareTo(x1.namedStats["Rarity"].baseValue));
			}
			
			PopulateOnePageWithInfo(0);
			PagesCount = (CardsLib.Count + CardHolders.Count - 1) / CardHolders.Count;
			PageText.text = "Page " + (CurrentPage+1) + " / " + PagesCount;
		}
		NextPage.onClick.AddListener(delegate ()
		{
			if (CurrentPage >= PagesCount - 1)
				return;
			// The step goes through the property so the label follows; the populate call then
			// reads the updated field.
			CurrentPage++;
			CleanUpCardHolders();
			PopulateOnePageWithInfo(currentPage);
		});

		PrivPage.onClick.AddListener(delegate ()
		{
			if (CurrentPage <= 0)
				return;
			CurrentPage--;
			CleanUpCardHolders();
			PopulateOnePageWithInfo(currentPage);
		});


	}

	public void PopulateOnePageWithInfo(int page)
	{
		// A page starts at page times the holder count: with 12 holders, page 2 starts at card 24,
		// so a 25-card library fills one holder there.
		int cardIndex = page * CardHolders.Count;
		foreach (Transform Holder in CardHolders)
		{
			// Holders past the last card stay empty.
			if (cardIndex >= CardsLib.Count)
				break;
			RuntimeCard card = CardsLib[cardIndex];
			GameObject go = Instantiate(CardPrefab);
			go.transform.SetParent(Holder, false);
			go.transform.position = go.transform.parent.position;
			go.transform.localScale = new Vector3(.5f, .5f, 1f);
			CardView cardView = go.GetComponent<CardView>();
			cardView.PopulateWithInfo(card);
			// The card variable is declared inside the loop, so each listener opens the info popup
			// for its own card.
			cardView._cardViewEvent.AddListener(delegate (RuntimeCard click)
			{
				OpenPopup<PopupFullCardInfo>("PopUpCardInfo", delegate (PopupFullCardInfo popup)
				{
					popup.LoadCardInfo(card, null);
				});
			});
			cardIndex++;
		}
	}
	private void CleanUpCardHolders()
	{
		foreach (Transform Holder in CardHolders)
		{
			// Only one CardView per holder is looked up, which matches the one card the populate
			// step places in each holder.
			CardView card = Holder.GetComponentInChildren<CardView>();
			if(card!=null)
				Destroy(card.gameObject);
		}
	}
	void Update()
	{
			
	}
}
