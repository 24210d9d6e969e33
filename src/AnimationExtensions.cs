/*
 * Returns the name of the enabled legacy Animation state with the highest weight, or null if no
 * state is enabled.
 */
using UnityEngine;

public static class AnimationExtensions {

    public static string GetCurrentAnimationName(this Animation animation)
    {

        // Starts below zero so that an enabled state with weight 0 can still be picked.
        float maxWeight = -1;
        string highWeightClip = null;

        foreach (AnimationState state in animation)
        {

            if (!state.enabled)
                continue;

            if (state.weight > maxWeight)
            {

                highWeightClip = state.name;
                maxWeight = state.weight;
            }
        }

        return highWeightClip;
    }
    
}
