/*
 * Serializable pair of a facial expression value and an animation name.
 */
using System;

[Serializable]
public class MoodConfig
{
    public FacialExpression.Expressions mExpression;
    public string mAnimation;
}
