// Stand-in of the game's server: battles - CheckBattle.do and the battle starts, answered with a replay worked out turn by turn from the two armies.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public partial class Controllers
    {
        /// <summary>A squad in a fight: its number (1..3; a boss is 4), attack, health and cards (UniqueCardData).</summary>
        class Fighter
        {
            public string Army;
            public int Number, Attack, Health, MaxHealth;
            public JArray Cards = new JArray();
        }

        /// <summary>One side of a fight: its name, picture, squads, and what beating it brings (ResourceData list).</summary>
        class Side
        {
            public string Name, Graphic;
            public List<Fighter> Squads = new List<Fighter>();
            public JArray Reward = new JArray();
            public JObject Boss;
        }

        /// <summary>BattleRequest -> CheckBattleResponse: both sides' attack and health and the player's mana (FATIGUE).</summary>
        [Controller("CheckBattle.do")]
        JObject CheckBattle(Call call)
        {
            PlayerRecord player = call.Player;
            Side mine = PlayerSide(call, player), enemy = EnemySide(call, player);
            JObject answer = Answer.Ok();
            answer["PlayerGraphicPartName"] = player.Avatar;
            answer["PlayerGraphicPartNamePath"] = "";
            answer["PlayerMaxArmiesCount"] = player.MaxArmiesCount.ToString();
            answer["PlayerArmy"] = ArmyStats(mine);
            answer["EnemyGraphicPartName"] = enemy.Graphic;
            answer["EnemyGraphicPartNamePath"] = "";
            answer["EnemyName"] = enemy.Name;
            answer["EnemyArmy"] = ArmyStats(enemy);
            answer["PlayerFatigue"] = player.Stat("FATIGUE").Value.ToString();
            answer["PlayerMaxFatigue"] = player.Stat("FATIGUE").Max.ToString();
            return answer;
        }

        [Controller("api/StartBattleArena")]
        JObject StartBattleArena(Call call) { return Fight(call); }

        [Controller("api/StartBattleDefender")]
        JObject StartBattleDefender(Call call) { return Fight(call); }

        [Controller("api/StartBattleBoss")]
        JObject StartBattleBoss(Call call) { return Fight(call); }

        [Controller("api/StartBattleFinalBoss")]
        JObject StartBattleFinalBoss(Call call) { return Fight(call); }

        /// <summary>
        /// BattleRequest -> BattleData. Spends the army's mana cost (not in an arena), plays the
        /// fight: each turn every standing squad, the player's first, hits the first standing enemy
        /// squad for its attack, until one side has fallen. A win brings the enemy's reward (a boss
        /// of the player's list is then gone); an arena fight answers the arena's PlayerState.
        /// </summary>
        JObject Fight(Call call)
        {
            PlayerRecord player = call.Player;
            Side mine = PlayerSide(call, player), enemy = EnemySide(call, player);
            bool arena = call.Has("arenaID");
            if (!arena)
            {
                StatValue mana = player.Stat("FATIGUE");
                int cost = PlayerState.ArmyFatigueCost(call.Game, player, player.Army(call.Int("armyIndex")));
                if (mana.Value < cost) throw call.Fail("NOT_ENOUGH_FATIGUE", "Not enough mana to fight.");
                mana.Value -= cost;
                call.Store.Recover(player);
            }
            var armies = new JObject { ["Player"] = new JArray(mine.Squads.Select(f => Squad(f, true))), ["Opponent"] = new JArray(enemy.Squads.Select(f => Squad(f, true))) };
            var turns = new JArray { Turn(0, mine, enemy, new JArray()) };
            for (int turn = 1; Standing(mine) && Standing(enemy) && turn <= 100; turn++)
            {
                var actions = new JArray();
                JObject start = Turn(turn, mine, enemy, actions);
                foreach (Fighter attacker in mine.Squads.Concat(enemy.Squads).Where(f => f.Health > 0))
                {
                    Fighter target = (attacker.Army == "PLAYER" ? enemy : mine).Squads.FirstOrDefault(f => f.Health > 0);
                    if (target == null) break;
                    int damage = Math.Min(attacker.Attack, target.Health);
                    target.Health -= damage;
                    JObject hit = Squad(target, false);
                    hit["EffectType"] = "DAMAGE";
                    hit["EffectValue"] = damage;
                    actions.Add(new JObject
                    {
                        ["Action"] = "SQUAD_ATTACK", ["SourceArmy"] = attacker.Army, ["SourceSquad"] = attacker.Number,
                        ["Source"] = Squad(attacker, false), ["Targets"] = new JArray(hit),
                    });
                }
                turns.Add(start);
            }
            turns.Add(Turn(turns.Count, mine, enemy, new JArray()));

            bool win = !Standing(enemy);
            if (win)
            {
                player.Did("WIN_BATTLES", call.Store.Now);
                player.Stat("EXPERIENCE").Value += 10;
                foreach (JToken reward in enemy.Reward)
                {
                    int amount = (int)reward["Amount"]["baseValue"], cardType = (int?)reward["CardTypeID"] ?? 0;
                    StashRecord stash = player.Stash.Find(s => s.TypeID == cardType);
                    if (cardType == 0) player.Resources[(string)reward["Type"]] = player.Resource((string)reward["Type"]) + amount;
                    else if (stash != null) stash.Count += amount;
                    else player.Stash.Add(new StashRecord { TypeID = cardType, Count = amount });
                }
                enemy.Boss?.Remove();
            }
            JToken arenaState = arena ? ArenaFought(call, win) : null;
            JObject answer = call.Ok(player);
            answer["PlayerState"] = arenaState;
            answer["Back"] = "";
            answer["IsWin"] = win;
            answer["Armies"] = armies;
            answer["Battle"] = new JObject { ["Turns"] = turns };
            answer["RewardsForBattle"] = win ? enemy.Reward : new JArray();
            return answer;
        }

        static bool Standing(Side side) { return side.Squads.Any(f => f.Health > 0); }

        static JObject ArmyStats(Side side)
        {
            return new JObject { ["Attack"] = side.Squads.Sum(f => f.Attack).ToString(), ["Health"] = side.Squads.Sum(f => f.Health).ToString() };
        }

        /// <summary>A BdataTurn: the squads' states as the turn begins, then its actions.</summary>
        static JObject Turn(int number, Side mine, Side enemy, JArray actions)
        {
            return new JObject
            {
                ["Turn"] = number,
                ["PlayerState"] = new JArray(mine.Squads.Select(f => Squad(f, false))),
                ["OpponentState"] = new JArray(enemy.Squads.Select(f => Squad(f, false))),
                ["Actions"] = actions,
            };
        }

        /// <summary>A BDataSquad (with its cards) or a BDataSquadState (with its effects: DEATH once fallen).</summary>
        static JObject Squad(Fighter f, bool withCards)
        {
            var squad = new JObject
            {
                ["Army"] = f.Army, ["Squad"] = f.Number, ["Attack"] = f.Attack, ["Health"] = f.Health,
                ["MaxAttack"] = f.Attack, ["MaxHealth"] = f.MaxHealth, ["Abilities"] = new JArray(),
            };
            if (withCards) squad["Cards"] = f.Cards.DeepClone();
            else squad["Effects"] = f.Health > 0 ? new JArray() : new JArray(new JObject { ["Effect"] = "DEATH", ["IsPermanent"] = true });
            return squad;
        }

        /// <summary>The squads of the player's army armyIndex that hold cards; none answers NO_ARMY.</summary>
        static Side PlayerSide(Call call, PlayerRecord player)
        {
            var side = new Side { Name = player.Name, Graphic = player.Avatar };
            foreach (SquadRecord squad in player.Army(call.Int("armyIndex"))?.Squads ?? new List<SquadRecord>())
            {
                List<CardRecord> cards = squad.Cards.Select(player.Card).Where(c => c != null).ToList();
                if (cards.Count > 0)
                    side.Squads.Add(NewFighter("PLAYER", squad.Number, cards, call.Game, player));
            }
            if (side.Squads.Count == 0) throw call.Fail("NO_ARMY", "This army has no cards to fight with.");
            return side;
        }

        /// <summary>
        /// The enemy of an arena fight (one squad), else of enemyType and enemyID: a boss ("B") of
        /// the player's list while available, else the enemy of that type and ID in
        /// data/battles.json (client BossData shape, with Type, and Squads - card type ids per
        /// squad - for an army; without Squads it is one boss squad of its Attack and Health).
        /// None answers NO_ENEMY.
        /// </summary>
        static Side EnemySide(Call call, PlayerRecord player)
        {
            if (call.Has("arenaID"))
            {
                ArenaFighter fighter = ArenaEnemy(call);
                return OneSquad(call, new Side { Name = fighter.Name, Graphic = fighter.Avatar }, 1, fighter.Attack, fighter.Health);
            }
            string type = call.Str("enemyType");
            int id = call.Int("enemyID");
            JObject data = type == "B"
                ? player.Bosses.OfType<JObject>().FirstOrDefault(b => (int)b["ID"] == id && (bool)b["Available"])
                : call.Game.Read("battles.json").OfType<JObject>().FirstOrDefault(e => (string)e["Type"] == type && (int)e["ID"] == id);
            if (data == null) throw call.Fail("NO_ENEMY", "This enemy is not here any more.");
            var side = new Side
            {
                Name = (string)data["Name"]["EN"], Graphic = (string)data["GraphicPartName"],
                Reward = (JArray)data["Reward"] ?? new JArray(), Boss = type == "B" ? data : null,
            };
            if (data["Squads"] == null) return OneSquad(call, side, 4, (int)data["Attack"], (int)data["Health"]);
            foreach (JArray squad in data["Squads"])
                    side.Squads.Add(NewFighter("OPPONENT", side.Squads.Count + 1, squad.Select(t => new CardRecord
                    {
                        TypeID = (int)t, Attack = call.Game.CardAttack(call.Game.CardType((int)t), 1), Health = call.Game.CardHealth(call.Game.CardType((int)t), 1),
                }).ToList(), call.Game, null));
            return side;
        }

        /// <summary>A side of one squad of one card, pictured by the card type of the side's graphic.</summary>
        static Side OneSquad(Call call, Side side, int number, int attack, int health)
        {
            CardTypeInfo look = call.Game.CardTypes.Find(t => t.GraphicPartName == side.Graphic) ?? call.Game.CardTypes[0];
            var card = new CardRecord { TypeID = look.CardTypeId, Attack = attack, Health = health };
            side.Squads.Add(NewFighter("OPPONENT", number, new List<CardRecord> { card }, call.Game, null));
            return side;
        }

        static Fighter NewFighter(string army, int number, List<CardRecord> cards, GameData data, PlayerRecord player)
        {
            int health = cards.Sum(c => c.Health);
            return new Fighter
            {
                Army = army, Number = number, Attack = cards.Sum(c => c.Attack), Health = health, MaxHealth = health,
                Cards = new JArray(cards.Select(c => PlayerState.Card(data, player, c))),
            };
        }
    }
}
