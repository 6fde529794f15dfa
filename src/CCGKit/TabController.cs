using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace CCGKit.GUI
{
    /// <summary>
    /// A bar of tab buttons. TabsList[i] shows ContentTabs[i] and hides the other contents; a tab
    /// without content only gets marked. The marked tab is currentTab, and its button is the one
    /// that cannot be pressed.
    /// </summary>
    public class TabController : MonoBehaviour
    {
        public List<GameObject> TabsList = new List<GameObject>();
        public List<GameObject> ContentTabs = new List<GameObject>();
        public GameObject TabPrefab;

        /// <summary>
        /// The scene that owns the bar.
        /// </summary>
        public BaseScene scene;

        /// <summary>
        /// Tab button -> its content, in the order of ContentTabs.
        /// </summary>
        public Dictionary<GameObject, GameObject> TabsDictionary;

        [HideInInspector]
        public Transform currentTab;

        /// <summary>
        /// Pairs each tab with its content; a bar given contents but no tabs makes one tab per
        /// content, titled with its name. Contents are left shown or hidden as they are, and the
        /// tab of the first shown content starts marked.
        /// </summary>
        void Awake()
        {
            TabsDictionary = new Dictionary<GameObject, GameObject>();
            if (TabsList.Count == 0)
            {
                foreach (GameObject content in ContentTabs)
                {
                    TabsList.Add(CreateTab(content.name));
                }
            }

            for (int i = 0; i < ContentTabs.Count; i++)
            {
                GameObject tab = TabsList[i];
                TabsDictionary.Add(tab, ContentTabs[i]);
                tab.GetComponent<Button>().onClick.AddListener(() => SetActive(tab));
            }

            if (TabsDictionary.Count > 0)
            {
                SetActiveWithSameContent(TabsDictionary.FirstOrDefault(x => x.Value.activeSelf).Key ?? TabsList[0]);
            }
        }

        /// <summary>
        /// Sets the tabs up as tabs without content: a click only marks its tab, and the first tab
        /// starts marked.
        /// </summary>
        public void CreateListTabsWithoutContent()
        {
            foreach (GameObject tab in TabsList)
            {
                tab.GetComponent<Button>().onClick.AddListener(() => SetActiveWithSameContent(tab));
            }
            SetActiveWithSameContent(TabsList[0]);
        }

        /// <summary>
        /// Replaces what a click on the tab does: the tab opens (with its content, if it has one),
        /// then the action runs.
        /// </summary>
        public void SetSimpleClickEvent(GameObject tab, UnityEvent action)
        {
            Button button = tab.GetComponent<Button>();
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                if (TabsDictionary.ContainsKey(tab))
                {
                    SetActive(tab);
                }
                else
                {
                    SetActiveWithSameContent(tab);
                }
                action.Invoke();
            });
        }

        /// <summary>
        /// The button of the tab that shows this content, shown or hidden as asked.
        /// </summary>
        public Button GetTabButtonFromContent(GameObject content, bool showButton)
        {
            GameObject tab = TabsDictionary.First(x => x.Value == content).Key;
            tab.SetActive(showButton);
            return tab.GetComponent<Button>();
        }

        /// <summary>
        /// Shows the tab's content, hides the other contents first, and marks the tab.
        /// </summary>
        public void SetActive(GameObject tab)
        {
            foreach (var pair in TabsDictionary)
            {
                if (pair.Key != tab)
                {
                    pair.Value.SetActive(false);
                }
            }
            TabsDictionary[tab].SetActive(true);
            SetActiveWithSameContent(tab);
        }

        /// <summary>
        /// Marks the tab as the current one and leaves the contents as they are.
        /// </summary>
        public void SetActiveWithSameContent(GameObject tab)
        {
            currentTab = tab.transform;
            foreach (GameObject other in TabsList)
            {
                other.GetComponent<Button>().interactable = other != tab;
            }
        }

        /// <summary>
        /// Adds a tab without content; a click marks it and passes its title to the action.
        /// </summary>
        public GameObject AddTab(string title, UnityEvent<string> action)
        {
            GameObject tab = CreateTab(title);
            TabsList.Add(tab);
            tab.GetComponent<Button>().onClick.AddListener(() =>
            {
                SetActiveWithSameContent(tab);
                action.Invoke(title);
            });
            return tab;
        }

        GameObject CreateTab(string title)
        {
            GameObject tab = Instantiate(TabPrefab, transform, false);
            tab.GetComponentInChildren<TextMeshProUGUI>().text = title;
            return tab;
        }
    }
}
