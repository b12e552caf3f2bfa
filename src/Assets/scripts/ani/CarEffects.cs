/*
 * Car visuals: CarBlast plays the explosion and hides the model, while carStart shows the model
 * and starts both side particle systems.
 */
using UnityEngine;

public class CarEffects : MonoBehaviour
{

    public ParticleSystem carBlast;

    public ParticleSystem leftParticle;
    public ParticleSystem rightParticles;

    public GameObject carModel;

    public void CarBlast()
    {
        carBlast.Play();
        carModel.SetActive(false);
    }

    public void carStart()
    {
        carModel.SetActive(true);
        leftParticle.Play();
        rightParticles.Play();
    }

}
