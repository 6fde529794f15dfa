/*
 * Arena list screen: on start it shows a loading popup, asks the server for arenas through
 * IOManager, and merges the reply into Player.Instance.AvailableArenas. Arenas not yet known are
 * added and their IDs collected, while known ones are updated in place. When any arena is new,
 * LoadSceneData runs before the manager builds its tabs; otherwise the tabs are built at once. The
 * home button and the error popup's button both load the City scene.
 */
using System.Collections.Generic;
using TMPro;
using CCGKit;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ArenaScene : BaseScene
{
    public ArenaMainManager ArenasManeger;
    private List<int> NewArenasIDs;
    public Button HomeButton;

    // Start is called before the first frame update
    void Start()
    {
        HomeButton.onClick.AddListener(() =>
        {
            LoadSceneAsync("City", LoadSceneMode.Single);
        });

        this.OpenPopup<PopupLoading>("PopupLoading", popup =>
          {
              popup.text.text = "Loading available Arenas...";
              IOManager.Instance.SendNewRequest<ShowArenasResponse>("api/ShowArenas", new SimpleData(),
                  response =>
                  {
                      // Success arrives as a string and goes through bool.Parse, so any value
                      // other than true or false (in any case) throws here.
                      if (!bool.Parse(response.Success))
                      {
                          this.OpenPopup<PopupOneButton>("PopupOneButton", popupOne =>
                          {
                              popupOne.Message.text = "Arena is not available at this moment.Please try again few minutes later...";
                              // A non-empty error text from the server replaces the default
                              // message.
                              if (!string.IsNullOrEmpty(response.Error))
                              {
                                  popupOne.Message.text = response.Error;
                              }
                              popupOne.button.onClickEvent.AddListener(() =>
                              {
                                  LoadSceneAsync("City", LoadSceneMode.Single);
                              });
                          }, true);
                      }
                      // The list is rebuilt for each response, so it holds only IDs first seen in
                      // this reply.
                      NewArenasIDs = new List<int>();
                      if (response.Arenas != null)
                      {
                          foreach (ArenaData arena in response.Arenas)
                          {
                              // An arena's identity is the pair of ArenaID and past flag: the same
                              // ID with a different isPast counts as another arena and is added.
                              var knownArena = Player.Instance.AvailableArenas.Find(x => x.ArenaID == arena.ArenaID && x.isPast == arena.IsPast);
                              if (knownArena == null)
                              {
                                  Player.Instance.AvailableArenas.Add(new RuntimeArena(arena));
                                  NewArenasIDs.Add(arena.ArenaID);
                              }
                              else
                              {
                                  Debug.Log("Duplicated Arena " + knownArena.ArenaName);
                                  knownArena.UpdateArenaData(arena, false);
                              }
                          }
                      }
                      // New arenas need LoadSceneData to finish before tabs are built, and that
                      // callback closes the popup through ClosePopup rather than the popup
                      // reference.
                      if (NewArenasIDs.Count > 0)
                      {
                          StartCoroutine(LoadSceneData(answer =>
                            {
                                ClosePopup();
                                ArenasManeger.PopulateTabs();
                                ArenasManeger.scene = this;
                                Debug.Log("Loaded arenas count is = " + Player.Instance.AvailableArenas.Count);
                            }));
                      }
                      else
                      {

                          // In both branches ArenasManeger.scene is assigned only after
                          // PopulateTabs has run.
                          ArenasManeger.PopulateTabs();
                          ArenasManeger.scene = this;
                          popup.Close();
                      }
                  });
          }, true);
    }

    public void UpdateSingleArena(int arenaID)
    {
        var data = new ArenaRequest()
        {
            includes = new List<int> { arenaID }
        };
    }


}
