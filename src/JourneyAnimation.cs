/*
 * Restarts both engine particle systems at start. StartJourney restarts them, fires the ship's
 * StartShip trigger and restarts them again 5.1 seconds later.
 */
using UnityEngine;

public class JourneyAnimation : MonoBehaviour
{ 
    public GameObject Ship;
    public ParticleSystem UpperEngine;
    public ParticleSystem LowerEngine;
    void Start()
    {
        EngineStarter();
    }

    public void StartJourney()
    {
        EngineStarter();
        Ship.GetComponent<Animator>().SetTrigger("StartShip");
        // Invoke finds EngineStarter by its name, so renaming it breaks this call.
        Invoke("EngineStarter", 5.1f);
    }
    private void EngineStarter()
    {
        UpperEngine.Stop();
        UpperEngine.Play();
        
        LowerEngine.Stop();
        LowerEngine.Play();
    }
}
