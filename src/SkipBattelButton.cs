/*
 * A sprite button driven by Unity's mouse events, which need a collider on the object. SetEnabled
 * toggles the disabled overlay and whether input is handled. Hover fades the shine and hover
 * sprites in over 0.4 s and out over 0.2 s, and a click hides both at once and disables the
 * button.
 */
using CCGKit;
using DG.Tweening;
using UnityEngine;

public class SkipBattelButton : MonoBehaviour
{
    [HideInInspector] public StandartPlayer player;

    [SerializeField] private SpriteRenderer shineSprite;
    [SerializeField] private SpriteRenderer hoverSprite;
    [SerializeField] private SpriteRenderer disabledSprite;

    private bool active = false;

    void Awake()
    {
    }
    public void SetEnabled(bool enabled)
    {
        disabledSprite.gameObject.SetActive(!enabled);
        active = enabled;
    }

    void OnMouseEnter()
    {
        if (active)
        {
            // Running tweens are killed first so that a fade-out still in progress does not fight
            // this fade-in.
            shineSprite.DOKill();
            shineSprite.DOFade(1, 0.4f);

            hoverSprite.DOKill();
            hoverSprite.DOFade(1, 0.4f);

        }
    }

    void OnMouseExit()
    {
        if (active)
        {
            shineSprite.DOKill();
            shineSprite.DOFade(0, 0.2f);

            hoverSprite.DOKill();
            hoverSprite.DOFade(0, 0.2f);

        }
    }

    void OnMouseDown()
    {
        if (active)
        {
            shineSprite.DOKill();
            hoverSprite.DOKill();

            var color = shineSprite.color;
            color.a = 0;
            shineSprite.color = color;

            color = hoverSprite.color;
            color.a = 0;
            hoverSprite.color = color;

            SetEnabled(false);
        }
    }
}
