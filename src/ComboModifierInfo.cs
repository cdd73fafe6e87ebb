/*
 * Serializable holder of a score increment, which is zero when built with the parameterless
 * constructor.
 */
using UnityEngine;

[System.Serializable]
public class ComboModifierInfo
{
    public int IncrementScore;

    public ComboModifierInfo() {
        this.IncrementScore = 0;
    }

    public ComboModifierInfo(int score) {
        this.IncrementScore = score;
    }
}
