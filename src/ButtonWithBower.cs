/*
 * Shows an integer on the Bower label and activates the particle object only while the value is
 * positive.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ButtonWithBower : MonoBehaviour
{
    public TextMeshProUGUI Bower;
    public GameObject ParticlesSystem;

    public void UpdateBower(int value)
    {
        Bower.text = value.ToString();
        ParticlesSystem.SetActive(value > 0);
    }
}
