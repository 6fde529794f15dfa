/*
 * Shows the player's name, their avatar, and one stat as text. Start fills in the name and
 * picture. It then binds stat either to the player stat named SourceName or to the "Amount" stat
 * of the resource named SourceName, and calls PopulateWithInfo. PopulateWithInfo writes the first
 * text and subscribes to onValueChanged, and OnDestroy unsubscribes. Text is shown as a percentage
 * of maxValue, as "value / max", or as the plain value, depending on the flags. Each change
 * recolours the text against baseValue and briefly scales it up.
 */
using CCGKit;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace CCGKit
{
    public class PlayerStatUI : MonoBehaviour
    {
        public GameObject Bar;
        public TextMeshProUGUI LevelText;
        public TextMeshProUGUI NameText;
        public Image Picture;
        [HideInInspector]
        public Stat stat;
        private float barStartPosition;
        protected System.Action<int, int> onLevelChangedIconDelegate;
        public bool haveLinkedStat;
        public bool haveLinkedResource;
        public string SourceName;
        public bool showInPercents;
        public bool GreenWhenIncreece;
        public bool redWhenDecreece;
        public bool showMaxValue;
        Color defaultColor;
        public void PopulateWithInfo()
        {
            // The colour captured here is the one the text returns to when neither green nor red
            // applies.
            defaultColor = LevelText.color;

            if (showInPercents)
            {
                // For example, an effective value of 45 with a max of 60 shows "75%".
                LevelText.text = Mathf.RoundToInt((100 * stat.effectiveValue / stat.maxValue)).ToString() + "%";
            }
            else if (showMaxValue)
            {
                LevelText.text = stat.effectiveValue.ToString() + " / " + stat.maxValue.ToString();
            }
            else
            {
                LevelText.text = stat.effectiveValue.ToString();

            }
            onLevelChangedIconDelegate = (oldValue, newValue) =>
            {
                // Calls that report the same old and new value are ignored, so the text does not
                // pulse for them.
                if (oldValue != newValue) {

                    UpdateStatText(LevelText, stat);
                }
            };
            stat.onValueChanged += onLevelChangedIconDelegate;
        }

        /// <summary>
        /// Builds a standalone stat that is not linked to the player. Start only calls
        /// PopulateWithInfo when haveLinkedStat or haveLinkedResource is set.
        /// </summary>
        public void CreateStat(string name,int value,int minValue,int maxValue) {
            stat = new Stat(false);
            stat.name = name;
            stat.baseValue = value;
            stat.minValue = minValue;
            stat.maxValue = maxValue;
            stat.statId = 0;
            stat.AddModifier(new Modifier(0, 0));
        }
        private void UpdateStatText(TextMeshProUGUI text, Stat stat)
        {
            // Update the stat text.
            if (showInPercents)
            {
                text.text = Mathf.RoundToInt((100 * stat.effectiveValue / stat.maxValue)).ToString() + "%";
            }
            else if (showMaxValue)
            {
                text.text = stat.effectiveValue.ToString() + " / " + stat.maxValue.ToString();
            }
            else
            {
                text.text = stat.effectiveValue.ToString();

            }
            // Colours are compared against baseValue. Otherwise the text gets back the colour it
            // had when PopulateWithInfo was called.
            if (stat.effectiveValue > stat.baseValue && GreenWhenIncreece)
                text.color = UnityEngine.Color.green;
            else if (stat.effectiveValue < stat.baseValue && redWhenDecreece)
                text.color = UnityEngine.Color.red;
            else
                text.color = defaultColor;
            // Each change scales the text to 1.4 over 0.4 seconds, then back to 1 over 0.2
            // seconds.
            Sequence mySequence = DOTween.Sequence();
            mySequence.Append(text.transform.DOScale(new Vector3(1.4f, 1.4f, 1f), 0.4f));
            mySequence.Append(text.transform.DOScale(new Vector3(1f, 1f, 1f), 0.2f));
            mySequence.Play();
        }



        void Start()
        {
            NameText.text = Player.Instance.playerName;
            var sprite = GameController.Instance.graphics.GetCardIcon(Player.Instance.avatarPictire);
            // GetCardIcon's result carries the sprite in Item1 and the material in Item2.
            Picture.sprite = sprite.Item1;
            Picture.material = sprite.Item2;
            if (haveLinkedStat)
            {
                stat = Player.Instance.namedStats[SourceName];
                PopulateWithInfo();
                // A linked stat takes priority, and the return skips the linked resource path.
                return;
            }
            if (haveLinkedResource)
            {
                stat = Player.Instance.namedResources[SourceName]?.namedStats["Amount"];
                PopulateWithInfo();
            }
        }
        private void OnDestroy()
        {
            if (stat != null)
            {
                stat.onValueChanged -= onLevelChangedIconDelegate;
            }
        }
        void Update()
        {

        }
    }
}
