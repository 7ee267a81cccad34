/*
 * Serializable player card record: identity text, a 0–100 stat block and two sprites, plus an
 * average and a text summary built from the same stats. Both the average and the summary branch on
 * the exact string "Portero", so any other position value uses the outfield formula.
 */
using UnityEngine;
using System;

[Serializable]
public class PlayerData
{
    [Header("Datos básicos")]
    public string id;
    public string name;
    public string species;
    public string rarity;
    public string position;

    [TextArea]
    public string description;

    [Header("Estadísticas")]
    [Range(0, 100)] public int TIR;
    [Range(0, 100)] public int VEL;
    [Range(0, 100)] public int REG;
    [Range(0, 100)] public int PAS;
    [Range(0, 100)] public int DEF;
    [Range(0, 100)] public int RES;
    [Range(0, 100)] public int REF;
    [Range(0, 100)] public int ALC;

    [Header("Imagen del jugador")]
    public Sprite image;
    public Sprite imagesmall;

    /// <summary>
    /// Calcula el promedio de stats según posición
    /// </summary>
    public float Promedio
    {
        get
        {
            // Goalkeepers average REF, ALC and RES, and the 3f divisor forces float division.
            // Félix sets REF 14 and ALC 12 but not RES, which stays 0, so the average is 26/3 ≈
            // 8.67.
            if (position == "Portero")
                return (REF + ALC + RES) / 3f;

            // Outfield example, Rudo: 7+6+5+7+14+12 = 51, and 51/6 = 8.5.
            return (TIR + VEL + REG + PAS + DEF + RES) / 6f;
        }
    }

    /// <summary>
    /// Devuelve stats formateados
    /// </summary>
    public string ObtenerStatsTexto()
    {
        if (position == "Portero")
        {
            // F1 prints the average with one decimal, so 8.67 shows as 8.7.
            return $"REF: {REF}/100\n" +
                   $"ALC: {ALC}/100\n" +
                   $"RES: {RES}/100\n" +
                   $"Promedio: {Promedio:F1}/100";
        }

        return $"TIR: {TIR}/100\n" +
               $"VEL: {VEL}/100\n" +
               $"REG: {REG}/100\n" +
               $"PAS: {PAS}/100\n" +
               $"DEF: {DEF}/100\n" +
               $"RES: {RES}/100\n" +
               $"Promedio: {Promedio:F1}/100";
    }
}
