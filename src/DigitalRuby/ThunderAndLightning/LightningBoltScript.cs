/*
 * Declares shared types for the lightning namespace: a choice of camera projection mode, a
 * contract for handling particle collisions and a choice of quality limit.
 */
using System.Collections.Generic;


using UnityEngine;

namespace DigitalRuby.ThunderAndLightning
{
    public enum CameraMode
    {
        Auto,
        Perspective,
        OrthographicXY,
        OrthographicXZ,
        Unknown
    }

    public interface ICollisionHandler
    {
        void HandleCollision(GameObject obj, List<ParticleCollisionEvent> collision, int collisionCount);
    }

    public enum LightningBoltQualitySetting
    {
        UseScript,
        LimitToQualitySetting
    }
}
