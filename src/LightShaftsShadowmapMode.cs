using UnityEngine;

/// <summary>
/// Dynamic is value zero, the default for an unset field.
/// </summary>
public enum LightShaftsShadowmapMode
{
    Dynamic,    //Dynamic shadowmap that uses point-specific data to calculate light shaft strength at a point
    Static,     //Precalculated shadowmap that gets all shadows from all light shaft punctures
}
