/*
 * Holds the three colours one team uses, looked up through GameConstants.ColorSchemes.
 */
using UnityEngine;

public class ColorScheme
{
    public Color HPColor;
    public Color WaveColor;
    public Color TrailColor;
}
