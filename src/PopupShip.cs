/*
 * Shows a grid of journey ships fetched from the server. When the popup is enabled it hides
 * itself, clears the grid and opens a loading popup, inside which ReloadWindow sends an
 * EnterJourney.do request. On success it builds one ShipPrefab per region for the first three
 * regions, fills each through ShipManager.InitiateShip, and fades the popup in; on failure the
 * popup closes. The refresh cost and refresh time from the response are kept in RefreshCost and
 * RefreshTime, which RefreshShipListPopup later parses to fill a ShipUpdateListPopup. GetAnswer
 * asks the same endpoint again and updates only RefreshTime.
 */
using CCGKit;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using DG.Tweening;
using System.Security.Cryptography;

public class PopupShip : Popup
{
    public GameObject ShipPrefab;
    public GameObject ShipUpdatePopup;
    public Transform GridParent;
    /// <summary>
    /// Kept as the server's string, and RefreshShipListPopup parses it with int.Parse, so it must
    /// hold an integer text before that popup opens.
    /// </summary>
    public string RefreshCost;
    /// <summary>
    /// Set from each successful ReloadWindow reply and each GetAnswer reply, and parsed with
    /// float.Parse in RefreshShipListPopup.
    /// </summary>
    public string RefreshTime;
    public BaseScene Scene;
    private void OnEnable()
    {
        // Falls back to the first BaseScene found when none is assigned, because OpenPopup below
        // needs a scene.
        if (Scene == null)
        {
            Scene = FindObjectOfType<BaseScene>();
        }

        
        // The popup stays invisible until the ship list has loaded, and the success branch below
        // fades it back to 1 over 0.2 seconds.
        gameObject.GetComponent<CanvasGroup>().alpha = 0;

        foreach (Transform Go in GridParent)
        {
            Destroy(Go.gameObject);
        }


        Scene.OpenPopup<PopupLoading>("PopupLoading",
        (popup) =>
        {
            popup.text.text = "Preparing maps of journeys...";
            ReloadWindow(
                (bool response) =>
                {
                    if (response)
                    {
                        gameObject.GetComponent<CanvasGroup>().DOFade(1, 0.2f);
                    }                    
                    else
                    {
                        Close();
                    }

                    // The loading popup is closed in both branches, after the ship popup has been
                    // either faded in or closed.
                    popup.Close();
                }
                );



        }, true);
    }
    public void ReloadWindow(System.Action<bool> callback)
    {
        // The grid is cleared first so that repeated reloads, such as the one from
        // ShipUpdateListPopup.StartOver, do not stack ship entries.
        foreach (Transform Go in GridParent)
        {
            Destroy(Go.gameObject);
        }

        

        GetAvaliableShipsRequest data = new GetAvaliableShipsRequest();

        StartCoroutine(IOManager.Instance.SendRequest<GetAvaliableShipsResponse>("EnterJourney.do", data, (GetAvaliableShipsResponse answer) =>
        {
            // A null or false Success counts as failure, and bool.Parse throws on any text other
            // than true or false.
            if (answer.Success != null && bool.Parse(answer.Success))
            {
                // Exactly three ships are built, from Regions[0] through Regions[2], so the
                // response must carry at least three regions.
                for (int i = 0; i < 3; i++)
                {
                    GameObject ShipGameObject = Instantiate(ShipPrefab, GridParent, false);
                    // These are set with the same response values on each of the three passes, and
                    // only when the request succeeds.
                    RefreshCost = answer.RefreshCost;
                    RefreshTime = answer.RefreshTime;
                    GetAvaliableShipsResponse.Region Region = answer.Regions[i];
                    // JoinCost goes to the price label, Title to the name, BossGraphicPartName to
                    // the boss label and FinalCardGraphicPartName to the prize-card label.
                    ShipGameObject.GetComponent<ShipManager>().InitiateShip(Region.JoinCost, answer.Regions[i].InfoDescription,
                        Region.Title, Region.Description, Region.BossGraphicPartName, Region.FinalCardGraphicPartName);

                }
                // The callback may be null, as when StartOver passes null, hence the
                // null-conditional call.
                callback?.Invoke(true);
            }
            else
            {
                 callback?.Invoke(false);
            }

        }
        ));
    }
    public void RefreshShipListPopup()
    {
        if (Scene != null)
        {
            // This relies on RefreshTime and RefreshCost having been filled by a successful
            // ReloadWindow.
            Scene.OpenPopup<ShipUpdateListPopup>("ShipUpdatePopup", (popup) =>
            {
                popup.timeRemaining = float.Parse(RefreshTime);
                // A cost of zero or less is shown as FREE. For example, "0" shows FREE and "50"
                // shows 50.
                if (int.Parse(RefreshCost) <= 0)
                {
                    popup.RefreshCost.text = "FREE";
                }
                else
                {
                    popup.RefreshCost.text = RefreshCost;
                }
                
                popup.ShipsRefresh.text = "Вы можете обновить список кораблей228";
                popup.ShipsRefreshAvaliability.text = "Бесплатное обновление корабля будет доступно 228:";
                popup.GemsInBank.text = "Ваш баланс:";
                popup.YourGems.text = "228322";
                popup.YourGems.text = "228322";
            }, true);
        }
    }

    public void GetAnswer()
    {
        Debug.Log("0" + RefreshTime);
        GetAvaliableShipsRequest data = new GetAvaliableShipsRequest();
        Debug.Log(data);
        // Only RefreshTime is taken from this reply, and the ship grid is not rebuilt.
        StartCoroutine(IOManager.Instance.SendRequest<GetAvaliableShipsResponse>("EnterJourney.do", data, (GetAvaliableShipsResponse answer) =>
        {
            Debug.Log(answer);
            
            RefreshTime = answer.RefreshTime;
            Debug.Log("1"+RefreshTime);
        }
        ));
    }
    public void GetAvaliableShips()
    {

    }

    /// <summary>
    /// This request adds no fields to SimpleData.
    /// </summary>
    public class GetAvaliableShipsRequest : SimpleData
    {
        public GetAvaliableShipsRequest()
        {
            
        }
    }
    /// <summary>
    /// Reply to EnterJourney.do, where every value arrives as a string and is parsed where it is
    /// used.
    /// </summary>
    public class GetAvaliableShipsResponse : BaseResponseOld
    {
        public List<Region> Regions { get; set; }
        public string RefreshTime { get; set; }
        public string RefreshCost { get; set; }
        public string State { get; set; }

        /// <summary>
        /// ReloadWindow reads only JoinCost, InfoDescription, Title, Description,
        /// BossGraphicPartName and FinalCardGraphicPartName from each region.
        /// </summary>
        public class Region
        {

            public BonusUnits BonusUnit { get; set; }
            public string Title { get; set; }
            public string Id { get; set; }
            public string Availability { get; set; }
            public string Boss { get; set; }
            public string BossGraphicPartName { get; set; }
            public string Description { get; set; }
            public string FinalCardGraphicPartName { get; set; }
            public string FinalCardName { get; set; }
            public string FinalCardRarity { get; set; }
            public string FinalCardTypeId { get; set; }
            public string IconImage { get; set; }
            public string InfoDescription { get; set; }
            public string JoinCost { get; set; }

            public class BonusUnits
            {
                public string CardType { get; set; }
                public string CardTypeID { get; set; }
                public string Count { get; set; }
                public string Name { get; set; }
                public string Type { get; set; }
                public string graphicPartName { get; set; }
                public string rarity { get; set; }
            }
        }

        
    }
}
