/*
 * Pre-battle comparison popup. PopulateWithInfo fills in player and opponent names, avatars,
 * attack and health from a CheckBattleResponse and the player's default army, then builds the army
 * switch bar. Two views share the popup: SwitchToMain shows the comparison and the switch bar, and
 * SwitchToInfo shows ArmyInfo with Confirm and Cancel. Confirming an opened army makes it the
 * default and refreshes the player's figures. The scene field must be assigned before OnFight is
 * called.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using CCGKit;
using CCGKit.Priririo_Main.Scripts.GUI;
using Priririo_Main.Scripts.GUI;

public class PopupVS : Popup
{
    public Button giveUpButton;
    public Button fightButton;
    public TextMeshProUGUI PlayerName;
    public TextMeshProUGUI PlayerAttack;
    public TextMeshProUGUI PlayerLife;
    public Image PlayerAvatar;
    public TextMeshProUGUI OpponentName;
    public TextMeshProUGUI OpponentAttack;
    public TextMeshProUGUI OpponentLife;
    public Image OpponentAvatar;
    public GameObject MainScreen;
    public ArmyInfo ArmyInfo;
    public Button ConfirmButton;
    public Button CancelButtn;
    public SwitchBar playerArmiesSwitchBar;
    public SwitchBar ArmiesBar;
    [HideInInspector]
    public BaseScene scene;
    [HideInInspector]
    public BattleRequest BattleRequest;

    public void PopulateWithInfo(CheckBattleResponse data)
    {
        PlayerName.text = Player.Instance.playerName;
        // The avatar is left unchanged when no sprite and material pair is found.
        var playerAvatarPair = GameController.Instance.graphics.GetCardImageUI(data.PlayerGraphicPartName); 
        if (playerAvatarPair != null)
        {
            PlayerAvatar.sprite = playerAvatarPair.Item1;
            PlayerAvatar.material = playerAvatarPair.Item2;
        }
        // The army is looked up by the default army's armyId, so that ID also serves as an index
        // into Armies.
        var army = Player.Instance.Armies[Player.Instance.defaultArmy.armyId];
        // A Button is added at runtime so that clicking the avatar opens the default army's
        // details; each PopulateWithInfo call adds another one.
        PlayerAvatar.gameObject.AddComponent<Button>().onClick.AddListener(() =>
        {
            SwitchToInfo();
            ArmyInfo.PopulateWithInfo(army, false);
            CancelButtn.gameObject.SetActive(true);
            CancelButtn.onClick.AddListener(() =>
                {
                    SwitchToMain();
                }
            );
        });
        PlayerAttack.text = army.Attack.ToString();
        PlayerLife.text = army.Health.ToString();
        OpponentName.text = data.EnemyName;
        var opponentAvatarPair = GameController.Instance.graphics.GetCardImageUI(data.EnemyGraphicPartName); 
        if (opponentAvatarPair != null)
        {
            OpponentAvatar.sprite = opponentAvatarPair.Item1;
            OpponentAvatar.material = opponentAvatarPair.Item2;
        }
        // Opponent attack and health arrive as strings and are shown as given, while the player's
        // values are ints converted to text.
        OpponentAttack.text = data.EnemyArmy.Attack;
        OpponentLife.text = data.EnemyArmy.Health;


        ActivateArmiesButtons();
    }

    public void ActivateArmiesButtons()
    {
        int defaultArmy = Player.Instance.defaultArmy.armyId;
        // There is one slot per MaxArmies: the first ArmiesAmount slots open army details, and the
        // rest get AddButton with true and an event that has no listeners.
        for (var i = 0; i < Player.Instance.MaxArmies; i++)
        {
            // index copies i so that each listener keeps its own slot number instead of the loop
            // variable's final value.
            var index = i;
            if (index < Player.Instance.ArmiesAmount)
            {
                UnityEvent rightEvent = new UnityEvent();
                rightEvent.AddListener(() =>
                {
                    Army currentArmy = Player.Instance.Armies[index];
                    SwitchToInfo();
                    ArmyInfo.ManaCostIndicator.gameObject.SetActive(true);
                    ArmyInfo.ManaCostIndicator.PopulateWithCustomStatInfo(currentArmy.ManaCostStat);
                    ArmyInfo.PopulateWithInfo(currentArmy, false);
                    // Confirm is offered only when at least one squad of this army has members.
                    ConfirmButton.gameObject.SetActive(currentArmy.armySquads.Exists(x => x.squadMembers.Count > 0));
                    CancelButtn.gameObject.SetActive(true);
                    // Listeners of earlier openings are dropped, so Confirm applies only this army.
                    ConfirmButton.onClick.RemoveAllListeners();
                    ConfirmButton.onClick.AddListener(() =>
                        {
                            // The slot index is passed to SetDefaultArmy, the same index used to
                            // read Armies above.
                            Player.Instance.SetDefaultArmy(index);

                            playerArmiesSwitchBar.SetActiveIndex(index);
                            PlayerAttack.text = currentArmy.Attack.ToString();
                            PlayerLife.text = currentArmy.Health.ToString();
                            SwitchToMain();
                        }
                    );
                    CancelButtn.onClick.AddListener(() => { SwitchToMain(); });
                });
                // Labels are one-based: slot index 0 shows "1".
                playerArmiesSwitchBar.AddButton((i + 1).ToString(), false, rightEvent);
                // The slot that matches the current default army starts out active.
                if (i == defaultArmy)
                {
                    playerArmiesSwitchBar.SetActive(playerArmiesSwitchBar.buttons[i]);
                }
            }
            else
            {
                UnityEvent rightEvent = new UnityEvent();
                playerArmiesSwitchBar.AddButton((i + 1).ToString(), true, rightEvent);
            }
        }
    }

    public void SwitchToInfo()
    {
        MainScreen.SetActive(false);
        ArmyInfo.gameObject.SetActive(true);
        giveUpButton.gameObject.SetActive(false);
        // The switch bar is hidden through its parent object, and SwitchToMain restores it the
        // same way.
        playerArmiesSwitchBar.transform.parent.gameObject.SetActive(false);
    }

    public void SwitchToMain()
    {
        ArmyInfo.gameObject.SetActive(false);
        giveUpButton.gameObject.SetActive(true);
        MainScreen.SetActive(true);
        playerArmiesSwitchBar.transform.parent.gameObject.SetActive(true);
        // Leaving the info view hides Confirm and Cancel, so they appear only after an army or the
        // avatar is opened.
        ConfirmButton.gameObject.SetActive(false);
        CancelButtn.gameObject.SetActive(false);
    }

    public void OnFight()
    {
        // The loading popup opens on the owning scene and only sets its message.
        this.scene.OpenPopup<PopupLoading>("PopupLoading", popup =>
        {
            popup.text.text = "Prepaire to Fight!";
        }, true);
    }

    public void OnGiveUp()
    {
        Close();
    }
}
