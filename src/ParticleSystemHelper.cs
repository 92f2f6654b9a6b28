using UnityEngine;

public static class ParticleSystemHelper {

    /// <summary>
    /// Enables or disables the emission of a ParticleSystem.
    /// </summary>
    public static void EnableEmission(ParticleSystem particle_system, bool enabled) {
        // The module is a struct view onto the system, so setting through this copy changes the
        // particle system.
        var emission_module = particle_system.emission;

        if (emission_module.enabled != enabled) {
            emission_module.enabled = enabled;
        }
    }

    /// <summary>
    /// Sets the emission rate of a particle system.
    /// </summary>
    public static void SetEmissionRate(ParticleSystem particle_system, float emission_rate) {
        var emission_module = particle_system.emission;
        // rateOverTime returns a copy, which must be written back. In single-constant mode the
        // constant is set; otherwise only the lower constant is set here.
        var rate = emission_module.rateOverTime;
        if (rate.mode == ParticleSystemCurveMode.Constant) {
            rate.constant = emission_rate;
        } else {
            rate.constantMin = emission_rate;
        }
        emission_module.rateOverTime = rate;
    }

    /// <summary>
    /// Modifies the emission rate of a ParticleSytem by a given value.
    /// </summary>
    public static void ModifyEmissionRate(ParticleSystem particle_system, float emission_rate_modification) {
        var emission_module = particle_system.emission;
        var rate = emission_module.rateOverTime;
        // Adds to the current constant (the lower one outside single-constant mode); nothing stops
        // the result going negative.
        if (rate.mode == ParticleSystemCurveMode.Constant) {
            rate.constant += emission_rate_modification;
        } else {
            rate.constantMin += emission_rate_modification;
        }
        emission_module.rateOverTime = rate;
    }
}
