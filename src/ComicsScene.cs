/*
 * Plays an intro comic page by page and then hands over to card selection. Page texts come from a
 * localisation JSON asset, picked by the configured language, with a list of text parts per page.
 * Each Next click types the next part; after a page's last part, it fades to black, swaps the
 * background and scene objects, and types the new page's first part. The button stays disabled
 * while text types and screens fade, and Invoke timers turn it back on. The chosen card is saved
 * to PlayerPrefs and to the Player before the additive Comics scene is unloaded.
 */
using UnityEngine;
using System;
using DG.Tweening;
using CCGKit;
using FullSerializer;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;

public class ComicsScene : BaseScene
{

    [Serializable]
    public class ComicsText
    {
        /// <summary>
        /// Keys are the Localisation value from the game config, then the page index, then the
        /// ordered text parts of that page.
        /// </summary>
        public Dictionary<string, Dictionary<int, List<string>>> FullText;
    }

    public CanvasGroup canvasGroup;
    [Space]
    public GameObject[] BackgroundImages;
    public GameObject[] SceneObjects;
    [Space]
    public TextMeshProUGUI TextField;
    public GameObject FadeComponent;
    public float TextDuration;
    public float FadeDuration;
    string pathFile = "/graphic/Comics/ComicsLocalisation.json";
    ComicsText comicsText;

    public bool LocalText;
    Dictionary<int, List<string>> Text;

    [Space]
    public GameObject CardSelectionObject;
    public GameObject TextCanvasOverlay;
    int Page, Part;

    public TextAsset Localisation;

    public void StartComics()
    {
        foreach (var t in transform.parent.GetComponentsInChildren<Canvas>())
        {
            // Every canvas under the scene's parent renders with the camera that BaseScene took
            // from Camera.main on enable.
            t.worldCamera = camera;
        }
        LoadingComixTextJson();

        canvasGroup.interactable = false;
        FadeComponent.SetActive(true);
        StartCoroutine(SceneFade(false, true));
        BackgroundImages[0].SetActive(true);
        SceneObjects[0].SetActive(true);
        TextCanvasOverlay.SetActive(true);
        ShowText();
        // Invoke calls methods by their string name, so renaming ButtonEnabler, ShowNextPage or
        // ShowCardSelection breaks these timers without a compile error.
        Invoke("ButtonEnabler", TextDuration);
    }

    public void OnNextButtonClick()
    {
        if (Page < BackgroundImages.Length - 1)
        {
            canvasGroup.interactable = false;
            TextField.text = "";
            Part++;
            // Example: on a page with 3 parts, part 0 shows first and two clicks show parts 1 and
            // 2. The third click makes Part 3, which resets it to 0 and moves to the next page.
            // Once the last page is reached, a click leads straight to card selection.
            if (Part < Text[Page].Count)
            {
                ShowText();
                Invoke("ButtonEnabler", TextDuration);
            }
            else
            {
                Part = 0;
                StartCoroutine(SceneFade(true, true));
                // ShowNextPage runs after the fade-out time, when the screen is fully covered,
                // while SceneFade carries on to fade back in.
                Invoke("ShowNextPage", FadeDuration);
            }
        }
        else
        {
            OnSkipButtonClick();
        }
    }

    public void OnSkipButtonClick()
    {
        StartCoroutine(SceneFade(true, false));
        Invoke("ShowCardSelection", FadeDuration);

        TextField.text = "";
    }

    void ShowNextPage()
    {
        BackgroundImages[Page].SetActive(false);
        SceneObjects[Page].SetActive(false);

        Page++;
        BackgroundImages[Page].SetActive(true);
        SceneObjects[Page].SetActive(true);

        TextField.DOText(Text[Page][Part], TextDuration);
        Invoke("ButtonEnabler", TextDuration);
    }

    void ShowText()
    {
        TextField.DOText(Text[Page][Part], TextDuration);
    }

    void ShowCardSelection()
    {
        BackgroundImages[Page].SetActive(false);
        SceneObjects[Page].SetActive(false);
        TextCanvasOverlay.SetActive(false);

        FadeComponent.SetActive(false);

        CardSelectionObject.SetActive(true);
    }
    IEnumerator SceneFade(bool FadeOut, bool FadeIn)
    {
        canvasGroup.interactable = false;
        if (FadeOut)
        {
            FadeComponent.GetComponent<Image>().DOFade(1f, FadeDuration);
            yield return new WaitForSeconds(FadeDuration);
        }
        if (FadeIn)
        {
            FadeComponent.GetComponent<Image>().DOFade(0f, FadeDuration);
            // After fading in, the wait uses TextDuration, so interaction returns along with the
            // end of the typed text.
            yield return new WaitForSeconds(TextDuration);
        }
        canvasGroup.interactable = true;
    }

    void LoadingComixTextJson()
    {
        string dataAsJson = Localisation.text;
        comicsText = new ComicsText();
        var dataFS = fsJsonParser.Parse(dataAsJson);
        Debug.Log("FSData- " + dataFS);
        fsSerializer serializer = new fsSerializer();
        serializer.TryDeserialize(dataFS, ref comicsText);
        Debug.Log(comicsText.FullText);
        // If the configured language is not a key in the JSON, this lookup throws and the comic
        // cannot start.
        Text = comicsText.FullText[CCGKit.Player.Instance.config.Localisation];
    }


    void ButtonEnabler()
    {
        canvasGroup.interactable = true;
    }

    public void ConfirmButtonPressed(int ChoosedCard)
    {
        Debug.Log("Выбран iD: " + ChoosedCard);
        PlayerPrefs.SetInt("PlayerWay", ChoosedCard);
        PlayerPrefs.Save();
        CCGKit.Player.Instance.playerWay = ChoosedCard;
        // The choice is stored in PlayerPrefs and on the Player before the scene is unloaded and
        // comicsComplete fires.
        CCGKit.GameController.Instance.UnloadAddictiveScene("Comics");
        CCGKit.Player.Instance.comicsComplete.Invoke();
    }

}
