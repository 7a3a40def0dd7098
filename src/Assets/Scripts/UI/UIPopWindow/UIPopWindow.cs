/*
 * Declares an empty class whose only member is a parameterless constructor.
 */
using DigitalRuby.Tween;
using UnityEngine;
using UnityEngine.UI;

public class aryPopWindowExclude
{
    public aryPopWindowExclude()
    {
    }
}
