/*
 * Makes one card slot that can be clicked and that zooms its card when chosen. Clicking raises the
 * shared CardChoosingClick event on the CardSelection. Every block listens to that event and
 * resets to the unselected state: particles off, card at normal scale, collider off for
 * ZoomDuration. The clicked block then turns its particles on, zooms its card and shows the
 * confirm button once the zoom ends. ShowingCard must be set by CardSelection before the first
 * click.
 */
using CCGKit;
using DG.Tweening;
using UnityEngine;

public class CardBlock : MonoBehaviour
{
    public GameObject WayText,
        Particles,
        ConfirmButton;
    public CardSelection MainScript;

    [Space]
    [HideInInspector]
    public GameObject ShowingCard;
    
    /// <summary>
    /// Particle modules are structs that write through to their system, so setting values on these
    /// cached copies changes the live particles.
    /// </summary>
    private UnityEngine.ParticleSystem.EmissionModule EmissionParticles;
    private UnityEngine.ParticleSystem.ShapeModule ShapeParticles;
    private BoxCollider2D col;
    public bool Selected;
    
    void Start()
    {
        col = GetComponent<BoxCollider2D>();
        EmissionParticles = Particles.GetComponent<ParticleSystem>().emission;
        ShapeParticles = Particles.GetComponent<ParticleSystem>().shape;
        
        EmissionParticles.rateOverTime = 0;//turn off particles
        ShapeParticles.radius = 0.57f;

        MainScript.CardChoosingClick.AddListener(() => 
        {
            if(WayText != null)
                WayText.SetActive(true);
            
            ConfirmButton.SetActive(false);
            EmissionParticles.rateOverTime = 0;//turn off particles
            
            ShowingCard.transform.DOScale(MainScript.CardNormalScale, MainScript.ZoomDuration);//скейл карточки к норме
                
            // OnMouseDown needs the collider, so clicks on this block are ignored until
            // ColliderEnabler runs after the zoom time.
            col.enabled = false;
            Invoke("ColliderEnabler",MainScript.ZoomDuration);//чтобы небыло кучи обработчиков кликов

            Selected = false;
        });
    }

    private void OnMouseDown()
    {
        // The hint block is hidden on any click, even on a card that is already selected.
        MainScript.SifBlock.SetActive(false);
       
        if (Selected)
            return;
        
        // The reset also runs on this block's own listener, so the select steps below must come
        // after it or they would be undone.
        MainScript.CardChoosingClick.Invoke();
        EmissionParticles.rateOverTime = 70;
        Particles.GetComponent<ParticleSystem>().Play();
        
        ShowingCard.transform.DOScale(MainScript.CardZoomScale, MainScript.ZoomDuration);
        // Invoke finds the method by its name, so renaming ShowConfirmButton or ColliderEnabler
        // means updating these strings.
        Invoke("ShowConfirmButton",MainScript.ZoomDuration);
        
        Selected = true;
        if(WayText != null)
            WayText.SetActive(false);
    }

    private void ShowConfirmButton()//Just ConfirmButton.SetActive(true);
    {
        ConfirmButton.SetActive(true);
    }
    
    private void ColliderEnabler()//Just col.enabled = true;
    {
        col.enabled = true;
    }
    
    private void ShowParticles()//Just Particles.SetActive(true);
    {
        Particles.SetActive(true);
    }

    public void CardChossed()
    {
    }
}
