using UnityEngine;
using TMPro;

using CCGKit;
using DG.Tweening;
using UnityEngine.UI;
using System;

/// <summary>
/// CardIcon class allows to setup and display information about a runtime card.
/// </summary>
public class CardIcon : MonoBehaviour
{


	[SerializeField]
	protected SpriteRenderer glowSprite;

	[SerializeField]
	protected SpriteRenderer shadowSprite;

	[SerializeField]
	protected SpriteRenderer pictureSprite;

	[SerializeField]
	protected SpriteRenderer fogSprite;

	[SerializeField]
	protected SpriteRenderer leadSprite;

	[SerializeField]
	protected SpriteRenderer EvolutionSprite;

	[SerializeField]
	protected TextMeshPro sideText;

    [HideInInspector]
    public bool isPlayable;

    [HideInInspector]
    public  bool hasImpetus;

	[HideInInspector]
	public  bool hasProvoke;

	[HideInInspector]
	public  bool hasHidden;

	[HideInInspector]
	public  int numTurnsOnBoard;


	public RuntimeCard card { get; private set; }

	public Stat healthStat { get; protected set; }

	public Stat lead { get; set; } = new Stat(false);

	protected System.Action<int, int> onChanceChangedDelegate;
	protected System.Action<int, int> onHealthStatChangedDelegate;
	protected System.Action<RuntimeEffect> onKeywordChanges;

	private float leadPosition;


    protected virtual void Awake()
	{
	}

	protected virtual void OnDestroy()
	{
		if(lead != null)
		    lead.onValueChanged -= onChanceChangedDelegate;
	}

	/// <summary>
	/// Sets up the sprites and the displayed information using the supplied RuntimeCard.
	/// </summary>
	/// <param name="card">The runtime card containing information about the icon to build and display.</param>
	public virtual void PopulateWithInfo(RuntimeCard card)
	{
		this.card = card;

		if (leadSprite !=null) {

			// The start x is read again on each call, so the marker must sit at its original place
			// when this runs.
			leadPosition = leadSprite.gameObject.GetComponent<RectTransform>().anchoredPosition.x;

			lead = card.namedStats["SPEED"];

			// The handler reads the current stat itself rather than its two arguments, so the
			// marker follows effectiveValue.
			onChanceChangedDelegate = (int oldValue, int newValue) => 
			{
				// Marker x moves linearly from its anchored start toward 0 as speed rises; with
				// start -100 and max 10, a speed of 5 gives -50.
				float pos = leadPosition + lead.effectiveValue * (-leadPosition) / lead.maxValue;

				// Speed at or above the maximum pins the marker at 0 so it never overshoots.
				if (lead.effectiveValue >= lead.maxValue)
					pos = 0;

				Sequence s = DOTween.Sequence();

				s.Append(leadSprite.transform.DOLocalMoveX(pos, 0.4f));
				s.Play();

			};


			// The handler stays subscribed until OnDestroy removes it, so the stat must not
			// outlive this icon unremoved.
			lead.onValueChanged += onChanceChangedDelegate;

		}

		Debug.Log("GraficPart name " + GameController.Instance.graphics.cardsGraphicCollection + card.graphicPartName);
		Tuple<Sprite, Material> iconT = GameController.Instance.graphics.GetCardIcon(card.graphicPartName);

		if (iconT != null)
		{
			pictureSprite.sprite = iconT.Item1;

			// A missing material falls back to a new default sprite material so the picture still
			// renders.
			pictureSprite.material = iconT.Item2 == null ? new Material(Shader.Find("Sprites/Default")) : iconT.Item2;
		}

		sideText.text = card.namedStats["LEVEL"].effectiveValue.ToString();

        // The star sprite is chosen by path "max-base" of the Evolution stat, so a file must exist
        // for every such pair.
        EvolutionSprite.sprite = Resources.Load<Sprite>("GUI/CardFrameNew/lines-stars/"+card.namedStats["Evolution"].maxValue + "-"+ card.namedStats["Evolution"].baseValue);

	}

	private void UpdateStatText(TextMeshPro text, Stat stat)
	{
		text.text = stat.effectiveValue.ToString();

		// Green above base, red below, white when equal; each update then pops the text to 1.4x
		// and back.
		if (stat.effectiveValue > stat.baseValue)
			text.color = Color.green;
		else if (stat.effectiveValue < stat.baseValue)
			text.color = Color.red;
		else
			text.color = Color.white;
		Sequence s = DOTween.Sequence();

		s.Append(text.transform.DOScale(new Vector3(1.4f, 1.4f, 1.0f), 0.4f));
		s.Append(text.transform.DOScale(new Vector3(1.0f, 1.0f, 1.0f), 0.2f));
		s.Play();

	}

	/// <summary>
	/// Sets up if this icon should display the highlighting effect.
	/// </summary>
	/// <param name="enabled">Whether the highlighting effect should be shown.</param>
	public void SetHighlightingEnabled(bool enabled)
	{
		glowSprite.enabled = enabled;
		// Glow and shadow are always opposite, so one of them is shown at any time.
		shadowSprite.enabled = !enabled;
	}

	public void SetDeadEffect(bool enabled)
	{
		// A dead icon loses its glow and shows the shadow and fog instead.
		SetHighlightingEnabled(!enabled);
		fogSprite.gameObject.SetActive(enabled);
	}

	/// <summary>
	/// Unity event triggered when the user clicks on the icon.
	/// </summary>
	void OnMouseDown()
	{
	}

	void OnMouseUp()
	{
	}
}
