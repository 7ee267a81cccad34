/*
 * Asset holding one character's profile, field position and six stats, plus their average and a
 * text summary for display.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Soccer Player Character", menuName = "Soccer/Player Character")]
public class SoccerPlayerChar : ScriptableObject
{
    public string name;
    public string species;
    public CardRarity rarity;
    [TextArea]
    public string description;

    public Sprite portrait;
    public Sprite cardImage;
    public GameObject playerVisuals;

    public SoccerPosition position;

    [Header("Stats")]
    public float TIR;
    public float VEL;         // Carrera Final
    public float REG;         // Dribling
    public float PAS;
    public float DEF_REF;     // Defensa/Defensa O Refexion
    public float RES_ALC;     // Resistencia O Alcance

    /// <summary>
    /// Plain mean of the six stats; with TIR at 90 and the other five at 60, it is (90 + 300) / 6 =
    /// 65.
    /// </summary>
    public float Promedio
    {
        get
        {
            return (TIR + VEL + REG + PAS + DEF_REF + RES_ALC) / 6f;
        }
    }

    // Método para obtener los valores como texto
    public string ObtenerStatsTexto()
    {
        // Goalkeepers show the last two stats as REF and ALC, everyone else as DEF and RES; the
        // average is printed to one decimal place.
        return
            $"TIR: {TIR}/100\n" +
            $"VEL: {VEL}/100\n" +
            $"REG: {REG}/100\n" +
            $"PAS: {PAS}/100\n" +
            $"{((position == SoccerPosition.GoalKeeper) ? "REF: " : "DEF: ")}{DEF_REF}/100\n" +
            $"{((position == SoccerPosition.GoalKeeper) ? "ALC: " : "RES: ")}{RES_ALC}/100\n" +
            $"Promedio: {Promedio:F1}/100";
    }
}
