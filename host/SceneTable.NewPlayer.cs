// The scene table's part of the new player: the comic's loader, the comic from the "comics" bundle (pages and hero choice), the name entry.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

namespace Host
{
    public static partial class SceneTable
    {
        static partial void NewPlayer()
        {
            // The Comics scene gets a Loader object carrying ComicsSceneLoader.
            EngineHost.Scenes["Comics"].Objects.Add(new ObjectSpec("Loader", typeof(ComicsSceneLoader)));

            var pages = new List<ObjectSpec>();
            // Each of the six pages adds an inactive Background and Scene object. Scenes 2, 3, 4
            // and 6 carry their page script, while 1 and 5 carry none.
            for (int i = 1; i <= 6; i++)
            {
                pages.Add(new ObjectSpec("Background" + i) { Active = false });
                var page = i switch { 2 => typeof(Page2), 3 => typeof(Page3), 4 => typeof(Page4), 6 => typeof(Page6), _ => null };
                pages.Add(new ObjectSpec("Scene" + i, page == null ? new System.Type[0] : new[] { page }) { Active = false });
            }
            pages.Add(new ObjectSpec("CardSelection", typeof(CardSelection)) { Active = false });
            // Each of the three hero places carries a CardBlock and a BoxCollider2D.
            for (int i = 1; i <= 3; i++) pages.Add(new ObjectSpec("CardSelection/Hero" + i, typeof(CardBlock), typeof(BoxCollider2D)));
            Prefab("Comics", pages.ToArray()).Root = typeof(ComicsScene);
            EngineHost.Prefabs["Comics"].Setup = root =>
            {
                var comics = root.GetComponent<ComicsScene>();
                comics.BackgroundImages = Enumerable.Range(1, 6).Select(i => root.transform.Find("Background" + i).gameObject).ToArray();
                comics.SceneObjects = Enumerable.Range(1, 6).Select(i => root.transform.Find("Scene" + i).gameObject).ToArray();
                comics.TextDuration = 2;
                comics.FadeDuration = 1;
                comics.CardSelectionObject = root.transform.Find("CardSelection").gameObject;
                // Passing true lets GetComponentInChildren find Page6 even though Scene6 starts
                // inactive.
                root.GetComponentInChildren<Page6>(true).Duration = 1;
                root.GetComponentInChildren<Page6>(true).Interval = 3;
                var selection = comics.CardSelectionObject.GetComponent<CardSelection>();
                selection.ShowCardIDs = new List<int> { 1, 4, 5 };
                // Cards starts as an empty list, and the three hero places are taken in order
                // Hero1 to Hero3.
                selection.Cards = new List<GameObject>();
                selection.CardPlaces = Enumerable.Range(1, 3).Select(i => selection.transform.Find("Hero" + i).gameObject).ToList();
                selection.EnteringDuration = 0.5f;
                selection.ZoomDuration = 0.3f;
                // Cards scale up from nothing to normal size and zoom to 1.3 times normal.
                selection.CardStartScale = Vector3.zero;
                selection.CardNormalScale = Vector3.one;
                selection.CardZoomScale = Vector3.one * 1.3f;
                // In each hero place, the object of the CardBlock's previous MainScript is
                // destroyed and replaced by the selection, and the block's confirm button is
                // hidden.
                foreach (GameObject place in selection.CardPlaces)
                {
                    var block = place.GetComponent<CardBlock>();
                    Object.DestroyImmediate(block.MainScript.gameObject);
                    block.MainScript = selection;
                    block.ConfirmButton.SetActive(false);
                }
            };

            // The name field displays its text through the popup's PlayerName component, and
            // PopupPlayerName is the prefab's root type.
            Prefab("_Popups/PopupPlayerName", new ObjectSpec("NameInput", typeof(TMP_InputField))
            {
                Setup = go => go.GetComponent<TMP_InputField>().textComponent = go.transform.parent.GetComponent<PopupPlayerName>().PlayerName
            }).Root = typeof(PopupPlayerName);
        }
    }
}
