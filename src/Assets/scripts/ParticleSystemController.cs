/*
 * Gives global access to one particle system. Emit releases a burst of particles from it.
 */
using UnityEngine;

public class ParticleSystemController : Singleton<ParticleSystemController>
{
    public ParticleSystem particleSystem;
    public void Emit(int count)
    {
        ParticleSystemController.Instance.particleSystem.Emit(count);
    }
}
