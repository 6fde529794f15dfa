/*
 * Fills one enemy entry of an arena screen from an Enemy and its RuntimeArena. It sets text for
 * the name, power reward, attack, health and battle cost, plus the reward item icon and the enemy
 * avatar. The item icon is matched from the player's configured resource types by the arena's
 * BattleForItem. The enemy's state then decides which of the fight button, win marker or lose
 * marker is shown.
 */
using UnityEngine;
using TMPro;
using CCGKit;
using System;
using UnityEngine.UI;


public class ArenaEnemyUI : MonoBehaviour
{
    public TextMeshProUGUI Name;
    public TextMeshProUGUI PowerForWin;

    public Image Avatar;

    public TextMeshProUGUI Attack;
    public TextMeshProUGUI Health;


    public TextMeshProUGUI Win;
    public TextMeshProUGUI Loose;
    public TextMeshProUGUI CostForFight;

    public Image ItemIcon;

    public Button FightButton;


    public Enemy enemy;

    public RuntimeArena arena;

    public void PopulateWithInfo(Enemy enemy, RuntimeArena arena)
    {
        this.enemy = enemy;

        this.arena = arena;

        Name.text = this.enemy.Name;

        PowerForWin.text = "+"+ this.enemy.powerForWin;

        Attack.text = this.enemy.Attack.ToString();

        Health.text = this.enemy.Health.ToString();

        CostForFight.text = this.arena.BattleCost.ToString();


        // When no resource type matches, Find returns null and the item icon keeps whatever sprite
        // it already had.
        ResourceStatic resource = Player.Instance.config.resouceTypes.Find(x => x.Type == this.arena.BattleForItem);

        if (resource != null)
        {
            Tuple<Sprite, Material> itemIcon = GameController.Instance.graphics.GetItemIconUI(resource.GraphicPartName);

            if (itemIcon != null)
            {
                ItemIcon.sprite = itemIcon.Item1;
                ItemIcon.material = itemIcon.Item2;

            }
        }

        Tuple<Sprite, Material> spriteMaterialIconEnemy = GameController.Instance.graphics.GetCardImage(this.enemy.Image);

        // Only WIN and LOSE change visibility; any other state leaves the fight button and markers
        // as they already are, for example as set on the prefab.
        switch (this.enemy.State) 
        {   
            case EnemyState.WIN:
                FightButton.gameObject.SetActive(false);

                Win.gameObject.SetActive(true);
                Loose.gameObject.SetActive(false);

                Win.transform.parent.gameObject.SetActive(true);

                break;

            case EnemyState.LOSE:
                FightButton.gameObject.SetActive(false);
                Loose.gameObject.SetActive(true);
                Win.gameObject.SetActive(false);

                Loose.transform.parent.gameObject.SetActive(true);

                break;

                
        }

        if (spriteMaterialIconEnemy!=null){

            Avatar.sprite = spriteMaterialIconEnemy.Item1;
            Avatar.material = spriteMaterialIconEnemy.Item2;

        }

    }

}
