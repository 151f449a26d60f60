/*
 * Shared game-wide tables: the team, layer, tag, frequency and power-up enums, plus static
 * per-team colours and spawn points. GameController, PlayerScript and Projectile cast between
 * these enums and ints, so member order and values carry meaning.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameConstants : MonoBehaviour
{
    /// <summary>
    /// GameController casts 0–3 to these members when assigning teams and counting survivors, so
    /// the first four must stay the player teams; Environment colours the wave projectiles.
    /// </summary>
    public enum Teams
    {
        Team1,
        Team2,
        Team3,
        Team4,
        Environment
    };

    /// <summary>
    /// Projectile compares these numbers against GameObject.layer, so they must match the project's
    /// layer indices.
    /// </summary>
    public enum Layers
    {
        Environment = 8,
        Player = 9,
        Low = 10,
        High = 11,
        VeryLow = 12,
        VeryHigh = 13,
        Powerups = 16
    }

    public enum Tags
    {
        Environment,
        Team1,
        Team2,
        Team3,
        Team4
    }

    /// <summary>
    /// Used as an index into a player's AudioSource components, so the order here must match the
    /// order of those components.
    /// </summary>
    public enum Freqs
    {
        VeryLow,
        Low,
        High,
        VeryHigh
    }

    public enum Powerups
    {
        Fast,
        RateOfFire,
        Health
    }

    public static Dictionary<Teams, ColorScheme> ColorSchemes = new Dictionary<Teams, ColorScheme>()
    {
        {
            Teams.Team1, new ColorScheme()
            {
                HPColor = Color.magenta,
                WaveColor = Color.magenta,
                TrailColor = new Color(1,0,1f)
            }
        },
        {Teams.Team2, new ColorScheme()
            {
                HPColor = Color.red,
                WaveColor = Color.red,
                TrailColor = new Color(1,0,0)
            }
        },
        {
            Teams.Team3, new ColorScheme()
            {
                HPColor = Color.green,
                WaveColor = Color.green,
                TrailColor = new Color(.5f,1f,.5f)
            }
        },
        {
            Teams.Team4, new ColorScheme()
            {
                HPColor = Color.cyan,
                WaveColor = Color.cyan,
                TrailColor = new Color(0,1f,1f)
            }
        },
        {
            Teams.Environment, new ColorScheme()
            {
                HPColor = Color.yellow,
                WaveColor = Color.yellow,
                TrailColor = new Color(1.0f, .92f, .016f)
            }
        }

    };

    /// <summary>
    /// Only the four player teams have spawn points; AddPlayer adds up to ±20 units of jitter
    /// around them.
    /// </summary>
    public static Dictionary<Teams, Vector2> SpawnPoints = new Dictionary<Teams, Vector2>()
    {
        { Teams.Team1, new Vector2(-1160, -1080)},
        { Teams.Team2, new Vector2(1120, 1120)},
        { Teams.Team3, new Vector2(-1160, 1120)  },
        { Teams.Team4, new Vector2(1120, -1080)   }
    };
}
