/*
 * Lets the player refresh the list of journey ships. On Start it requests EnterJourney.do and
 * starts the BackTimer on Ship with the refresh time it returns, while
 * PopupShip.RefreshShipListPopup fills the labels. RefreshShips sends RefreshJourney.do and then
 * either shows a one-button error popup carrying the error code, or reloads the tagged ship grid
 * and closes itself.
 */
using CCGKit;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;


public class ShipUpdateListPopup : Popup
{
    public GameObject Ship;
    public TextMeshProUGUI ShipsRefreshTime;
    public TextMeshProUGUI ShipsRefresh;
    public TextMeshProUGUI ShipsRefreshAvaliability;
    public TextMeshProUGUI GemsInBank;
    public TextMeshProUGUI YourGems;
    public TextMeshProUGUI RefreshCost;
    public GameObject Shipzor;
    public float timeRemaining;
    public GameObject ErrorPrefab;
    void Start()
    {
        GetAnswer();
    }

    public void GetAnswer()
    {
        GetAvaliableShipsRequest data = new GetAvaliableShipsRequest();
        StartCoroutine(IOManager.Instance.SendRequest<GetAvaliableShipsResponse>("EnterJourney.do", data, (GetAvaliableShipsResponse answer) =>
        {
            // This overwrites the value PopupShip set on opening. For example, a reply of "3600"
            // restarts the timer from 3600.
            timeRemaining = float.Parse(answer.RefreshTime);
            Ship.GetComponent<BackTimer>().RunTimer(timeRemaining);
        }
        ));
    }

    public void StartOver()
    {
        // The PopupShip is found by tag, so its object must be tagged ShipTag and be active,
        // because FindWithTag skips inactive objects.
        Shipzor = GameObject.FindWithTag("ShipTag");
        Shipzor.GetComponent<PopupShip>().ReloadWindow(null);
    }


    public void RefreshShips()
    {
        GetAvaliableShipsRequest data = new GetAvaliableShipsRequest();
        StartCoroutine(IOManager.Instance.SendRequest<GetAvaliableShipsResponse>("RefreshJourney.do", data, (GetAvaliableShipsResponse answer) =>
        {
            Debug.Log("1"); 
            Debug.Log(answer.ErrorCode);
            Debug.Log(answer.Success);
            Debug.Log("2"); 
            
            // Success is compared as text, so any value other than exactly "false" or "true"
            // leaves the popup unchanged.
            if (answer.Success == "false")
            {
                GameObject errorPopup = Instantiate(ErrorPrefab, transform.parent, false);
                errorPopup.SetActive(true);
                errorPopup.transform.position = Vector3.zero;
                errorPopup.GetComponent<PopupOneButton>().Message.text = "\n\n" + answer.ErrorCode;
                errorPopup.GetComponent<PopupOneButton>().buttonText.text = "OK";
            }
            else if (answer.Success == "true")
            {
                // The grid is reloaded before this popup closes, and passing null means
                // ReloadWindow runs without a callback.
                StartOver();
                Close();
            }
            

        }
        ));
    }
    public class GetAvaliableShipsRequest : SimpleData
    {
        public GetAvaliableShipsRequest()
        {

        }
    }
    public class GetAvaliableShipsResponse : BaseResponseOld
    {
        public string RefreshTime { get; set; }
        public string Success { get; set; }
        public string ErrorCode { get; set; }
      
    }
}
