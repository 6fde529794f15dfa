/*
 * Unity UI icon for one card that shows its picture, rarity, evolution stars and level. It follows
 * the card's LEVEL stat and redraws the level text with a color tint and a scale pulse when that
 * stat changes. PopulateWithInfo may run several times on one icon: it moves the stat subscription
 * to the new card and recreates both UnityEvents. OnDestroy later clears them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;

namespace CCGKit
{
	/// <summary>
	/// Serializable UnityEvent with two int arguments, the type of CardChangePosition.
	/// </summary>
	[Serializable]
	public class ChangePosition: UnityEvent<int,int>
	{
		
	}
	
	/// <summary>
	/// A GUI component displaying the essential information of a card.
	/// </summary>
	public class CardIconUI : MonoBehaviour
	{
		[SerializeField] protected Image glowSprite;
		[SerializeField] protected Image shadowSprite;
		[SerializeField] protected Image pictureSprite;
		[SerializeField] protected Image fogSprite;
		[SerializeField] protected Image CaptainSprite;
		[SerializeField] protected Image RaritySprite;
		[SerializeField] protected Image EvolutionSprite;
		[SerializeField] protected TextMeshProUGUI sideText;
		public UnityEvent DropedBack;
		public ChangePosition CardChangePosition;
		
		public RuntimeCard card { get; private set; }

		public Stat levelStat { get; protected set; }

		public Stat attackStat { get; protected set; }

		public Stat healthStat { get; protected set; }

		public List<BoxCollider2D> DropCollaiders  =new List<BoxCollider2D>();
		public List<BoxCollider2D> SpecialDropCollaider  =new List<BoxCollider2D>();
		
		protected Action<int, int> onLevelChangedIconDelegate;
		public bool isSelected;
		protected bool startedDrag;
		
		public bool AllowDragIt;

		protected Vector3 initialPos;

		IEnumerator dragCourutine;
		protected Action<int, int> onAttackStatChangedDelegate;
		protected Action<int, int> onHealthStatChangedDelegate;

		protected Action<RuntimeEffect> onKeywordChanges;
		protected virtual void Awake()
		{
	
		}

		public virtual void PopulateWithInfo(RuntimeCard card)
		{
			this.card = card;

			// Fresh event objects drop any listeners attached before this call, so subscribers
			// have to hook up after populating.
			DropedBack = new UnityEvent();
			CardChangePosition = new ChangePosition();
			// Drops the handler of an earlier populate, so only the current card's level is followed.
			if (levelStat != null)
				levelStat.onValueChanged -= onLevelChangedIconDelegate;
			levelStat = this.card.namedStats["LEVEL"];
			
			// Picture and material change only when the graphics lookup returns an icon; otherwise
			// the previous sprite stays.
			var graphicPart = GameController.Instance.graphics.GetCardIcon(this.card.graphicPartName);
			if (graphicPart != null)
			{
				pictureSprite.sprite = graphicPart.Item1;
				pictureSprite.material = graphicPart.Item2;
			}
			
			sideText.text = levelStat.effectiveValue.ToString();
			
			// Sprite paths are built from stat values. Example: rarity 3 loads
			// GUI/CardIcon/rate_3, and Evolution max 5 with base 2 loads
			// GUI/CardFrameNew/lines-stars/5-2.
			RaritySprite.sprite = Resources.Load<Sprite>("GUI/CardIcon/rate_" +card.namedStats["Rarity"].baseValue);
			EvolutionSprite.sprite = Resources.Load<Sprite>("GUI/CardFrameNew/lines-stars/" +card.namedStats["Evolution"].maxValue +"-" + card.namedStats["Evolution"].baseValue);

			// The handler reads the levelStat property when it runs, not the value it had when the
			// handler was created.
			onLevelChangedIconDelegate = delegate (int oldValue , int newValue)
			{
				if (sideText != null)
				{
					UpdateStatText(sideText, levelStat);
				}
			};
			
			// Removed on the next populate or in OnDestroy.
			levelStat.onValueChanged += onLevelChangedIconDelegate;
		}
		
		/// <summary>
		/// Writes the effective value and tints it green above base and red below. At equal values
		/// a leftover red or green becomes white, while any other color is kept. The text then
		/// grows to 1.4 scale over 0.4 s and returns to 1 over 0.2 s.
		/// </summary>
		private void UpdateStatText(TextMeshProUGUI text, Stat stat)
		{
			var normalColor = text.color;
			text.text = stat.effectiveValue.ToString();
			if (stat.effectiveValue > stat.baseValue)
				text.color = Color.green;
			else if (stat.effectiveValue < stat.baseValue)
				text.color = Color.red;
			else
				text.color = (normalColor == Color.red || normalColor == Color.green) ? Color.white : normalColor;

			Sequence seq = DOTween.Sequence();
			seq.Append(text.transform.DOScale(new Vector3(1.4f, 1.4f, 1), 0.4f));
			seq.Append(text.transform.DOScale(new Vector3(1f, 1f, 1), 0.2f));
			seq.Play();
		}
		
		/// <summary>
		/// Glow and shadow are always toggled opposite each other, and the selection flag follows
		/// the glow.
		/// </summary>
		public void SetHighlightingEnabled(bool enabled)
		{
			glowSprite.enabled = enabled;
			shadowSprite.enabled = !enabled;
			isSelected = enabled;
		}
		
		protected virtual void OnDestroy()
		{
			// levelStat is null when the icon was never populated.
			if (levelStat != null)
				levelStat.onValueChanged -= onLevelChangedIconDelegate;
			DropedBack.RemoveAllListeners();
			CardChangePosition.RemoveAllListeners();
		}
	}
}
